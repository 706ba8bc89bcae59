using Zennevia.IO;
using Zennevia.Settings.DataModels;
using Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;

namespace Zennevia.Settings
{
  /// <summary>
  /// Fabrique des settings propose les objects graphique correspondant a lartbo settings
  /// </summary>
  public static class SettingsFactory
  {
    /// <summary>
    /// Converter de valeurs;
    /// </summary>
    private static readonly UnityConverter _unityConverter = new UnityConverter();

    /// <summary>
    /// Converter de valeurs;
    /// </summary>
    public static UnityConverter UnityConverter
    {
      get
      {
        return _unityConverter;
      }
    }

    /// <summary>
    /// Runs once before the first use of the factory; it fills the parser table and unit symbols
    /// that Create and every parse step rely on.
    /// </summary>
    static SettingsFactory()
    {
      numberFormatInfo = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." };
      // Maps each "control-type" string in the file to its parser. Keys are case-sensitive and
      // must match the file exactly, e.g. "theme" and "section" are lowercase while the others are
      // capitalised.
      _callParsingFunc = new Dictionary<string, Func<Dictionary<string, object>, IControl>>();
      _callParsingFunc.Add("theme", value => ParseTheme(value));
      _callParsingFunc.Add("CheckBox", value => ParseCheckBox(value));
      _callParsingFunc.Add("Slider", value => ParseSlider(value));
      _callParsingFunc.Add("ValueOfControl", value => ParseValueOfControl(value));
      _callParsingFunc.Add("PopupButton", value => ParsePopupButton(value));
      _callParsingFunc.Add("PresetPopupButton", value => ParsePresetPopupButton(value));
      _callParsingFunc.Add("PresetValueOfControl", value => ParsePresetValueOfControl(value));
      _callParsingFunc.Add("section", value => ParseSection(value));
      _callParsingFunc.Add("ColorWell", value => ParseColor(value));
      _callParsingFunc.Add("ColorWellAlpha", value => ParseAlphaColor(value));
      _callParsingFunc.Add("TextField", value => ParseTextField(value));
      // Both delay-range types share one parser, which picks the concrete class from the type
      // string.
      _callParsingFunc.Add("InOutAppear", value => ParseInOutAppearDisappear(value));
      _callParsingFunc.Add("InOutDisappear", value => ParseInOutAppearDisappear(value));

      // Creation des unites de conversion
      _unityConverter.AddUnityConversion("second", "s");
      _unityConverter.AddUnityConversion("s", "s");

      _unityConverter.AddUnityConversion("percent", "%");
      _unityConverter.AddUnityConversion("pixel", "px");
      _unityConverter.AddUnityConversion("%", "%");
      _unityConverter.AddUnityConversion("px", "px");
    }

    /// <summary>
    /// Creer une instance de ISettings a partir d'un fichier de settings
    /// </summary>
    /// <param name="settingsFile">Fichier de definition de settings au format PList xml</param>
    /// <returns>L'objet ISettings</returns>
    public static ISettings Create(string settingsFile)
    {
      // The localized strings are looked up in "Localizable.strings" next to the settings file.
      // _rm is static, so each call to Create replaces it for every parse that follows.
      var content = PListParser.Parse(settingsFile);

      _rm = ResourceManager.CreateFileBasedResourceManager("Localizable.strings", Path.GetDirectoryName(settingsFile), null);

      // Lookups are case-sensitive; ParseControl makes its own second try with the lowercased
      // title.
      _rm.IgnoreCase = false;

      ISettings settings = Create(content);
      settings.FileName = settingsFile;
      // A root without a "name" entry takes the file path as its name, so the root always has a
      // non-empty name.
      if (string.IsNullOrEmpty(settings.Control.Name))
      {
        settings.Control.Name = settingsFile;
      }
      return settings;
    }

    /// <summary>
    /// Creer une instance de ISettings a partir d'un fichier de settings sous forme PList
    /// </summary>
    /// <param name="list">Fichier de definition de settings sous forme Dictionary</param>
    /// <returns>L'objet ISettings</returns>
    private static ISettings Create(List<Dictionary<string, object>> list)
    {
      // The container is read again on each call; every parser below resolves through _container,
      // so it must be set before ParseContentControl runs.
      _container = SettingsManager.UnityContainer;

      IContentControl c = _container.Resolve<IContentControl>();

      ParseContentControl(list, c);

      ISettings settings = _container.Resolve<ISettings>();

      // InitControls needs settings.Control to be set, so this assignment must come before it.
      settings.Control = c;

      InitControls(settings);

      return settings;
    }

