using Zennevia.Collections;

namespace Zennevia.Settings.DataModels
{
  /// <summary>
  /// PopupButton permet de creer des PopupButton.
  /// </summary>
  public class PopupButton : PopupButtonBase, IPopupButton
  {
  }
}
