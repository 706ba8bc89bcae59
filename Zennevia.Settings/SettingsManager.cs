/*
 * Holds one Unity container, built once in the static constructor, that maps each settings
 * interface to its concrete data-model class. SettingsFactory reads it through UnityContainer to
 * resolve controls and the ISettings object while it parses.
 */
using Zennevia.Settings.DataModels;
using Unity;

namespace Zennevia.Settings
{
  /// <summary>
  /// Gestionnaire du sytem.
  /// </summary>
  public class SettingsManager
  {
    protected static IUnityContainer _container;

    public static IUnityContainer UnityContainer
    {
      get
      {
        return _container;
      }
    }

    /// <summary>
    /// These registrations use Unity's default transient lifetime, so each Resolve call returns a
    /// new instance.
    /// </summary>
    static SettingsManager()
    {
      _container = new UnityContainer();
      _container.RegisterType<ICheckBox, CheckBox>();
      _container.RegisterType<ISlider, Slider>();
      _container.RegisterType<ITextField, TextField>();
      _container.RegisterType<ITheme, Theme>();
      _container.RegisterType<IControl, Control>();
      _container.RegisterType<IContentControl, ContentControl>();
      _container.RegisterType<ISection, Section>();
      _container.RegisterType<IValueOfControl, ValueOfControl>();
      _container.RegisterType<IPresetValueOfControl, PresetValueOfControl>();
      _container.RegisterType<IPopupButton, PopupButton>();
      _container.RegisterType<IPresetPopupButton, PresetPopupButton>();
      _container.RegisterType<IColor, Color>();
      _container.RegisterType<IAlphaColor, AlphaColor>();
      _container.RegisterType<ISettings, Settings>();
    }
  }
}
