/*
 * A free-form crop control that shows a preview image inside a scroll viewer and lays an adorner
 * over it as the crop frame. The frame's X, Y, CropWidth and CropHeight are fractions of the
 * preview's size, as Crop multiplies them by its actual size, and they are kept in step through
 * two-way bindings. The constructor forces a layout pass and tries to attach the adorner, and
 * Loaded tries again. The zoom modes set CropControlScale and the scrollbars, and size changes
 * refit the view and recentre it. Crop renders the frame, pads any part outside the picture with
 * BackgroundColor, and outputs it at source resolution or capped to a requested size.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// Interaction logic for FreeCrop.xaml
    /// </summary>
    public partial class FreeCrop : CropBase
    {
        /// <summary>
        /// Null until an adorner layer is found, and again after Dispose; Fit, Center, Reset and
        /// ScaleThumb do nothing while it is null.
        /// </summary>
        private FreeCropAdorner _crop;

        protected override void OnScaleChanged(double scale)
        {
            // Thumbs are scaled inversely to the zoom so they keep their on-screen size; at scale
            // 2 the adorner gets 0.5.
            ScaleThumb(scale);
            base.OnScaleChanged(scale);
        }

        protected double thumbScale = 1;
        public FreeCrop()
            : base()
        {
            InitializeComponent();

            SizeChanged += new SizeChangedEventHandler(FreeCrop_SizeChanged);

            Loaded += new RoutedEventHandler(FreeCrop_Loaded);
            // Forces a layout pass before Initialize looks up the adorner layer; if no layer is
            // found yet, FreeCrop_Loaded repeats the attempt.
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Arrange(new Rect(new Point(0, 0), new Size(1, 1)));
            Initialize();
            UpdateLayout();
        }

        private void FreeCrop_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_crop != null)
            {
                FrameworkElement adorned = (FrameworkElement)_crop.AdornedElement;
                // Ratio of the adorned element's width to its parent's width, e.g. 400 inside 800
                // gives 0.5; the parent must be a FrameworkElement or the cast throws.
                thumbScale = adorned.ActualWidth / ((FrameworkElement)adorned.Parent).ActualWidth;
            }

            if (ScaleMode == ScaleMode.ViewBox && Source != null)
            {
                // Fits the whole image into 90% of the control, and the tighter axis wins: a
                // 1000x600 control and a 2000x1000 image give min(900/2000, 540/1000) = 0.45.
                CropControlScale = Math.Min(
                    (ActualWidth - ActualWidth * 10 / 100) / ((BitmapSource)Source).PixelWidth,
                    (ActualHeight - ActualHeight * 10 / 100) / ((BitmapSource)Source).PixelHeight);

                scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

                ScaleThumb(Scale);
                ScrollToCenter();
            }
        }

        protected override void OnCropHeightChanged(double h)
        {
            base.OnCropHeightChanged(h);
        }

        protected override void OnCropWidthChanged(double w)
        {
            base.OnCropWidthChanged(w);
        }

        private void ScrollToCenter()
        {
            // Half the scrollable range centres the content; when the content fits, the range is 0
            // and the offset stays 0.
            scroller.ScrollToHorizontalOffset(scroller.ScrollableWidth / 2);
            scroller.ScrollToVerticalOffset(scroller.ScrollableHeight / 2);
        }

        protected override void OnSourceChanged(ImageSource source)
        {
            base.OnSourceChanged(source);
            // A new source changes the pixel size that the fit scale depends on, so the current
            // zoom mode is applied again.
            ZoomTo(ScaleMode);

            UpdateLayout();
        }

        /// <summary>
        /// Runs from both the constructor and Loaded. It creates and binds the adorner only once,
        /// and later calls remove it from the layer before adding it back, so it is never added
        /// twice. Every call ends with ZoomTo, even when no layer exists.
        /// </summary>
        private void Initialize()
        {
            AdornerLayer adornerLayer =
                AdornerLayer.GetAdornerLayer(preview);

            if (adornerLayer != null)
            {
                if (_crop == null)
                {
                    _crop = new FreeCropAdorner(preview, parent);
                    // The bindings are two-way, so dragging the frame updates this control's
                    // properties, and setting those properties moves the frame.
                    Binding xBinding = new Binding("X");
                    xBinding.Source = this;
                    xBinding.Mode = BindingMode.TwoWay;
                    _crop.SetBinding(FreeCropAdorner.XProperty, xBinding);
                    Binding yBinding = new Binding("Y");
                    yBinding.Source = this;
                    yBinding.Mode = BindingMode.TwoWay;
                    _crop.SetBinding(FreeCropAdorner.YProperty, yBinding);
                    Binding cropWidthBinding = new Binding("CropWidth");
                    cropWidthBinding.Source = this;
                    cropWidthBinding.Mode = BindingMode.TwoWay;
                    _crop.SetBinding(FreeCropAdorner.CropWidthProperty, cropWidthBinding);
                    Binding cropHeightBinding = new Binding("CropHeight");
                    cropHeightBinding.Source = this;
                    cropHeightBinding.Mode = BindingMode.TwoWay;
                    _crop.SetBinding(FreeCropAdorner.CropHeightProperty, cropHeightBinding);
                    Binding cropPixelWidthBinding = new Binding("CropPixelWidth");
                    cropPixelWidthBinding.Source = this;
                    cropPixelWidthBinding.Mode = BindingMode.TwoWay;
                    _crop.SetBinding(FreeCropAdorner.CropPixelWidthProperty, cropPixelWidthBinding);
                    Binding cropPixelHeightBinding = new Binding("CropPixelHeight");
                    cropPixelHeightBinding.Source = this;
                    cropPixelHeightBinding.Mode = BindingMode.TwoWay;
                    _crop.SetBinding(FreeCropAdorner.CropPixelHeightProperty, cropPixelHeightBinding);
                }
                else
                    adornerLayer.Remove(_crop);

                if (_crop != null && adornerLayer != null)
                {
                    adornerLayer.Add(_crop);
                    _crop.IsClipEnabled = true;
                }
            }

            ZoomTo(ScaleMode);
        }

        private void FreeCrop_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
        }

        private void ScaleThumb(double scale)
        {
            // The guard prevents division by zero and leaves the thumbs alone until a positive
            // control scale is set.
            if (_crop != null && CropControlScale > 0 && scale > 0)
                _crop.ScaleThumb(1 / scale);
        }

        public override void Fit()
        {
            if (_crop != null)
                _crop.Fit();
        }

        public override void Center()
        {
            if (_crop != null)
                _crop.CenterClipRectangle();
        }

        public override void Reset()
        {
            if (_crop != null)
            {
                // Reset fits the frame and returns Scale to 1; without an adorner it does nothing,
                // including leaving Scale unchanged.
                _crop.Fit();
                Scale = 1;
            }
        }

        public override void ZoomTo(ScaleMode mode)
        {
            // With no source, only the layout is refreshed.
            if (Source != null)
            {
                switch (mode)
                {
                    case ScaleMode.ViewBox:
                        CropControlScale = Math.Min(
                            (ActualWidth - 0.1 * ActualWidth) / ((BitmapSource)Source).PixelWidth,
                            (ActualHeight - 0.1 * ActualHeight) / ((BitmapSource)Source).PixelHeight);

                        scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                        scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

                        scroller.CanContentScroll = false;
                        break;
                    case ScaleMode.CropSize:
                        // Scales the image so its width equals ZoomSize.Width, e.g. 500 / 2000 px
                        // = 0.25. With an empty ZoomSize the mode falls back to None, and
                        // CropControlScale is left as it was here.
                        if (ZoomSize != Size.Empty)
                        {
                            CropControlScale = ZoomSize.Width / ((BitmapSource)Source).PixelWidth;

                            scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                            scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        }
                        else
                            ScaleMode = ScaleMode.None;
                        break;
                    case ScaleMode.None:
                        // None shows the image at its natural size, with scrollbars as needed.
                        CropControlScale = 1;
                        scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        break;
                    default:
                        break;
                }
            }
            UpdateLayout();
        }

        protected override void OnCropControlScaleChanged(double scale)
        {
            base.OnCropControlScaleChanged(scale);
        }

        public override ImageSource Crop(int? size)
        {

            // The source's pixel width is later divided by the preview width to turn preview units
            // into source pixels.
            double width = ((BitmapSource)image.Source).PixelWidth;

            // Brings ActualWidth and ActualHeight up to date before they are used for the frame.
            UpdateLayout();

            RenderTargetBitmap rt;
            // The frame in preview units may reach outside the preview, with a negative X or Y or
            // past the right or bottom edge.
            Rect rect =
               new Rect(
                   X * preview.ActualWidth,
                   Y * preview.ActualHeight,
                   CropWidth * preview.ActualWidth,
                   CropHeight * preview.ActualHeight);

            double w = rect.Width;
            double h = rect.Height;

            Rect intersect = rect;

            Rect canevasRect = new Rect(0, 0, preview.ActualWidth, preview.ActualHeight);
            // Clips the frame to the picture. If they do not overlap, the result is Rect.Empty, dv
            // stays empty and the output is a blank bitmap of the frame's size.
            intersect.Intersect(canevasRect);

            DrawingVisual dv = new DrawingVisual();
            if (intersect != Rect.Empty)
            {
                intersect = new Rect(intersect.X, intersect.Y, intersect.Width, intersect.Height);

                Int32Rect intersectInt32 =
                    new Int32Rect((int)intersect.X,
                        (int)intersect.Y,
                        (int)intersect.Width,
                        (int)intersect.Height);

                // Renders the whole preview at 96 dpi and cuts out the overlap; the int casts
                // truncate fractional positions and sizes.
                rt = new RenderTargetBitmap((int)preview.ActualWidth, (int)preview.ActualHeight, 96, 96, PixelFormats.Default);
                rt.Render(preview);
                BitmapSource source = new CroppedBitmap(rt, intersectInt32);

                DrawingContext context = dv.RenderOpen();

                double leftMargin = 0;
                double bottomMargin = 0;

                // When the frame starts left of the picture, the picture part is shifted right by
                // that amount, e.g. X = -20 draws it at 20.
                if (rect.X < 0)
                {
                    leftMargin = -rect.X;
                }

                if (rect.Y + h > canevasRect.Height)
                {
                    // The vertical position is measured from the bottom. If the frame's top lies
                    // above the picture, h - source.Height already leaves the gap at the top. For
                    // example, h = 300 and an overlap of 250 put the image at y = 50.
                    bottomMargin = rect.Y + h - canevasRect.Height;
                }

                // The background fills the whole frame first, so any uncovered part shows
                // BackgroundColor.
                context.DrawRectangle(BackgroundColor, null, new Rect(0, 0, w, h));
                context.DrawImage(source, new Rect(leftMargin, h - source.Height - bottomMargin, source.Width, source.Height));
                context.Close();
            }

            // Preview units to source pixels, e.g. a 2000 px image shown 500 wide gives 4.
            double scale = width / preview.ActualWidth;

            if (size != null)
            {
                // The cap applies only when the longer side at source resolution exceeds size.
                // Size 0 leaves source resolution. The new scale divides size by the frame's
                // longer side, so that side comes out at size pixels.
                double dimension = Math.Max(w * scale, h * scale);
                // Example: w = 300 and h = 200 at scale 4 give 1200. With size 600 the scale
                // becomes 600 / 300 = 2, and the output is 600x400.
                if (dimension > (int)size && size != null)
                {
                    if (size != 0)
                    {
                        scale = (int)size / Math.Max(w, h);
                    }
                }
            }

            // A dpi of 96*scale keeps the bitmap's size in device-independent units equal to w by
            // h, so dv, drawn in preview units, fills it exactly; 1200 px at 384 dpi is 300 units.
            rt = new RenderTargetBitmap((int)Math.Round(w * scale), (int)Math.Round(h * scale), 96 * scale, 96 * scale, System.Windows.Media.PixelFormats.Pbgra32);
            rt.Render(dv);

            return rt;
        }

        public override bool ContainsAlpha()
        {
            // Uses the same frame rectangle in preview units as Crop.
            Rect cropRect =
            new Rect(
                X * preview.ActualWidth,
                Y * preview.ActualHeight,
                CropWidth * preview.ActualWidth,
                CropHeight * preview.ActualHeight);

            Rect previewRect = new Rect(0, 0, preview.ActualWidth, preview.ActualHeight);

            // Alpha is only possible when the frame reaches outside the picture and the uncovered
            // part shows a background colour that is absent or translucent.
            if (!previewRect.Contains(cropRect))
            {
                if (BackgroundColor != null)
                {
                    // Only a fully opaque background, with alpha 255, rules out transparency.
                    return BackgroundColor.Color.A < 255;
                }

                return true;
            }

            return false;
        }

        private void scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Recentres only when both extents change, as on a zoom; ordinary scrolling and
            // changes along one axis leave the offsets alone.
            if (e.ExtentHeightChange != 0 && e.ExtentWidthChange != 0)
                ScrollToCenter();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_crop != null)
                _crop.Dispose();
            // Clearing the reference makes later calls to Fit, Center, Reset and ScaleThumb do
            // nothing.
            _crop = null;
        }
    }
}
