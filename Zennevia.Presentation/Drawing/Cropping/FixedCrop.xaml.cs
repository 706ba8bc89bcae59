namespace Zennevia.Wpf.Drawing.Cropping
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for FixedCrop.xaml
    /// </summary>
    public partial class FixedCrop : CropBase
    {
        #region Override Crop Properties

        /// <summary>
        /// Starts as the unit square, matching the Rect="0,0,1,1" outer geometry of the overlay
        /// path, so before the first Resize the overlay excludes everything and nothing is
        /// darkened.
        /// </summary>
        private Rect _cliprectangle = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Gets or sets the cliprectangle.
        /// </summary>
        /// <value>The cliprectangle.</value>
        public Rect ClipRectangle
        {
            get { return _cliprectangle; }
            set
            {
                _cliprectangle = value;
                OnNotifyPropertyChanged(() => ClipRectangle);
            }
        }

        /// <summary>
        /// Resizes this instance.
        /// </summary>
        private void Resize()
        {
            // The overlay path sits in a Stretch="Fill" viewbox over the same grid, so the frame's
            // corners are mapped into the path's own coordinates; the excluded rectangle then
            // lines up with the frame whatever the viewbox scaling.
            var toPath = clippingRect.TransformToVisual(path);
            var topLeft = toPath.Transform(new Point(0, 0));
            var bottomRight = toPath.Transform(new Point(clippingRect.ActualWidth, clippingRect.ActualHeight));

            // Setting the property raises change notification, which the XAML binding on the
            // overlay's Geometry2 needs in order to redraw the hole.
            ClipRectangle = new Rect(topLeft, bottomRight);
        }
        #endregion

        #region Override Crop Method

        /// <summary>
        /// Called when scale changed.
        /// </summary>
        /// <param name="scale"></param>
        protected override void OnScaleChanged(double scale)
        {
            cropBehavior.Scale = scale;
            base.OnScaleChanged(scale);
        }

        /// <summary>
        /// Called when CropType has changed.
        /// </summary>
        /// <param name="cropType">Type of the crop.</param>
        protected override void OnCropTypeChanged(CropTypeEnum cropType)
        {
            // The layout pass runs first so the frame's ActualWidth and ActualHeight and its
            // transform to the path are current when Resize reads them.
            UpdateLayout();
            Resize();
            base.OnCropTypeChanged(cropType);
        }

        /// <summary>
        /// Called when the source has changed.
        /// </summary>
        /// <param name="source"></param>
        protected override void OnSourceChanged(ImageSource source)
        {
            Resize();
            base.OnSourceChanged(source);
        }

        /// <summary>
        /// Called when ratio has changed.
        /// </summary>
        /// <param name="ratio">The ratio.</param>
        protected override void OnRatioChanged(double? ratio)
        {
            // The frame is always one unit high, so its width is the ratio itself; with no ratio
            // it falls back to a square. For example, a ratio of 1.5 gives a 1.5 x 1 rectangle
            // that the viewbox then stretches uniformly.
            if (ratio.HasValue)
            {
                clippingRect.Width = ratio.Value;
            }
            else
            {
                clippingRect.Width = 1;
            }
            clippingRect.Height = 1;
            base.OnRatioChanged(ratio);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedCrop"/> class.
        /// </summary>
        public FixedCrop()
        {
            InitializeComponent();

            // The image is dragged inside the outer grid and snaps to the frame. Its position and
            // scale follow this control's X, Y and Scale both ways, so values set here move it and
            // a drag is kept in the crop setting.
            cropBehavior.DragParent = dragParent;
            cropBehavior.SnapElement = clippingRect;
            cropBehavior.ClippingRectangle = clippingRect;
            BindingOperations.SetBinding(cropBehavior, DragBehavior.XProperty, new Binding("X") { Source = this, Mode = BindingMode.TwoWay });
            BindingOperations.SetBinding(cropBehavior, DragBehavior.YProperty, new Binding("Y") { Source = this, Mode = BindingMode.TwoWay });
            BindingOperations.SetBinding(cropBehavior, DragBehavior.ScaleProperty, new Binding("Scale") { Source = this, Mode = BindingMode.TwoWay });

            SizeChanged += FixedCrop_SizeChanged;
            Loaded += FixedCrop_Loaded;
            vbox.SizeChanged += vbox_SizeChanged;
            clippingRect.SizeChanged += clippingRect_SizeChanged;
            // A measure and arrange at a 1 x 1 size give the visuals an initial transform, so the
            // first Resize has something to read before the control is ever shown.
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Arrange(new Rect(0, 0, 1, 1));
            Resize();
        }

        /// <summary>
        /// The overlay hole follows the frame, so every size change that can move the frame
        /// relative to the path recomputes it.
        /// </summary>
        void clippingRect_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }

        void vbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }

        void FixedCrop_Loaded(object sender, RoutedEventArgs e)
        {
            Resize();
        }

        void FixedCrop_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }
        #endregion

        #region Override CropBase Methods

        /// <summary>
        /// Fits this instance.
        /// </summary>
        public override void Fit()
        {
            cropBehavior.Fit();
        }

        /// <summary>
        /// Centers this instance.
        /// </summary>
        public override void Center()
        {
            cropBehavior.Center();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            cropBehavior.ResetTransform();
        }

        /// <summary>
        /// The view boxes always fit the picture in the control, so there is no scale mode to
        /// apply.
        /// </summary>
        /// <param name="mode">The scale mode.</param>
        public override void ZoomTo(ScaleMode mode)
        {
        }
        
        /// <summary>
        /// Return true if <see cref="Crop"/> will have some transparency area.
        /// </summary>
        /// <returns></returns>
        public override bool ContainsAlpha()
        {
            // With no rendered size, the image has not been laid out, so there is nothing to
            // compare against yet.
            if (image.RenderSize.Width == 0 && image.RenderSize.Height == 0)
                return false; // Image is not yet loaded

            //Get absolute bounds of clip rectangle
            Rect clipBounds = new Rect(clippingRect.TranslatePoint(new Point(0, 0), parent),
                                        clippingRect.TranslatePoint(new Point(clippingRect.ActualWidth, clippingRect.ActualHeight), parent));

            //Get absolute bounds of image
            Rect imageBounds = new Rect(image.TranslatePoint(new Point(0, 0), parent),
                                        image.TranslatePoint(new Point(image.RenderSize.Width, image.RenderSize.Height), parent));

            // A frame of zero width or height produces no output pixels, so it is reported as
            // having no transparency.
            if (clipBounds.Width > 0 && clipBounds.Height > 0)
            {
                //Hack: avoid round-caused border in the rendering
                clipBounds.X += 1;
                // The frame is shrunk by one unit on each side before the test, so an image that
                // covers it except for a rounding sliver still counts as covering it.
                clipBounds.Y += 1;
                clipBounds.Width -= 2;
                clipBounds.Height -= 2;

                if (!imageBounds.Contains(clipBounds))
                {
                    // Where the frame reaches past the image, the uncovered area shows the
                    // background colour, so its alpha decides the answer.
                    if (BackgroundColor != null)
                        return BackgroundColor.Color.A < 255;
                    else
                        return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Represents the crop.
        /// </summary>
        /// <param name="size">if the wanted size, null for source size.</param>
        /// <returns></returns>
        public override ImageSource Crop(int? size)
        {
            // Layout is forced so the frame and the image are measured in their current positions
            // before any coordinates are read.
            this.UpdateLayout();

            //Get the image parameter
            double imageHeight = ((BitmapSource)image.Source).PixelHeight;
            double imageWidth = ((BitmapSource)image.Source).PixelWidth;
            parent.UpdateLayout();
            Rect clipBounds = new Rect(clippingRect.TranslatePoint(new Point(0, 0), parent),
                                        clippingRect.TranslatePoint(new Point(clippingRect.ActualWidth, clippingRect.ActualHeight), parent));

            double scale = 1;
            // When the frame is narrower than the image's aspect ratio, the image height decides
            // the pixel scale; otherwise the width does. Without a ratio the frame is square, as
            // with a ratio of 1. For example, a 1000 x 500 image under a frame of ratio 1 uses
            // 500 / frame height.
            if ((Ratio ?? 1) < 1.0 * (imageWidth / imageHeight))
            {
                scale = imageHeight / clipBounds.Height;
            }
            else
            {
                scale = imageWidth / clipBounds.Width;
            }

            // A requested size only shrinks the output. The scale is recomputed so that the longer
            // side of the frame comes out at size pixels, and a size of 0 is ignored.
            if (size.HasValue)
            {
                var max = Math.Max(clipBounds.Width * scale, clipBounds.Height * scale);
                if (max > size)
                {
                    if (size != 0 || size == null)
                    {
                        scale = size.Value / Math.Max(clipBounds.Width, clipBounds.Height);
                    }
                }
            }

            // Scaling the frame bounds turns layout units into output pixels. The origin is
            // rounded while the extent is truncated, so the cropped rectangle never reaches past
            // the rendered bitmap.
            clipBounds = new Rect(clipBounds.X * scale, clipBounds.Y * scale, clipBounds.Width * scale, clipBounds.Height * scale);
            Int32Rect rect = new Int32Rect((int)Math.Round(clipBounds.X), (int)Math.Round(clipBounds.Y), (int)(clipBounds.Width), (int)(clipBounds.Height));
            //Dessin du fond

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // The background is painted over the whole parent first, so areas the image does not
            // cover take the background colour rather than staying transparent.
            drawingContext.DrawRectangle(BackgroundColor, null, new Rect(0, 0, parent.RenderSize.Width, parent.RenderSize.Height));
            drawingContext.Close();

            int width = (int)Math.Round(parent.RenderSize.Width * scale);
            int height = (int)Math.Round(parent.RenderSize.Height * scale);
            // The DPI is scaled together with the pixel size, so rendering the parent at its
            // layout size fills the enlarged bitmap. For example, a scale of 2 gives 192 DPI and
            // twice as many pixels.
            RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96 * scale, 96 * scale, PixelFormats.Default);
            rtb.Render(drawingVisual);

            // When the output matches the source size in one dimension, nearest-neighbour sampling
            // keeps the pixels exact; otherwise the image is resampled with LowQuality.
            if (imageWidth == rect.Width || imageHeight == rect.Height)
            {
                RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
            }
            else
            {
                RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.LowQuality);
            }

            // Draw the image
            rtb.Render(parent);

            return new CroppedBitmap(rtb, rect);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Clearing the source lets the bound Image drop its reference to the bitmap.
            Source = null;
        }
        #endregion
    }
}
