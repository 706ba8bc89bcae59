/*
 * Shows a color swatch that opens one shared modal color picker dialog when clicked, and keeps the
 * control's Color and Brush properties in step with each other. A static constructor sets the
 * shared dialog up once so that dismissing it only hides it and it can be reused. The dialog is
 * allowed to really close only after the main window starts closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zennevia.Patterns;
using Zennevia.Wpf.Controls;
using System.ComponentModel;
using System.Windows.Data;

namespace Zennevia.Wpf.Drawing
{
    /// <summary>
    /// Interaction logic for ColorSelector.xaml
    /// </summary>
    public partial class ColorSelector : UserControl
    {
        private ColorPickerDialog _colorPickerDialog;
        /// <summary>
        /// Static, so one flag serves every selector. MainWindow_Closing sets it, and the dialog's
        /// Closing handler reads it.
        /// </summary>
        private static bool _isClosing = false;

        public static readonly DependencyProperty AlphaEnabledProperty =
            DependencyProperty.Register("AlphaEnabled", typeof(bool), typeof(ColorSelector), new UIPropertyMetadata(true));

        public bool AlphaEnabled
        {
            get { return (bool)GetValue(AlphaEnabledProperty); }
            set { SetValue(AlphaEnabledProperty, value); }
        }

        public static readonly DependencyProperty ScAProperty =
            DependencyProperty.Register("ScA", typeof(double), typeof(ColorSelector), new UIPropertyMetadata(1.0) );

        public double ScA 
        { 
            get { return (double)GetValue(ScAProperty); } 
            set { SetValue(ScAProperty, value); } 
        }

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(ColorSelector), 
                    new UIPropertyMetadata(Colors.White, new PropertyChangedCallback(ColorChangedCallback)));

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// When Color changes, Brush gets a new brush of that color. That makes
        /// SolidColorBrushChangedCallback write the same Color back, and the round trip ends
        /// because WPF skips the callback when the value is unchanged.
        /// </summary>
        private static void ColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorSelector control = d as ColorSelector;
            control.Brush = new SolidColorBrush((Color)e.NewValue);
        }

        public static readonly DependencyProperty BrushProperty =
            DependencyProperty.Register("Brush", typeof(SolidColorBrush), typeof(ColorSelector),
                    new UIPropertyMetadata(Brushes.Transparent, new PropertyChangedCallback(SolidColorBrushChangedCallback)));

        public SolidColorBrush Brush
        {
            get { return (SolidColorBrush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        /// <summary>
        /// Mirror of ColorChangedCallback: a new Brush pushes its color into Color.
        /// </summary>
        private static void SolidColorBrushChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorSelector control = d as ColorSelector;
            control.Color = ((SolidColorBrush)e.NewValue).Color;
        }

        /// <summary>
        /// Runs once, before the first selector is created. The main window hook is attached only
        /// if a main window exists at that moment.
        /// </summary>
        static ColorSelector()
        {
            Singleton<ColorPickerDialog>.Instance.Closing += new System.ComponentModel.CancelEventHandler(_colorPickerDialog_Closing);
            Singleton<ColorPickerDialog>.Instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
            }
        }

        public ColorSelector()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Skips closing the dialog if another handler has already cancelled the main window's
        /// close.
        /// </summary>
        private static void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                _isClosing = true;

                if (Singleton<ColorPickerDialog>.Instance != null)
                {
                    Singleton<ColorPickerDialog>.Instance.Close();
                }
            }
        }

        /// <summary>
        /// Turns a normal dismissal into a hide plus cancel, so the singleton dialog survives for
        /// later clicks. Once _isClosing is set, the close goes through.
        /// </summary>
        private static void _colorPickerDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_isClosing)
            {
                Singleton<ColorPickerDialog>.Instance.Hide();

                if (e != null)
                {
                    e.Cancel = true;
                }
            }
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _colorPickerDialog = Singleton<ColorPickerDialog>.Instance;
            _colorPickerDialog.AlphaEnabled = this.AlphaEnabled;
            // Removes the binding left by whichever selector opened the dialog last, so only this
            // control receives the picked color.
            BindingOperations.ClearAllBindings(_colorPickerDialog);
            
            Binding binding = new Binding("Color");
            binding.Source = this;
            // Two-way, so the dialog starts at this control's Color and writes any selection
            // straight back.
            binding.Mode = BindingMode.TwoWay;
            _colorPickerDialog.SetBinding(ColorPickerDialog.SelectedColorProperty, binding);
            _colorPickerDialog.Owner = System.Windows.Application.Current.MainWindow;
            
            // Blocks until the Closing handler hides the dialog.
            _colorPickerDialog.ShowDialog();

        }
    }
}