    /// <summary>
    /// Initialiser les controles a partir d'un settings
    /// </summary>
    /// <param name="settings">Settings</param>
    private static void InitControls(ISettings settings)
    {
      // Only a ContentControl root is indexed. Any other implementation of IContentControl leaves
      // settings.Controls empty.
      if (settings.Control is ContentControl)
      {
        ContentControl c = settings.Control as ContentControl;
        var controls = c.GetControls();
        foreach (IControl control in controls)
        {
          control.Settings = settings;

          if (control.Name != null)
          {
            // If the primary name is already present, the control is only appended to that name's
            // list and its other names are not indexed. If the name is new, every non-empty name
            // from GetNames gets its own list, or joins the list of an earlier control with it.
            if (!settings.Controls.ContainsKey(control.Name))
            {
              foreach (var name in control.GetNames())
              {
                if (!string.IsNullOrEmpty(name))
                {
                  if (settings.Controls.ContainsKey(name))
                    settings.Controls[name].Add(control);
                  else
                    settings.Controls.Add(name, new List<IControl>() { control });
                }
              }
            }
            else
            {
              settings.Controls[control.Name].Add(control);
            }
          }

        }

        // Presets are applied in a second pass, after every control has been indexed and linked to
        // settings, so that a preset can reach the controls it targets.
        foreach (IControl control in controls)
        {
          if (control is PresetPopupButton)
          {
            var cont = control as PresetPopupButton;
            cont.InitPreset(cont.SelectedItem as PresetValueOfControl);
          }
        }
      }
    }

    /// <summary>
    /// Parsing d'un control de base
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du control</param>
    /// <param name="control">Control ou le parsing va etre effectue</param>
    private static void ParseControl(Dictionary<string, object> dict, IControl control)
    {
      // A missing or non-string "name" gives an empty name. In that case the value's text becomes
      // the name, e.g. a value of 5 gives the name "5".
      control.Name = dict.ContainsKey("name") ? dict["name"] as string : string.Empty;
      control.Value = dict.ContainsKey("value") ? dict["value"] : null;
      if (string.IsNullOrEmpty(control.Name) && control.Value != null)
      {
        control.Name = control.Value.ToString();
      }
      control.Title = dict.ContainsKey("title") ? dict["title"] as string : string.Empty;
      // A title is first looked up as written, then lowercased. Any lookup failure is swallowed,
      // so the raw title stays in place.
      try
      {
        var content = _rm.GetString(control.Title);
        if (string.IsNullOrEmpty(content))
        {
          content = _rm.GetString(control.Title.ToLower());
        }
        if(!string.IsNullOrEmpty(content))
          control.Title = content;
      }
      catch (Exception)
      {
      }
      // The "as bool?" cast turns missing or non-boolean entries into null rather than false.
      control.Dependant = dict.ContainsKey("dependant") ? dict["dependant"] as bool? : null;
      control.Hidden = dict.ContainsKey("hidden") ? dict["hidden"] as bool? : null;
    }

    /// <summary>
    /// Parsing d'un theme
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du theme</param>
    /// <returns>Le theme parse</returns>
    private static ITheme ParseTheme(Dictionary<string, object> dict)
    {
      ITheme theme = null;
      // Every parser checks "control-type" again and returns null on a mismatch. The entry must
      // exist, or the indexer throws KeyNotFoundException.
      if (dict["control-type"].Equals("theme"))
      {
        theme = _container.Resolve<ITheme>();
        ParseControl(dict, theme);
      }
      return theme;
    }

    /// <summary>
    /// Parsing d'une CheckBox
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du CheckBox</param>
    /// <returns>Le Checkbox parse</returns>
    private static ICheckBox ParseCheckBox(Dictionary<string, object> dict)
    {
      ICheckBox checkBox = null;
      if (dict["control-type"].Equals("CheckBox"))
      {
        checkBox = _container.Resolve<ICheckBox>();
        ParseControl(dict, checkBox);
      }
      return checkBox;
    }

    /// <summary>
    /// Parsing d'un TextField
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du TextField</param>
    /// <returns>Le TextField parse</returns>
    private static ITextField ParseTextField(Dictionary<string, object> dict)
    {
      ITextField textField = null;
      if (dict["control-type"].Equals("TextField"))
      {
        textField = _container.Resolve<ITextField>();
        ParseControl(dict, textField);
      }
      return textField;
    }
    
    /// <summary>
    /// Parsing d'une section
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing de la section</param>
    /// <returns>La section parse</returns>
    private static ISection ParseSection(Dictionary<string, object> dict)
    {
      ISection section = null;
      if (dict["control-type"].Equals("section"))
      {

        section = _container.Resolve<ISection>();
        ParseContentControl(dict, section);
      }
      return section;
    }

