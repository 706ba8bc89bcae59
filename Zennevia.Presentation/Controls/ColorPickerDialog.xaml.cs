/*
 * A modal color dialog that wraps a picker control named cPicker and exposes the chosen color
 * through the SelectedColor dependency property. Each time the window becomes visible, it
 * remembers the current SelectedColor and loads it into the picker as a hex string. Cancel puts
 * the remembered color back and reports false, while OK reports true and hides the window. The OK
 * button is switched on by the picker's color-changed handler and switched off again by OK, cancel
 * and closing, so each showing starts with OK off until the color is edited.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Interop;

namespace Zennevia.Wpf.Controls
{
    public partial class ColorPickerDialog : Window
    {
        /// <summary>
        /// With no color set, the dialog opens on Transparent.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(System.Windows.Media.Color), typeof(ColorPickerDialog), new UIPropertyMetadata(System.Windows.Media.Colors.Transparent));

        public System.Windows.Media.Color SelectedColor
        {
            get { return (System.Windows.Media.Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public static readonly DependencyProperty ScAProperty =
           DependencyProperty.Register("ScA", typeof(double), typeof(ColorPickerDialog), new UIPropertyMetadata(1.0));

        public double ScA
        {
            get { return (double)GetValue(ScAProperty); }
            set { SetValue(ScAProperty, value); }
        }

        public static readonly DependencyProperty AlphaEnabledProperty =
          DependencyProperty.Register("AlphaEnabled", typeof(bool), typeof(ColorPickerDialog), new UIPropertyMetadata(true));

        public bool AlphaEnabled
        {
            get { return (bool)GetValue(AlphaEnabledProperty); }
            set { SetValue(AlphaEnabledProperty, value); }
        }

        /// <summary>
        /// Snapshot of SelectedColor taken each time the dialog is shown, so that cancel can undo
        /// edits made while it was open.
        /// </summary>
        private System.Windows.Media.Color _firstColor = new System.Windows.Media.Color();

        public ColorPickerDialog()
        {
            InitializeComponent();

            IsVisibleChanged += ColorPickerDialog_IsVisibleChanged;
        }

        void ColorPickerDialog_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                _firstColor = this.SelectedColor;
                // Color.ToString gives the "#AARRGGBB" form, which keeps alpha when loaded into
                // the picker.
                cPicker.HexadecimalString = this.SelectedColor.ToString();
            }
        }

        private void okButtonClicked(object sender, RoutedEventArgs e)
        {
            OKButton.IsEnabled = false;
            this.DialogResult = true;
            Hide();
        }

        private void cancelButtonClicked(object sender, RoutedEventArgs e)
        {
            OKButton.IsEnabled = false;
            this.DialogResult = false;
            // Restores the snapshot because SelectedColor may already have followed the picker's
            // live edits.
            this.SelectedColor = _firstColor;
        }

        private void onSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            OKButton.IsEnabled = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Turning OK off on every close means a later showing stays without OK until a new
            // color is picked.
            OKButton.IsEnabled = false;

            base.OnClosing(e);
        }
    }
}
