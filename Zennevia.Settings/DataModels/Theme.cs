namespace Zennevia.Settings.DataModels
{
  /// <summary>
  /// Theme est un IControl representant un theme.
  /// </summary>
  public class Theme : Control, ITheme
  {

  }
}
