/*
 * Keeps a crop rectangle in unit coordinates, where 0 to 1 spans the adorned element. When a
 * nonzero Ratio is set, the rectangle is reshaped so its on-screen pixel aspect matches that
 * ratio. The constructor hooks preview mouse handlers and starts with the whole element selected.
 * AdjustBounds turns pixel drags into unit offsets and passes them through Constrain and
 * ConstrainSize. BpsCrop renders the element and cuts the selected pixels out, and Dispose unhooks
 * the handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Zennevia.Wpf.Drawing.Cropping
{
    public class ConstrainedCropAdorner : CropAdorner
    {
        
        public ConstrainedCropAdorner(UIElement adornerElement)
            : base(adornerElement)
        {
            // Removing before adding keeps each handler from being attached twice to the same
            // element.
            adornerElement.PreviewMouseDown -= OnCropMouseDown;
            adornerElement.PreviewMouseMove -= OnCropMouseMove;
            adornerElement.PreviewMouseDown += OnCropMouseDown;
            adornerElement.PreviewMouseMove += OnCropMouseMove;

            ClipRectangle = Constrain(new Rect(0, 0, 1, 1));
        }

        protected override void OnRatioChanged()
        {
            base.OnRatioChanged();

            // A null or zero ratio means free cropping, so the rectangle resets to the whole
            // element and the middle resizers return.
            if (Ratio.HasValue && Ratio.Value != 0)
            {
                HiddeMiddleResizer();
               
                Fit();
              
            }
            else
            {
                ClipRectangle = Constrain(new Rect(0, 0, 1, 1));
                ShowMiddleResizer();
            }
            
        }

        private void CropAdorner_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Adjust the clip rectangle value to apply rotation
        /// </summary>
        /// <param name="angle">Angle value to apply rotation</param>
        public void RotateClipRectangle(double angle)
        {
          FrameworkElement adornedElt = this.AdornedElement as FrameworkElement;
          // The size handler runs once, because it unsubscribes itself and only then pushes the
          // rotated rectangle into ClipRectangle.
          adornedElt.SizeChanged += elt_SizeChanged;

          Matrix myMatrix = new Matrix();
          // The rotation pivots on the unit-space centre. For example, a 90-degree turn maps
          // (0,0.25)-(1,0.75) to the bounds (0.25,0)-(0.75,1).
          myMatrix.RotateAt(angle, 0.5, 0.5);
          _clipRect.Transform(myMatrix);
        }

        private void elt_SizeChanged(object sender, SizeChangedEventArgs e)
        {
              FrameworkElement element = sender as FrameworkElement;
              element.SizeChanged -= elt_SizeChanged;
              this.ClipRectangle = _clipRect;

              if (this.Ratio.HasValue && this.Ratio != 1 && this.Ratio != 0)
                  this.Fit();

        }

        public override void AdjustBounds(double? left, double? top, double? right, double? bottom, Size parentSize)
        {
            // Pixel deltas are divided by the parent size to become unit offsets. Dragging the
            // left edge 50 px on a 500 px parent moves Left by 0.1, and a null edge stays put.
            Rect newClipRect = Constrain(new Rect(
                new Point(_clipRect.Left + (left ?? 0) / parentSize.Width, _clipRect.Top + (top ?? 0) / parentSize.Height),
                new Point(_clipRect.Right + (right ?? 0) / parentSize.Width, _clipRect.Bottom + (bottom ?? 0) / parentSize.Height)
                ));

            Size newSizeRatio = ConstrainSize(newClipRect.Size, parentSize);

            // If the right or bottom edge is not being dragged, the rectangle is anchored at its
            // current right or bottom. The ratio-shrunk size then grows back from that fixed edge.
            ClipRectangle = new Rect(
                new Point(
                    right == null ? ClipRectangle.Right - newSizeRatio.Width : newClipRect.Left,
                    bottom == null ? ClipRectangle.Bottom - newSizeRatio.Height : newClipRect.Top),
                newSizeRatio);

            InvalidateVisual();
        }

        public Size ConstrainSize(Size size)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            return ConstrainSize(size, new Size(adornedElement.ActualWidth, adornedElement.ActualHeight));
        }
        
        /// <summary>
        /// Compares aspect in pixels, not units, and shrinks whichever side is too long. On an
        /// 800x400 parent, size 0.5x0.5 is 400x200 px, giving a ratio of 2. With Ratio 1, the width
        /// becomes 0.5*(1/2)=0.25, which is 200x200 px.
        /// </summary>
        protected Size ConstrainSize(Size size, Size parentSize)
        {
            if (!Ratio.HasValue || Ratio.Value == 0) return size;

            size = Constrain(size);

            Size inPx = new Size(parentSize.Width * size.Width, parentSize.Height * size.Height);
            double currentRatio = inPx.Width / inPx.Height;

            if (currentRatio > Ratio.Value)
                return new Size(size.Width * (Ratio.Value / currentRatio), size.Height);
            else
                return new Size(size.Width, size.Height = size.Height * (currentRatio / Ratio.Value));
        }

        public static double Constrain(double value)
        {
            
            // Clamps any value into the range 0 to 1.
            return Math.Max(0, Math.Min(1, value));
        }

        public static Point Constrain(Point point)
        {
            return new Point(Constrain(point.X), Constrain(point.Y));
        }

        public static Size Constrain(Size size)
        {
            return new Size(Constrain(size.Width), Constrain(size.Height));
        }

        public static Rect Constrain(Rect rect)
        {
            // Each corner is clamped on its own, then the bottom-right is pushed at least min past
            // the top-left, so the rectangle never has zero size. Two corners both at x=1 give a
            // right edge of 1.0001.
            double min = 0.0001;

            Point tl = Constrain(rect.TopLeft);
            Point br = Constrain(rect.BottomRight);

            return new Rect(tl, new Point(
                Math.Max(tl.X + min, br.X),
                Math.Max(tl.Y + min, br.Y)
                ));
        }

        public override BitmapSource BpsCrop()
        {
            Thickness margins = AdornerMargin();

            Rect clipRect = ActualClipRectangle;

            System.Drawing.Point clipSize = UnitsToPx(clipRect.Width, clipRect.Height);
            System.Drawing.Point clipStart = UnitsToPx(clipRect.Left + margins.Left, clipRect.Top + margins.Top);
            System.Drawing.Point renderSize = UnitsToPx(AdornedElement.RenderSize.Width + margins.Left, AdornedElement.RenderSize.Height + margins.Top);

            // The crop is limited to what lies between its start and the rendered edge, and never
            // goes below zero.
            clipSize.X = Math.Max(Math.Min(renderSize.X - clipStart.X, clipSize.X), 0);
            clipSize.Y = Math.Max(Math.Min(renderSize.Y - clipStart.Y, clipSize.Y), 0);

            // A crop with no width or height returns null rather than an empty bitmap.
            if (clipSize.X == 0 || clipSize.Y == 0)
                return null;

            Int32Rect cropSize = new Int32Rect(clipStart.X, clipStart.Y, clipSize.X, clipSize.Y);
            // The whole element is rendered at its full size, and CroppedBitmap then takes just
            // the clip region from it.
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(renderSize.X, renderSize.Y, s_dpiX, s_dpiY, PixelFormats.Default);
            renderTargetBitmap.Render(AdornedElement);

            return new CroppedBitmap(renderTargetBitmap, cropSize);
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches the same two handlers that the constructor attached.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            AdornedElement.PreviewMouseDown -= OnCropMouseDown;
            AdornedElement.PreviewMouseMove -= OnCropMouseMove;
        }

        #endregion
    }
}