    /// <summary>
    /// Parsing d'un color
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du color</param>
    /// <returns>Le color parse</returns>
    private static IColor ParseColor(Dictionary<string, object> dict)
    {
      IColor color = null;
      if (dict["control-type"].Equals("ColorWell"))
      {
        color = _container.Resolve<IColor>();
        // Set before ParseControl, which overwrites Value with the raw "value" entry or with null
        // when the key is absent.
        color.Value = dict.ContainsKey("value") ? dict["value"] as string : string.Empty;
        ParseControl(dict, color);
      }
      return color;
    }

    /// <summary>
    /// Parsing d'un color alpha
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du color alpha</param>
    /// <returns>Le color alpha parse</returns>
    private static IAlphaColor ParseAlphaColor(Dictionary<string, object> dict)
    {
      IAlphaColor color = null;
      if (dict["control-type"].Equals("ColorWellAlpha"))
      {
        color = _container.Resolve<IAlphaColor>();
        color.AlphaValue = dict.ContainsKey("valueAlpha") ? dict["valueAlpha"] : null;
        color.Value = dict.ContainsKey("value") ? dict["value"] as string : string.Empty;
        color.AlphaName = dict.ContainsKey("nameAlpha") ? dict["nameAlpha"] as string : string.Empty;
        ParseControl(dict, color);
      }
      return color;
    }

    /// <summary>
    /// Parsing d'un ValueOfControl
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du ValueOfControl</param>
    /// <returns>Le ValueOfControl parse</returns>
    private static IValueOfControl ParseValueOfControl(Dictionary<string, object> dict)
    {
      IValueOfControl valueOfControl = null;
      if (dict["control-type"].Equals("ValueOfControl"))
      {
        valueOfControl = _container.Resolve<IValueOfControl>();

        ParseContentControl(dict, valueOfControl);
      }
      return valueOfControl;
    }

    /// <summary>
    /// Parsing d'un popup button
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du popup</param>
    /// <returns>Le popup parse</returns>
    private static IPopupButton ParsePopupButton(Dictionary<string, object> dict)
    {
      IPopupButton popupButton = null;
      if (dict["control-type"].Equals("PopupButton"))
      {
        popupButton = _container.Resolve<IPopupButton>();

        ParseContentControl(dict, popupButton);

        // Set after ParseContentControl, so the child items exist when SelectedValue looks up the
        // matching child.
        popupButton.SelectedValue = dict.ContainsKey("value") ? dict["value"] as string : string.Empty;

      }
      return popupButton;
    }

