/*
 * A crop control in which the image is dragged inside dragParent beneath a fixed clip rectangle,
 * with a nested adorner shading everything outside the clip. When a source is set, or when Ratio
 * changes, MeasureClip sizes the clip in source pixels from the image's aspect and Ratio, then
 * calls ZoomTo. ZoomTo applies the current ScaleMode to CropControlScale, lays the control out
 * again, and recenters the scroller. Crop renders dragParent over the background color at a scale
 * that maps the clip back to source pixels, then cuts the clip out of that bitmap. ContainsAlpha
 * uses the same clip and image geometry to predict whether that result would have transparent
 * areas.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Zennevia.Wpf.Controls;

namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// Interaction logic for ScrollFixedCrop.xaml
    /// </summary>
    public partial class ScrollFixedCrop : CropBase
    {
        /// <summary>
        /// Paints a translucent black overlay with a light-gray outline over the adorned element,
        /// leaving a hole where the clip rectangle sits. It redraws whenever the clip's size or
        /// visibility changes.
        /// </summary>
        public class Adorner : System.Windows.Documents.Adorner
        {
            System.Windows.Shapes.Rectangle _clipRectangle;

            public Adorner(UIElement adornerElement, Rectangle clipRectangle) : base(adornerElement)
            {
                _clipRectangle = clipRectangle;
                clipRectangle.SizeChanged += clipRectangle_SizeChanged;
                clipRectangle.IsVisibleChanged += clipRectangle_IsVisibleChanged;
            }

            void clipRectangle_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                InvalidateVisual();
            }

            void clipRectangle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                InvalidateVisual();
            }

            protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
            {
                if (AdornedElement.IsVisible)
                {
                    FrameworkElement adornedElement = AdornedElement as FrameworkElement;
                    Rect renderRect = new Rect(new Size(adornedElement.ActualWidth, adornedElement.ActualHeight));
                    SolidColorBrush renderBrush = new SolidColorBrush(Colors.Black);
                    renderBrush.Opacity = 0.6;
                    Pen renderPen = new Pen(new SolidColorBrush(Colors.LightGray), 1.0);

                    RectangleGeometry parentGeo = new RectangleGeometry(renderRect);
                    // The clip's origin is translated into the adorned element's coordinates, so
                    // the hole follows the clip wherever layout or scrolling places it.
                    RectangleGeometry clipGeo =
                        new RectangleGeometry(new Rect(
                        _clipRectangle.TranslatePoint(new Point(0,0), adornedElement),
                        new Size(_clipRectangle.ActualWidth, _clipRectangle.ActualHeight)));

                    // Exclude subtracts the clip from the full rectangle and leaves a frame around
                    // it. The 0.6-opacity black then dims only the area that will be cropped away.
                    CombinedGeometry combinedGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, parentGeo, clipGeo);
                    drawingContext.DrawGeometry(renderBrush, renderPen, combinedGeometry);
                }
                else
                {
                    // When the adorned element is hidden, no overlay is drawn.
                    base.OnRender(drawingContext);
                }
            }
        }


        /// <summary>
        /// Clip height in source pixels, set by MeasureClip. ViewBox and CropSize zooming divide by
        /// it.
        /// </summary>
        private double _clipHeight;
        /// <summary>
        /// Gets or sets the height of the clip.
        /// </summary>
        /// <value>The height of the clip.</value>
        public double ClipHeight
        {
            get { return _clipHeight; }
            set
            {
                _clipHeight = value;

                OnNotifyPropertyChanged(() => ClipHeight);
            }
        }

        /// <summary>
        /// Clip width in source pixels, set by MeasureClip.
        /// </summary>
        private double _clipWidth;
        /// <summary>
        /// Gets or sets the width of the clip.
        /// </summary>
        /// <value>The width of the clip.</value>
        public double ClipWidth
        {
            get { return _clipWidth; }
            set
            {
                _clipWidth = value;

                OnNotifyPropertyChanged(() => ClipWidth);
            }
        }


        private Adorner _adorner;
        private double _imageRatio;
        
       
        public ScrollFixedCrop()
        {
            InitializeComponent();

            // The image is dragged inside the scaled grid and snaps to the clip.
            dragBehavior.DragParent = dragParent;
            dragBehavior.SnapElement = clipRect;
            dragBehavior.ClippingRectangle = clipRect;

            // The grid has no adorner layer until the control is in a window, so the overlay is
            // added to it on load.
            _adorner = new Adorner(grid, clipRect);

            // The control starts unscaled, and the mode is first applied on Loaded.
            ScaleMode = Cropping.ScaleMode.None;
            this.SizeChanged += ScrollFixedCrop_SizeChanged;
            this.Loaded += new RoutedEventHandler(ScrollFixedCrop_Loaded);
        }

        void ScrollFixedCrop_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(grid);
            // The parent check keeps the same adorner from being added twice when Loaded fires
            // again.
            if (adornerLayer != null && VisualTreeHelper.GetParent(_adorner) == null)
                adornerLayer.Add(_adorner);

            ZoomTo(ScaleMode);
        }

        void ScrollFixedCrop_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only ViewBox depends on the control's own size, so other modes are left alone on
            // resize.
            if(ScaleMode == Cropping.ScaleMode.ViewBox)
                ZoomTo(ScaleMode);
        }
       
        #region Behaviors

        private double ImageRatio
        {
            get { return _imageRatio; }
            set
            {
                _imageRatio = value;
                OnNotifyPropertyChanged(() => ImageRatio);
            }
        }


        private void ScrollToCenter()
        {
            // Half of the scrollable range centers the content, and the offset is 0 when the
            // content fits.
            scroller.ScrollToHorizontalOffset(scroller.ScrollableWidth / 2);
            scroller.ScrollToVerticalOffset(scroller.ScrollableHeight / 2);
        }

        public override void ZoomTo(ScaleMode mode)
        {
            if (Source != null)
            {
                switch (mode)
                {
                    case ScaleMode.ViewBox:
                        if (ClipWidth > 0 && ClipHeight > 0)
                            CropControlScale = Math.Min((ActualWidth - 0.1 * ActualWidth)/ClipWidth, (ActualHeight - 0.1 * ActualHeight)/ClipHeight);
                        else
                        {
                            CropControlScale = 1;
                        }

                        // Layout is forced so that the scroller's ScrollableWidth and
                        // ScrollableHeight reflect the new scale before ScrollToCenter reads them.
                        this.UpdateLayout();
                        scroller.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                        scroller.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                        break;
                    case ScaleMode.CropSize:
                        if (ZoomSize != Size.Empty)
                        {

                            if (ClipWidth > 0)
                                CropControlScale = (ZoomSize.Width /ClipWidth);
                            else
                                CropControlScale = 1;

                            this.UpdateLayout();
                            scroller.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                            scroller.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                        }
                        else
                            ScaleMode = Wpf.Drawing.Cropping.ScaleMode.None;
                        break;
                    case ScaleMode.None:
                        CropControlScale = 1;

                        this.UpdateLayout();
                        scroller.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                        scroller.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                        break;
                }

                // The scroller is recentered after every mode, including the fallback branch.
                ScrollToCenter();
            }
        }

        public void Zoom()
        {
            // Resets the scale to 1 without changing ScaleMode or the scroll bars.
            CropControlScale = 1;
        }

        #endregion
        #region Manipulation

        public override void Fit()
        {
            dragBehavior.Fit();
        }

        public override void Center()
        {
            dragBehavior.Center();
        }

        public override void Reset()
        {
            dragBehavior.ResetTransform();
        }

        #endregion

        #region Crop

        /// <summary>
        /// Reports transparency when the clip is not fully covered by the image and the background
        /// is either missing or not fully opaque. It returns false when the image or the clip has
        /// no size.
        /// </summary>
        public override bool ContainsAlpha()
        {
            if (img.ActualWidth == 0 && img.ActualHeight == 0) // control is collapsed
                return false;

            // Both rectangles are measured in dragParent coordinates so that they compare
            // directly, whatever transform the drag applies to the image.
            Rect clipedRect = new Rect(clipRect.TranslatePoint(new Point(0,0), dragParent), clipRect.TranslatePoint(new Point(clipRect.ActualWidth, clipRect.ActualHeight), dragParent));

            Rect imgRect = new Rect(img.TranslatePoint(new Point(0, 0), dragParent), img.TranslatePoint(new Point(img.RenderSize.Width, img.RenderSize.Height), dragParent));

            if (clipedRect.Width > 0 && clipedRect.Height > 0)
            {
                // The clip is shrunk by one unit on each side so that edge rounding does not count
                // as uncovered. For example, (10,10) 100x100 becomes (11,11) 98x98.
                clipedRect.X += 1;
                clipedRect.Y += 1;
                clipedRect.Width -= 2;
                clipedRect.Height -= 2;
                if (!imgRect.Contains(clipedRect))
                    if (BackgroundColor != null)
                        return BackgroundColor.Color.A < 255;
                    else
                        return true;
                else
                    return false;
            }
            else
                return false;

        }

        public override ImageSource Crop(int? size)
        {
            UpdateLayout();

            double height = ((BitmapSource)img.Source).PixelHeight;
            double width = ((BitmapSource)img.Source).PixelWidth;


            // Layout is forced first so that the translations and sizes used here are current.
            Rect clipedRect = new Rect(clipRect.TranslatePoint(new Point(0, 0), dragParent), clipRect.TranslatePoint(new Point(clipRect.Width, clipRect.Height), dragParent));
            double scale = 1;
            //Determine resolution scale
            if ((Ratio ?? 1) < 1 * (width / height))
            {
                scale = height / clipedRect.Height;
            }
            else
            {
                scale = width / clipedRect.Width;
            }
            //Resize the image with scale
            if (size.HasValue)
            {
                // If the larger output side would exceed size, the scale is recomputed so that
                // side equals size. For example, a 500x500 clip at scale 2 gives 1000, and a size
                // of 400 gives a scale of 0.8. A size of 0 leaves the scale unchanged.
                double max = Math.Max(clipedRect.Width * scale, clipedRect.Height * scale);

                if (max > size && size.HasValue)
                    if (size != 0 || size == null)
                        scale = size.Value / Math.Max(clipedRect.Width, clipedRect.Height);
            }
            
            // The clip is carried into the bitmap's pixel space and rounded to whole pixels, as
            // CroppedBitmap requires.
            clipedRect = new Rect(clipedRect.X * scale, clipedRect.Y * scale, clipedRect.Width * scale, clipedRect.Height * scale);

            Int32Rect imgRect = new Int32Rect(
                                                (int)Math.Round(clipedRect.X),
                                                (int)Math.Round(clipedRect.Y),
                                                (int)Math.Round(clipedRect.Width),
                                                (int)Math.Round(clipedRect.Height));

            DrawingVisual visual = new DrawingVisual();
            DrawingContext dc = visual.RenderOpen();
            // The background is painted over all of dragParent and rendered first. Areas the image
            // does not cover then take BackgroundColor in the result.
            dc.DrawRectangle(BackgroundColor, null, new Rect(0, 0, dragParent.RenderSize.Width, dragParent.RenderSize.Height));
            dc.Close();


            int renderWidth = (int)Math.Round(dragParent.RenderSize.Width * scale);
            int renderHeight = (int)Math.Round(dragParent.RenderSize.Height * scale);

            // A DPI of 96 times scale makes the bitmap draw each layout unit as scale pixels. For
            // example, a scale of 2 gives 192 DPI, so a dragParent 500 units wide renders 1000
            // pixels wide.
            RenderTargetBitmap bmp = new RenderTargetBitmap(renderWidth, renderHeight, (96 * scale), (96 * scale), PixelFormats.Default);
            bmp.Render(visual);
            bmp.Render(dragParent);

            // Cutting out the scaled clip leaves only the framed region at output resolution.
            return new CroppedBitmap(bmp, imgRect);
        }

        #endregion

        #region Notification properties

        protected override void OnSourceChanged(ImageSource source)
        {
            base.OnSourceChanged(source);

            if (source != null)
            {
                // Width over height in pixels; MeasureClip compares it against Ratio to choose
                // which side of the image the clip fills, and without a ratio the clip is the
                // whole image.
                ImageRatio = (double)((BitmapSource)source).PixelWidth / (double)((BitmapSource)source).PixelHeight;

                // Measuring the clip also rezooms, so a new image is fitted to the current mode.
                MeasureClip();
            }
        }
      

        protected override void OnScaleChanged(double scale)
        {
             base.OnScaleChanged(scale);
        }

        protected override void OnXChanged(double x)
        {
            base.OnXChanged(x);
        }

        protected override void OnYChanged(double y)
        {
            base.OnYChanged(y);
        }

        /// <summary>
        /// Sizes the clip to the largest region of the image with the requested Ratio. For a
        /// 2000x1000 image (ImageRatio 2), Ratio 1 gives a 1000x1000 clip and Ratio 4 gives
        /// 2000x500. A null Ratio, or one equal to the image's, gives the whole image.
        /// </summary>
        protected void MeasureClip()
        {
            if (Source != null && Source is BitmapSource)
            {
                var bitmapSource = Source as BitmapSource;

                if (Ratio != null && Ratio < ImageRatio)
                {
                    ClipHeight = bitmapSource.PixelHeight;
                    ClipWidth = ClipHeight * Ratio.Value;
                }
                else if (Ratio != null && Ratio > ImageRatio)
                {
                    ClipWidth = bitmapSource.PixelWidth;
                    ClipHeight = ClipWidth / Ratio.Value;
                }
                else
                {
                    ClipHeight = bitmapSource.PixelHeight;
                    ClipWidth = bitmapSource.PixelWidth;
                }

                // ViewBox and CropSize scales depend on the clip size, so the zoom is reapplied
                // after every remeasure.
                ZoomTo(ScaleMode);
             
            }
        }

        protected override void OnRatioChanged(double? ratio)
        {
            base.OnRatioChanged(ratio);

            // Without a source there is no pixel size to measure against.
            if (Source != null)
            {
                MeasureClip();
            }
        }



        #endregion

        private void scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The scroller recenters only when the extent changes in both directions, as after a
            // rescale. A plain scroll, or a change in one dimension only, keeps the current
            // offset.
            if (e.ExtentHeightChange != 0 && e.ExtentWidthChange != 0)
            {
                ScrollToCenter();
            }
        }

       
    }
}
