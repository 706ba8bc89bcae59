using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Zennevia.Settings
{
  /// <summary>
  /// Converter d'unites : affiche le symbole d'une unite du fichier de settings (ex : "second" donne "s")
  /// </summary>
  public class UnityConverter : IValueConverter
  {
    /// <summary>
    /// Symbole par unite
    /// </summary>
    private readonly Dictionary<string, string> _symbols = new Dictionary<string, string>();

    /// <summary>
    /// Ajoute le symbole d'une unite
    /// </summary>
    /// <param name="unity">Unite telle qu'ecrite dans le fichier de settings</param>
    /// <param name="symbol">Symbole affiche</param>
    public void AddUnityConversion(string unity, string symbol)
    {
      _symbols[unity] = symbol;
    }

    /// <summary>
    /// Retourne le symbole de l'unite; une unite inconnue est rendue telle quelle
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      string unity = value as string;
      if (unity != null && _symbols.ContainsKey(unity))
      {
        return _symbols[unity];
      }
      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
