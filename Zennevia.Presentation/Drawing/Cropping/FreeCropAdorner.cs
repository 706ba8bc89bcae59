namespace Zennevia.Wpf.Drawing.Cropping
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// FreeCropAdorner
    /// </summary>
    /// <seealso cref="Zennevia.Wpf.Drawing.Cropping.CropAdorner" />
    public class FreeCropAdorner : CropAdorner
    {
        /// <summary>
        /// The _parent
        /// </summary>
        private FrameworkElement _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeCropAdorner" /> class.
        /// </summary>
        /// <param name="adornerElement">The adorner element.</param>
        /// <param name="parent">The parent.</param>
        public FreeCropAdorner(UIElement adornerElement, FrameworkElement parent)
            : base(adornerElement)
        {
            _parent = parent;
            // Handlers are removed before they are added, so building a second adorner on the same
            // parent does not fire each handler twice.
            _parent.PreviewMouseDown -= OnCropMouseDown;
            _parent.PreviewMouseMove -= OnCropMouseMove;
            _parent.PreviewMouseDown += OnCropMouseDown;
            _parent.PreviewMouseMove += OnCropMouseMove;
            _parent.PreviewMouseUp -= OnCropMouseUp;
            _parent.PreviewMouseUp += OnCropMouseUp;

            renderBrush = new SolidColorBrush(Colors.Black);
            renderBrush.Opacity = 0.6;
        }

        /// <summary>
        /// The render pen
        /// </summary>
        private Pen renderPen = new Pen(new SolidColorBrush(Colors.LightGray), 1.5);
        /// <summary>
        /// The render brush
        /// </summary>
        private SolidColorBrush renderBrush;

        #region Override

        /// <summary>
        /// Adjusts the bounds.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        /// <param name="parentSize">Size of the parent.</param>
        public override void AdjustBounds(double? left, double? top, double? right, double? bottom, Size parentSize)
        {
            // The offsets are in the parent's pixels and are converted to fractions of the
            // parent's size before they are added to each side. For example, moving the left edge
            // by 50 on a 500-wide parent adds 0.1.
            ClipRectangle = new Rect(
                                                new Point(_clipRect.Left + left.GetValueOrDefault(0) / parentSize.Width,
                                                    _clipRect.Top + top.GetValueOrDefault(0) / parentSize.Height),
                                                new Point(_clipRect.Right + right.GetValueOrDefault(0) / parentSize.Width,
                                                    _clipRect.Bottom + bottom.GetValueOrDefault(0) / parentSize.Height));

            this.InvalidateVisual();
        }

        /// <summary>
        /// Render crop image
        /// </summary>
        public override BitmapSource BpsCrop()
        {
            // The adorned element is arranged at the origin at its own size before rendering, so
            // the crop coordinates are read against its own layout.
            AdornedElement.Arrange(new Rect(AdornedElement.RenderSize));
            RenderTargetBitmap rtb;

            Rect cropRect = ActualClipRectangle;
            // The crop is clipped to the element's bounds, since a CroppedBitmap cannot read
            // outside its source bitmap.
            cropRect.Intersect(new Rect(0, 0, AdornedElement.RenderSize.Width, AdornedElement.RenderSize.Height));
            DrawingVisual dw = new DrawingVisual();
            if (cropRect != Rect.Empty && cropRect.Width >= 2 && cropRect.Height >= 2)
            {
                cropRect = new Rect(
                    Math.Floor(cropRect.X),
                    Math.Floor(cropRect.Y),
                    Math.Floor(cropRect.Width),
                    Math.Floor(cropRect.Height));

                // The one-pixel inset on each side keeps the frame's edge line out of the cut
                // image.
                Int32Rect rectangle = new Int32Rect(
                    (int)(cropRect.X) + 1,
                    (int)(cropRect.Y) + 1,
                    (int)(cropRect.Width) - 1,
                    (int)(cropRect.Height) - 1);

                rtb = new RenderTargetBitmap((int)(AdornedElement.RenderSize.Width), (int)(AdornedElement.RenderSize.Height), 96, 96, PixelFormats.Default);
                rtb.Render(AdornedElement);

                var image = new CroppedBitmap(rtb, rectangle);

                DrawingContext dc = dw.RenderOpen();
                double decLeft = 0;
                // When the selection starts left of the element or reaches below it, the cut image
                // is offset inside the output, so the uncovered band stays transparent.
                if (ActualClipRectangle.X < 0)
                {
                    decLeft = -ActualClipRectangle.X;
                }
                double decBottom = 0;
                if (ActualClipRectangle.Y + ActualClipRectangle.Height > AdornedElement.RenderSize.Height)
                {
                    decBottom = ActualClipRectangle.Y + ActualClipRectangle.Height - AdornedElement.RenderSize.Height;
                }
                dc.DrawImage(image, new Rect(decLeft,
                    ActualClipRectangle.Height - image.Height - decBottom, image.Width, image.Height));
                dc.Close();
            }

            // The output always has the full selection size. If the selection misses the element,
            // or overlaps it by less than the two pixels the inset needs, an empty transparent
            // bitmap is returned.
            rtb = new RenderTargetBitmap((int)ActualClipRectangle.Width,
                (int)(ActualClipRectangle.Height),
                96,
                96,
                PixelFormats.Pbgra32);
            rtb.Render(dw);
            return rtb;
        }

        /// <summary>
        /// Called to render custom effects.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (AdornedElement.IsVisible)
            {
                Point parentTopLeft = _parent.TranslatePoint(new Point(0, 0), AdornedElement);
                Point parentBottomRight = _parent.TranslatePoint(new Point(_parent.ActualWidth, _parent.ActualHeight), AdornedElement);
                RectangleGeometry bounds = new RectangleGeometry(new Rect(parentTopLeft, parentBottomRight));
                RectangleGeometry clip =new RectangleGeometry(ActualClipRectangle);
                // Everything inside the parent but outside the selection is darkened, at 60%
                // black.
                CombinedGeometry combine = new CombinedGeometry(GeometryCombineMode.Exclude, bounds, clip);                
                drawingContext.DrawGeometry(renderBrush, renderPen, combine);
            }
            else
            {
                base.OnRender(drawingContext);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _parent.PreviewMouseDown -= OnCropMouseDown;
            _parent.PreviewMouseMove -= OnCropMouseMove;
            _parent.PreviewMouseUp -= OnCropMouseUp;
        }
        #endregion
    }
}
