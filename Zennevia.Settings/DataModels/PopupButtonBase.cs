/*
 * Keeps a popup's selection in step between a string key and a child control. Setting
 * SelectedValue looks the key up in ControlsDictionnary and assigns SelectedItem, whose setter
 * copies the item's Name into Value when the item is non-null. Copy and Init redo that lookup from
 * Value after the base class has filled it in.
 */
using Zennevia.Collections;
using System.Collections.Generic;

namespace Zennevia.Settings.DataModels
{
  /// <summary>
  /// PopupButtonBase permet de creer des PopupButton.
  /// </summary>
  public class PopupButtonBase : ContentControl, IPopupButton
  {
    /// <summary>
    /// Element selectionné.
    /// </summary>
    private string _selectedValue;

    private IControl _selectedItem;
    
    public virtual IControl SelectedItem
    {
      get
      {
        return _selectedItem;
      }
      set
      {
        _selectedItem = value;
        if (_selectedItem != null)
          Value = _selectedItem.Name;
        OnPropertyChanged("SelectedItem");
      }
    }
    
    public virtual string SelectedValue
    {
      get
      {
        return _selectedValue;
      }
      set
      {
        _selectedValue = value;
        // A key that is not found sets SelectedItem to null, which leaves Value unchanged.
        SelectedItem = ControlsDictionnary.ContainsKey(_selectedValue) ? ControlsDictionnary[_selectedValue] : null;
        OnPropertyChanged("SelectedValue");
      }
    }

    public override void Copy(IControl c)
    {
      base.Copy(c);
      SelectedValue = Value.ToString();
    }

    /// <summary>
    /// Yields this control's own name/value pair first, then the selected child's pairs, so a popup
    /// with no selection yields only one pair.
    /// </summary>
    public override IEnumerable<Tuple<string, object>> GetKeysValues()
    {
      yield return new Tuple<string, object>()
      {
        Item1 = Name,
        Item2 = Value
      };

      if (SelectedItem == null)
        yield break;

      foreach (Tuple<string, object> i in SelectedItem.GetKeysValues())
      {
        yield return i;
      }
    }

    public override void Init(Dictionary<string, object> values)
    {
      base.Init(values);
      SelectedValue = Value.ToString();
    }
   
  }
}
