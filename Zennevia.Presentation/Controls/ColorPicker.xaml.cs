using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Picks a colour by its hexadecimal notation and an opacity slider.
    /// Every change of <see cref="SelectedColor"/> raises <see cref="SelectedColorChanged"/>.
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// Identifies the SelectedColor dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
                new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedColorChangedCallback));

        /// <summary>
        /// Identifies the HexadecimalString dependency property.
        /// </summary>
        public static readonly DependencyProperty HexadecimalStringProperty =
            DependencyProperty.Register("HexadecimalString", typeof(string), typeof(ColorPicker),
                new UIPropertyMetadata(ColorMath.ToHexadecimal(0, 255, 255, 255), HexadecimalStringChangedCallback));

        /// <summary>
        /// Identifies the AlphaEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty AlphaEnabledProperty =
            DependencyProperty.Register("AlphaEnabled", typeof(bool), typeof(ColorPicker),
                new UIPropertyMetadata(true, AlphaEnabledChangedCallback));

        /// <summary>
        /// Identifies the ScA dependency property.
        /// </summary>
        public static readonly DependencyProperty ScAProperty =
            DependencyProperty.Register("ScA", typeof(double), typeof(ColorPicker),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ScAChangedCallback));

        /// <summary>
        /// Identifies the SelectedColorChanged routed event.
        /// </summary>
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        /// <summary>
        /// True while the controls are being set from SelectedColor, so their own change
        /// handlers do not write it back.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPicker"/> class.
        /// </summary>
        public ColorPicker()
        {
            InitializeComponent();
            UpdateControls(SelectedColor);
        }

        /// <summary>
        /// Occurs when SelectedColor changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        /// <summary>
        /// Gets or sets the selected color.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected color as "#AARRGGBB"; "#RRGGBB" is read as opaque.
        /// </summary>
        public string HexadecimalString
        {
            get { return (string)GetValue(HexadecimalStringProperty); }
            set { SetValue(HexadecimalStringProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the colour may be transparent; when false the
        /// selected colour is kept opaque and the opacity slider is hidden.
        /// </summary>
        public bool AlphaEnabled
        {
            get { return (bool)GetValue(AlphaEnabledProperty); }
            set { SetValue(AlphaEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the opacity of the selected colour, from 0 to 1.
        /// </summary>
        public double ScA
        {
            get { return (double)GetValue(ScAProperty); }
            set { SetValue(ScAProperty, value); }
        }

        private static void SelectedColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            picker.UpdateControls((Color)e.NewValue);
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }

        private static void HexadecimalStringChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            byte a, r, g, b;
            if (!picker._isUpdating && ColorMath.TryParseHexadecimal((string)e.NewValue, picker.AlphaEnabled, out a, out r, out g, out b))
            {
                picker.SelectedColor = Color.FromArgb(a, r, g, b);
            }
        }

        private static void AlphaEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            picker.opacityPanel.Visibility = picker.AlphaEnabled ? Visibility.Visible : Visibility.Collapsed;
            if (!picker.AlphaEnabled)
            {
                Color color = picker.SelectedColor;
                picker.SelectedColor = Color.FromArgb(255, color.R, color.G, color.B);
            }
        }

        private static void ScAChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            if (!picker._isUpdating)
            {
                Color color = picker.SelectedColor;
                byte a = picker.AlphaEnabled ? ColorMath.FromScA((double)e.NewValue) : (byte)255;
                picker.SelectedColor = Color.FromArgb(a, color.R, color.G, color.B);
            }
        }

        /// <summary>
        /// Shows the colour in the preview, the notation and the opacity.
        /// </summary>
        private void UpdateControls(Color color)
        {
            _isUpdating = true;

            preview.Fill = new SolidColorBrush(color);
            HexadecimalString = ColorMath.ToHexadecimal(color.A, color.R, color.G, color.B);
            ScA = ColorMath.ToScA(color.A);


            _isUpdating = false;
        }
    }
}
