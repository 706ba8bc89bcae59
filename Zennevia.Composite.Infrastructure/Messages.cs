using System.Collections.Generic;
using System.Windows.Input;

namespace Zennevia.Composite.Infrastructure
{
    public class ActionMessage<T>
    {
        public string Type { get; set; }

        public T Param { get; set; }
    }

    public enum OpenActionEnum
    {
        OpenDocument,
        OpenFile,
        OnlyFlippingBook,
        OpenDialog
    }

    /// <summary>
    /// The settings page an OpenDialog action asks for, passed as its first parameter.
    /// </summary>
    public enum ESettingsPanel
    {
        SERVERS,
        REGISTRATION
    }

    public class OpenAction
    {
        public OpenActionEnum Action { get; set; }

        public object[] Params { get; set; }
    }

    /// <summary>
    /// One menu entry as a module publishes it; entries with the same Id are merged by the menu.
    /// </summary>
    public class MenuItemData
    {
        public MenuItemData()
        {
            MenuItems = new List<MenuItemData>();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string InputGestureText { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public object CustomContent { get; set; }

        public bool IsSeparator { get; set; }

        public bool IsCustom { get; set; }

        public IList<MenuItemData> MenuItems { get; set; }
    }

    public enum ToolPosition
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// One tool as a module publishes it to the toolbar.
    /// </summary>
    public class ToolAction
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ToolTip { get; set; }

        public object Icon { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public ToolPosition Position { get; set; }
    }
}