    /// <summary>
    /// Forcer la conversion en double en anglais
    /// </summary>
    /// <param name="obj">objet a convertir</param>
    /// <returns>valeur convertit en double</returns>
    private static double ConvertToDouble(object obj)
    {
      if(obj is string)
      {
        // Commas become dots and parsing uses the invariant culture, so "0,5" and "0.5" both give
        // 0.5. A string holding both a comma and a dot, such as "1,000.5", fails to parse.
        obj = ((string)obj).Replace(",", NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);
      }
      return Convert.ToDouble(obj, NumberFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// Parsing d'un slider button
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du slider</param>
    /// <returns>Le slider parse</returns>
    private static ISlider ParseSlider(Dictionary<string, object> dict)
    {
      ISlider slider = null;
      if (dict["control-type"].Equals("Slider"))
      {
        // Built directly rather than resolved, so the ISlider registration in the container is not
        // used here.
        slider = new Slider();
        ParseControl(dict, slider);

        // Numeric fields are set after ParseControl, so the parsed double replaces the raw value
        // that ParseControl assigned. A missing key gives 0.
        slider.Min = dict.ContainsKey("min") ? ConvertToDouble(dict["min"]) : 0d;
        slider.Max = dict.ContainsKey("max") ? ConvertToDouble(dict["max"]) : 0d;
        slider.Type = dict.ContainsKey("type") ? dict["type"] as string : string.Empty;
        slider.Value = dict.ContainsKey("value") ? ConvertToDouble(dict["value"]) : 0d;
        slider.Unity = dict.ContainsKey("unity") ? dict["unity"] as string : string.Empty;
      }
      return slider;
    }

    /// <summary>
    /// Parsing d'un appear/disappear slider button
    /// </summary>
    /// <param name="dict">dictionnaire pour le parsing du slider</param>
    /// <returns>Le slider parse</returns>
    private static IDelayRangeSlider ParseInOutAppearDisappear(Dictionary<string, object> dict)
    {
      IDelayRangeSlider slider = null;

      string type = dict["control-type"] as string;
      if (type == "InOutAppear" || type == "InOutDisappear")
      {
        if (type == "InOutAppear")
        {
          slider = new InOutAppear();
        }
        else
        {
          slider = new InOutDisappear();
        }

        ParseControl(dict, slider);

        slider.StartValue = dict.ContainsKey("startValue") ? ConvertToDouble(dict["startValue"]) : 0d;
        slider.EndValue = dict.ContainsKey("endValue") ? ConvertToDouble(dict["endValue"]) : 0d;

        if (dict.ContainsKey("namesAndValues"))
        {
          var namesAndValues = dict["namesAndValues"] as Dictionary<string, object>;
          string[] names = namesAndValues != null ? namesAndValues.Keys.ToArray() : null;
          // Only a dictionary with exactly two entries is read. The first key is the delay and the
          // second is the end duration, so the result depends on the key order kept by the plist
          // parser.
          if (namesAndValues != null && names.Length == 2)
          {
            slider.DelayName = names[0];
            slider.DelayValue = namesAndValues[slider.DelayName];
            slider.TimeEndDurationName = names[1];
            slider.TimeEndDurationValue = namesAndValues[slider.TimeEndDurationName];
          }
        }
      }
      return slider;
    }

    /// <summary>
    /// Parsing d'un ContentControl depuis une liste
    /// </summary>
    /// <typeparam name="T">Type correspond au morceau de PList a parser</typeparam>
    /// <param name="list">Liste de controls</param>
    /// <returns>Class de type T</returns>
    private static T ParseContent<T>(List<Dictionary<string, object>> list) where T : IContentControl, new()
    {
      T content = _container.Resolve<T>();

      foreach (Dictionary<string, object> dict in list)
      {
        content.Add(ParseControl(dict));
      }

      return content;
    }

    /// <summary>
    /// Parsing d'un ContentControl
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du content</param>
    /// <param name="content">content a initialiser</param>
    private static void ParseContentControl(Dictionary<string, object> dict, IContentControl content)
    {
      // Children are parsed before the container's own fields. A "content" entry that is not a
      // list gives null, and iterating it throws.
      if (dict.ContainsKey("content"))
      {
        List<Dictionary<string, object>> list = dict["content"] as List<Dictionary<string, object>>;
        ParseContentControl(list, content);
      }
      ParseControl(dict, content);
    }

    /// <summary>
    /// Parsing d'un ContentControl a partir d'une liste
    /// </summary>
    /// <param name="list">Liste de dictionnaire</param>
    /// <param name="content">Control content qui sera parsé</param>
    private static void ParseContentControl(List<Dictionary<string, object>> list, IContentControl content)
    {
      foreach (Dictionary<string, object> dict in list)
      {
        // Entries with an unknown control-type add null to the content.
        content.Add(ParseControl(dict));
      }
    }

    /// <summary>
    /// Dictionnaire de strategy pour l'instanciation en fonction du type d'objet a parser.
    /// </summary>
    private static Dictionary<string, Func<Dictionary<string, object>, IControl>> _callParsingFunc;

    // S'abstraire du format de double (, ou .)
    private static NumberFormatInfo numberFormatInfo;

    private static IUnityContainer _container;


    private static System.Resources.ResourceManager _rm;

    /// <summary>
    /// Parsing d'un control
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du control</param>
    /// <returns>IControl</returns>
    private static IControl ParseControl(Dictionary<string, object> dict)
    {
      string type = dict["control-type"] as string;
      // An unknown type returns null; a missing or non-string "control-type" throws here.
      if (_callParsingFunc.ContainsKey(type))
        return _callParsingFunc[type](dict);
      return null;
    }

    /// <summary>
    /// Parsing d'un PresetValueOfControl
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du control</param>
    /// <returns>PresetValueOfControl</returns>
    private static IPresetValueOfControl ParsePresetValueOfControl(Dictionary<string, object> dict)
    {
      IPresetValueOfControl presetValueOfControl = null;
      if (dict["control-type"].Equals("PresetValueOfControl"))
      {
        presetValueOfControl = _container.Resolve<IPresetValueOfControl>();

        ParseContentControl(dict, presetValueOfControl);
      }
      return presetValueOfControl;
    }

    /// <summary>
    /// Parsing d'un popup button
    /// </summary>
    /// <param name="dict">dictionnaire pourle parsing du popup</param>
    /// <returns>Le popup parse</returns>
    private static IPresetPopupButton ParsePresetPopupButton(Dictionary<string, object> dict)
    {
      IPresetPopupButton popupButton = null;
      if (dict["control-type"].Equals("PresetPopupButton"))
      {
        popupButton = _container.Resolve<IPresetPopupButton>();

        ParseContentControl(dict, popupButton);

        popupButton.SelectedValue = dict.ContainsKey("value") ? dict["value"] as string : string.Empty;
        
      }
      return popupButton;
    }
  }
}
