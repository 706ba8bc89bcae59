using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Zennevia.Wpf.Events;
using Zennevia.Wpf.Commands;

namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// CropBase
    /// </summary>
    public abstract class CropBase : UserControl, ICrop, IDisposable, INotifyPropertyChanged
    {
        #region DependencyProperty

        /// <summary>
        /// Represent the x value
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(CropBase), new UIPropertyMetadata(0d, XChangedCallback));

        /// <summary>
        /// Represent the y value
        /// </summary>
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(CropBase), new UIPropertyMetadata(0d, YChangedCallback));

        /// <summary>
        /// Represent the pixel width value
        /// </summary>
        public static readonly DependencyProperty CropPixelWidthProperty = DependencyProperty.Register("CropPixelWidth", typeof(double), typeof(CropBase), new UIPropertyMetadata(double.NaN, CropPixelWidthChangedCallback));

        /// <summary>
        /// Represent the pixel Height value
        /// </summary>
        public static readonly DependencyProperty CropPixelHeightProperty = DependencyProperty.Register("CropPixelHeight", typeof(double), typeof(CropBase), new UIPropertyMetadata(double.NaN, CropPixelHeightChangedCallback));


        /// <summary>
        /// Represent the crop width value
        /// </summary>
        public static readonly DependencyProperty CropWidthProperty = DependencyProperty.Register("CropWidth", typeof(double), typeof(CropBase), new UIPropertyMetadata(1d, CropWidthChangedCallback));
        
        /// <summary>
        /// Represent the crop height value
        /// </summary>
        public static readonly DependencyProperty CropHeightProperty = DependencyProperty.Register("CropHeight", typeof(double), typeof(CropBase), new UIPropertyMetadata(1d, CropHeightChangedCallback));

        /// <summary>
        /// Represent the ratio value. NULL if none ratio
        /// </summary>
        public static readonly DependencyProperty RatioProperty = DependencyProperty.Register("Ratio", typeof(double?), typeof(CropBase), new UIPropertyMetadata(null, RatioChangedCallback));

        /// <summary>
        /// Represent the crop mode value
        /// </summary>
        public static readonly DependencyProperty CropTypeProperty = DependencyProperty.Register("CropType",
            typeof(CropTypeEnum),
           typeof(CropBase),
           new PropertyMetadata(CropTypeEnum.Fixed, CropTypeChangedCallback));


        /// <summary>
        /// Represent the Source value
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
            "Source",
            typeof(ImageSource),
            typeof(CropBase),
            new UIPropertyMetadata(null, SourceChangedCallback));

        /// <summary>
        /// Represent the scale value
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register(
            "Scale",
            typeof(double),
            typeof(CropBase),
            new UIPropertyMetadata(1d, ScaleChangedCallback));

        /// <summary>
        /// Represent the background color of the control
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register(
            "BackgroundColor",
            typeof(SolidColorBrush),
            typeof(CropBase),
            new UIPropertyMetadata(Brushes.Transparent, BackgroundColorChangedCallback));

        /// <summary>
        /// Represent the crop control scale value
        /// </summary>
        public static readonly DependencyProperty CropControlScaleProperty =
            DependencyProperty.Register(
            "CropControlScale",
            typeof(double),
            typeof(CropBase),
            new UIPropertyMetadata(1d, CropControlScaleChangedCallback));

        /// <summary>
        /// Represent the action of crop
        /// </summary>
        public static readonly DependencyProperty ActionProperty =
            DependencyProperty.Register("Action", 
            typeof(CropAction), 
            typeof(CropBase),
            new UIPropertyMetadata(CropAction.Empty, OnActionPropertyChangedCallback));
        
        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public CropAction Action
        {
            get
            {
                return (CropAction)GetValue(ActionProperty);
            }
            set
            {
                SetValue(ActionProperty, value);
            }
        }
        /// <summary>
        /// Called when [action property changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnActionPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with CropBase as owner, so this callback runs only for
            // CropBase instances and their subclasses.
            CropBase crop = d as CropBase;

            CropAction action = (CropAction)e.NewValue;

            // Only Fit, Center and Reset trigger work here. Empty, and any other value, falls
            // through with no call. WPF runs this callback only when the new value differs from
            // the old one, so assigning the same action twice in a row runs it once.
            switch (action)
            {
                case CropAction.Fit:
                    crop.Fit();
                    break;
                case CropAction.Center:
                    crop.Center();
                    break;
                case CropAction.Reset:
                    crop.Reset();
                    break;
            }

            if (action == CropAction.Fit)
            {
                crop.Fit();
            }
        }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        public double X
        {
            get
            {
                return (double)GetValue(XProperty);
            }
            set
            {
                SetValue(XProperty, value);
            }
        }

        /// <summary>
        /// Called when [X changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
         private static void XChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Each static callback passes only the new value on to a virtual instance hook. A
            // subclass reacts by overriding the hook, and the callback itself stays unchanged.
            CropBase crop = d as CropBase;
            crop.OnXChanged((double) e.NewValue);
        }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        public double Y
        {
            get
            {
                return (double)GetValue(YProperty);
            }
            set
            {
                SetValue(YProperty, value);
            }
        }

        /// <summary>
        /// Called when [Y changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void YChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnYChanged((double) e.NewValue);
        }
        /// <summary>
        /// Gets or sets the size of the crop W px.
        /// </summary>
        /// <value>The size of the crop W px.</value>
        public double CropPixelWidth
        {
            // The default is NaN, so until a value is set every comparison against it is false.
            // Code reading this must test with double.IsNaN before using it as a size.
            get { return (double)GetValue(CropPixelWidthProperty); }
            set { SetValue(CropPixelWidthProperty, value); }
        }

        /// <summary>
        /// Called when [crop pixel width changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void CropPixelWidthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnCropPixelWidthChanged((double)e.NewValue);
        }
        /// <summary>
        /// Called when [crop pixel width changed].
        /// </summary>
        /// <param name="pixelWidth">The pixel width.</param>
        protected virtual void OnCropPixelWidthChanged(double pixelWidth)
        {
        }

        /// <summary>
        /// Gets or sets the size of the crop H px.
        /// </summary>
        /// <value>The size of the crop H px.</value>
        public double CropPixelHeight
        {
            // The default is NaN, as for CropPixelWidth, so check with double.IsNaN before
            // treating it as a pixel height.
            get { return (double)GetValue(CropPixelHeightProperty); }
            set { SetValue(CropPixelHeightProperty, value); }
        }

        /// <summary>
        /// Called when [crop pixel height changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void CropPixelHeightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnCropPixelHeightChanged((double)e.NewValue);
        }

        /// <summary>
        /// Called when [crop pixel height changed].
        /// </summary>
        /// <param name="pixelHeight">The pixel height.</param>
        protected virtual void OnCropPixelHeightChanged(double pixelHeight)
        {
        }

        /// <summary>
        /// Gets or sets the width of the crop.
        /// </summary>
        /// <value>The width of the crop.</value>
        public double CropWidth
        {
            get
            {
                // The default is 1, so before anything is set the crop width reads as 1, not 0.
                return (double)GetValue(CropWidthProperty);
            }
            set
            {
                SetValue(CropWidthProperty, value);
            }
        }

        /// <summary>
        /// Called when [crop width changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void CropWidthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnCropWidthChanged((double)e.NewValue);
        }

        /// <summary>
        /// Gets or sets the height of the crop.
        /// </summary>
        /// <value>The height of the crop.</value>
        public double CropHeight
        {
            get
            {
                // The default is 1, matching CropWidth, so the initial crop is 1 by 1.
                return (double)GetValue(CropHeightProperty);
            }
            set
            {
                SetValue(CropHeightProperty, value);
            }
        }

        /// <summary>
        /// Called when [crop height changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void CropHeightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnCropHeightChanged((double)e.NewValue);
        }
        /// <summary>
        /// Gets or sets the ratio.
        /// </summary>
        /// <value>The ratio.</value>
        public double? Ratio
        {
            get
            {
                // Null means no ratio is enforced. Any non-null value, including 0, counts as a
                // ratio that has been set.
                return (double?)GetValue(RatioProperty);
            }
            set
            {
                SetValue(RatioProperty, value);
            }
        }

        /// <summary>
        /// Called when [ratio changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void RatioChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnRatioChanged((double?)e.NewValue);
        }
        /// <summary>
        /// Gets or sets the type of the crop.
        /// </summary>
        /// <value>The type of the crop.</value>
        public virtual CropTypeEnum CropType
        {
            get
            {
                // The default is Fixed. SwitchCropTypeCommand toggles between Fixed and Free.
                return (CropTypeEnum)GetValue(CropTypeProperty);
            }
            set
            {
                SetValue(CropTypeProperty, value);
            }
        }

        /// <summary>
        /// Called when [crop type changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void CropTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnCropTypeChanged((CropTypeEnum)e.NewValue);
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
         public ImageSource Source
        {
            get
            {
                return (ImageSource)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        /// <summary>
        /// Called when [source changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void SourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnSourceChanged((ImageSource) e.NewValue);
        }

        /// <summary>
        /// Gets or sets the scale.
        /// </summary>
        /// <value>The scale.</value>
        public double Scale
        {
            get
            {
                // The default is 1. The callback fires only when the value actually changes, so
                // setting 1 on a fresh control does not call OnScaleChanged.
                return (double)GetValue(ScaleProperty);
            }
            set
            {
                SetValue(ScaleProperty, value);
            }
        }

        /// <summary>
        /// Called when [scale changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void ScaleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnScaleChanged((double)e.NewValue);
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <value>The color of the background.</value>
        public SolidColorBrush BackgroundColor
        {
            get
            {
                // Unless a brush is assigned, this returns the shared Brushes.Transparent
                // instance, which is frozen. Callers must assign a new brush rather than change
                // the Color of the returned one.
                return (SolidColorBrush)GetValue(BackgroundColorProperty);
            }
            set
            {
                SetValue(BackgroundColorProperty, value);
            }
        }

        /// <summary>
        /// Called when [background color changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void BackgroundColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnBackgroundColorChanged((SolidColorBrush)e.NewValue);
        }

        /// <summary>
        /// Gets or sets the crop control scale.
        /// </summary>
        /// <value>The scale of the crop control.</value>
        public double CropControlScale
        {
            get
            {
                // The default is 1, independent of Scale. Each value has its own change hook.
                return (double)GetValue(CropControlScaleProperty);
            }
            set
            {
                SetValue(CropControlScaleProperty, value);
            }
        }

        /// <summary>
        /// Called when [crop control scale changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void CropControlScaleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropBase crop = d as CropBase;
            crop.OnCropControlScaleChanged((double)e.NewValue);
        }

        

        #endregion
     
        /// <summary>
        /// Fits the crop.
        /// </summary>
        public abstract void Fit();

        /// <summary>
        /// Centers the crop.
        /// </summary>
        public abstract void Center();

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Containses the alpha.
        /// </summary>
        /// <returns></returns>
        public abstract bool ContainsAlpha();
       //Raise Events when dependance Property

         /// <summary>
         /// Called when [source changed].
         /// </summary>
         /// <param name="source">The source.</param>
        protected virtual void OnSourceChanged(ImageSource source)
        {
          // UpdateLayout forces a synchronous measure and arrange pass. Overrides that call the
          // base first therefore see layout sizes that already reflect the new image, including
          // the null image set in Dispose.
          this.UpdateLayout();
        }
        /// <summary>
        /// Called when [ratio changed].
        /// </summary>
        /// <param name="ratio">The ratio.</param>
        protected virtual void OnRatioChanged(double? ratio)
        {
        }
        /// <summary>
        /// Called when [scale changed].
        /// </summary>
        /// <param name="scale">The scale.</param>
        protected virtual void OnScaleChanged(double scale)
        {

        }
        /// <summary>
        /// Called when [crop control scale changed].
        /// </summary>
        /// <param name="scale">The scale.</param>
        protected virtual void OnCropControlScaleChanged(double scale)
        {
        }
        /// <summary>
        /// Called when [X changed].
        /// </summary>
        /// <param name="x">The x.</param>
        protected virtual void OnXChanged(double x)
        {
        }
        /// <summary>
        /// Called when [Y changed].
        /// </summary>
        /// <param name="y">The y.</param>
        protected virtual void OnYChanged(double y)
        {
        }
        /// <summary>
        /// Called when [crop width changed].
        /// </summary>
        /// <param name="width">The width.</param>
        protected virtual void OnCropWidthChanged(double width)
        {
        }
        /// <summary>
        /// Called when [crop height changed].
        /// </summary>
        /// <param name="height">The height.</param>
        protected virtual void OnCropHeightChanged(double height)
        {
        }
        /// <summary>
        /// Called when [background color changed].
        /// </summary>
        /// <param name="brush">The brush.</param>
        protected virtual void OnBackgroundColorChanged(SolidColorBrush brush)
        {
        }
        /// <summary>
        /// Called when [crop type changed].
        /// </summary>
        /// <param name="cropType">Type of the crop.</param>
        protected virtual void OnCropTypeChanged(CropTypeEnum cropType)
        {
            // UpdateLayout runs layout now rather than on the next dispatcher pass. Overrides that
            // call the base first can read the sizes for the new crop type straight away.
            this.UpdateLayout();
        }
        /// <summary>
        /// Crop the Source.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public abstract ImageSource Crop(int? size);

        /// <summary>
        /// Gets the size of the zoom.
        /// </summary>
        /// <value>The size of the zoom.</value>
        public Size ZoomSize
        {
            get
            {
                // ZoomSizeProperty is declared further down, but static fields are initialised in
                // order before any instance exists, so it is registered before this getter can
                // run. Its default is Size.Empty, whose IsEmpty is true, until a subclass assigns
                // a size.
                return (Size)GetValue(ZoomSizeProperty);
            }
            set
            {
                SetValue(ZoomSizeProperty, value);
            }
        }

        private ICommand _switchCropModeCommand;
        private ICommand _resetCommand;
        private ICommand _fitCommand;
        private ICommand _centerCommand;
        private ICommand _scaleModeCommand;


        /// <summary>
        /// Gets or sets the reset command.
        /// </summary>
        /// <value>The reset command.</value>
        public ICommand ResetCommand
        {
            get
            {

                // The command is created on first read. Assigning a different command replaces it.
                // Assigning null makes the next read build a fresh default command that calls
                // Reset.
                if (_resetCommand == null)
                {
                    _resetCommand = new DelegateCommand(() =>
                        { 
                            Reset();
                        });
                }
                return _resetCommand;
            }
            set { _resetCommand = value; }
        }

        /// <summary>
        /// Gets or sets the fit command.
        /// </summary>
        /// <value>The fit command.</value>
        public ICommand FitCommand
        {
            get
            {

                // As with ResetCommand, the command is created lazily. Assigning null brings back
                // the default command that calls Fit on the next read.
                if (_fitCommand == null)
                {
                    _fitCommand = new DelegateCommand(() =>
                    {

                        Fit();
                    });
                }
                return _fitCommand;

            }
            set { _fitCommand = value; }
        }

        /// <summary>
        /// Gets or sets the center command.
        /// </summary>
        /// <value>The center command.</value>
        public ICommand CenterCommand
        {
            get
            {

                // The command is created lazily. Assigning null brings back the default command
                // that calls Center on the next read.
                if (_centerCommand == null)
                {
                    _centerCommand = new DelegateCommand(() =>
                    {

                        Center();
                    });
                }
                return _centerCommand;
            }
            set { _centerCommand = value; }
        }


        /// <summary>
        /// Gets or sets the scale mode command.
        /// </summary>
        /// <value>The scale mode command.</value>
        public ICommand ScaleModeCommand
        {
            get
            {

                // The command is created lazily. Assigning null brings back the default command,
                // which copies its parameter into ScaleMode.
                if (_scaleModeCommand == null)
                {
                    _scaleModeCommand = new DelegateCommand<ScaleMode>( 
                        mode =>
                            {
                                // The mode comes from the command parameter. Choosing the mode
                                // that is already current changes nothing, so ZoomTo is not called
                                // again. To re-apply the same mode, ScaleMode must first be set to
                                // another value.
                                ScaleMode = mode;
                            }
                        );

                   
                }
                return _scaleModeCommand;

            }
            set { _scaleModeCommand = value; }
        }

        /// <summary>
        /// Switches the crop type between fixed and free
        /// </summary>
        public ICommand SwitchCropTypeCommand
        {
            get
            {
                // The command is built on first read and reused after that. Any value other than
                // Fixed switches to Fixed, so Free is reached only from Fixed. The change goes
                // through the virtual CropType property, so a subclass override of its setter
                // still applies.
                if (_switchCropModeCommand == null)
                    _switchCropModeCommand = new DelegateCommand(() =>
                    {
                        if (CropType == CropTypeEnum.Fixed)
                        {
                            CropType = CropTypeEnum.Free;
                        }
                        else
                            CropType = CropTypeEnum.Fixed;
                    });


                return _switchCropModeCommand;

            }
            set { _switchCropModeCommand = value; }
        }

        /// <summary>
        /// Represent the size of the zoom value
        /// </summary>
        public static readonly DependencyProperty ZoomSizeProperty = DependencyProperty.Register("ZoomSize",
            typeof(Size),
           typeof(CropBase),
          new UIPropertyMetadata(Size.Empty));

        /// <summary>
        /// Represent the scale mode value
        /// </summary>
        public static readonly DependencyProperty ScaleModeProperty = DependencyProperty.Register("ScaleMode",
            typeof(ScaleMode),
            typeof(CropBase),
            new UIPropertyMetadata(ScaleMode.None, ScaleModePropertyChangedCallback));

        /// <summary>
        /// Gets or sets the scale mode.
        /// </summary>
        /// <value>The scale mode.</value>
        public ScaleMode ScaleMode
        {
            get
            {
                // The default is None. The change callback calls ZoomTo only while Source is
                // non-null.
                return (ScaleMode)GetValue(ScaleModeProperty);
            }
            set
            {
                SetValue(ScaleModeProperty, value);
            }
        }

        /// <summary>
        /// ScaleMode PropertyChangedCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        protected static void ScaleModePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var crop = d as CropBase;

            // With no image loaded, the chosen mode is stored but nothing is zoomed.
            // OnSourceChanged in this class does not call ZoomTo, so loading an image later does
            // not apply the stored mode on its own.
            if (crop.Source != null)
                crop.ZoomTo((ScaleMode)e.NewValue);
        }

        /// <summary>
        /// Zooms to.
        /// </summary>
        /// <param name="mode">The scale mode.</param>
        public abstract void ZoomTo(ScaleMode mode);

       
        #region Handle INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="property">The property, as <c>() => Name</c>.</param>
        protected void OnNotifyPropertyChanged(System.Linq.Expressions.Expression<Func<object>> property)
        {
            PropertyChanged.Notify(property);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public virtual void Dispose()
        {
            // Bindings are cleared before Source is set to null. Otherwise a two-way binding on
            // Source could push the null back to its bound object. Because nothing stays bound, no
            // binding can supply an image again after disposal. If Dispose runs a second time,
            // there are no bindings left to clear, and Source is already null, so no change
            // callback fires.
            BindingOperations.ClearAllBindings(this);
            Source = null ;
        }

        #endregion
    }
}
