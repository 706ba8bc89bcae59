namespace Zennevia.Settings.DataModels
{
  /// <summary>
  /// CheckBox est un IControl representant une CheckBox
  /// </summary>
  public class CheckBox : Control, ICheckBox
  {
  }
}
