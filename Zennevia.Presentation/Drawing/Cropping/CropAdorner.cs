/*
 * An abstract WPF adorner that lays a movable, resizable crop rectangle over an element, with
 * eight thumbs and a shaded mask over the area outside the rectangle. The rectangle is kept in
 * _clipRect as fractions of the adorned element's size. The ClipRectangle setter derives the pixel
 * rectangle and pushes the X, Y, CropWidth, CropHeight and pixel-size dependency properties, then
 * raises PropertyChanged, which triggers a redraw. Thumb drags, mouse moves and outside writes to
 * those properties all become pixel deltas passed to the abstract five-argument AdjustBounds,
 * which subclasses implement. A static constructor reads the screen DPI and loads the grab cursors
 * before any instance exists.
 */
using Zennevia.Wpf.Drawing;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zennevia.Wpf.Drawing.Cropping
{
    public abstract class CropAdorner : Adorner, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Reciprocal of the factor last passed to ScaleThumb. Drag deltas are divided by it: after
        /// ScaleThumb(2) it holds 0.5, so a HorizontalChange of 3 becomes Math.Round(3 / 0.5) = 6.
        /// </summary>
        private double _scaleFactor = 1;

        /// <summary>
        /// Last mouse position in adorned-element coordinates. OnCropMouseMove overwrites it on
        /// each move, so every delta it computes is relative to the previous move, not the first
        /// press.
        /// </summary>
        protected System.Windows.Point _startDragging;
        /// <summary>
        /// Crop rectangle as fractions of the adorned element: (0, 0, 1, 1) covers the whole
        /// element. ArrangeOverride and MoveThumb read it directly.
        /// </summary>
        protected System.Windows.Rect _clipRect;
        /// <summary>
        /// The same rectangle in pixels, derived in the ClipRectangle setter; OnRender cuts it out
        /// of the mask.
        /// </summary>
        protected System.Windows.Rect _actualClipRect;

        private VisualCollection visualChildren;

        /// <summary>
        /// Created once each by BuildAdornerCorner and added to visualChildren. They are protected
        /// so subclasses can hide the edge thumbs.
        /// </summary>
        protected System.Windows.Controls.Primitives.Thumb topLeft,
                                topRight,
                                bottomLeft,
                                bottomRight,
                                middleLeft,
                                middleRight,
                                middleTop,
                                middleBottom;

        /// <summary>
        /// Screen DPI, set once in the static constructor and used by UnitsToPx.
        /// </summary>
        protected static double s_dpiX, s_dpiY;
        /// <summary>
        /// Shown over the grab area while idle; grabbingCursor replaces it while a move drag is
        /// active.
        /// </summary>
        protected static System.Windows.Input.Cursor grabCursor;
        protected static System.Windows.Input.Cursor grabbingCursor;

        /// <summary>
        /// Defaults to null. Each change calls the virtual OnRatioChanged, which does nothing in
        /// this class.
        /// </summary>
        public static readonly DependencyProperty RatioProperty = DependencyProperty.Register("Ratio", typeof(double?), typeof(CropAdorner), new UIPropertyMetadata(null, new PropertyChangedCallback(RatioChangedCallback)));
        /// <summary>
        /// X, Y, CropWidth and CropHeight mirror _clipRect as fractions. Their defaults of 0, 0, 1
        /// and 1 match the initial full-element ClipRectangle. Writing one from outside moves or
        /// resizes the rectangle through its change callback.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(CropAdorner), new UIPropertyMetadata((double)0, new PropertyChangedCallback(XChangedCallback)));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(CropAdorner), new UIPropertyMetadata((double)0, new PropertyChangedCallback(YChangedCallback)));
        public static readonly DependencyProperty CropWidthProperty = DependencyProperty.Register("CropWidth", typeof(double), typeof(CropAdorner), new UIPropertyMetadata((double)1, new PropertyChangedCallback(CropWidthChangedCallback)));
        public static readonly DependencyProperty CropHeightProperty = DependencyProperty.Register("CropHeight", typeof(double), typeof(CropAdorner), new UIPropertyMetadata((double)1, new PropertyChangedCallback(CropHeightChangedCallback)));
        /// <summary>
        /// NaN means the pixel size is not known yet. Both pixel callbacks ignore NaN, so the
        /// default never resizes anything.
        /// </summary>
        public static readonly DependencyProperty CropPixelHeightProperty = DependencyProperty.Register("CropPixelHeight", typeof(double), typeof(CropAdorner), new UIPropertyMetadata(double.NaN, new PropertyChangedCallback(CropPixelHeightChangedCallback)));
        public static readonly DependencyProperty CropPixelWidthProperty = DependencyProperty.Register("CropPixelWidth", typeof(double), typeof(CropAdorner), new UIPropertyMetadata(double.NaN, new PropertyChangedCallback(CropPixelWidthChangedCallback)));

        /// <summary>
        /// Set by OnCropMouseDown and cleared by OnCropMouseUp. OnCropMouseMove only translates
        /// while this is true and the left button is down.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// adornerElement must be a FrameworkElement, because the constructor casts it to subscribe
        /// to SizeChanged.
        /// </summary>
        public CropAdorner(UIElement adornerElement)
            : base(adornerElement)
        {
            // Binds the adorner's Visibility to the adorned element's IsVisible, so the crop
            // overlay hides and shows with it.
            Binding binding = new Binding("IsVisible");
            binding.Source = adornerElement;
            binding.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
            this.SetBinding(VisibilityProperty, binding);

            // Must exist before the BuildAdornerCorner calls, which add each thumb to it.
            visualChildren = new VisualCollection(this);

            // Each cursor matches the direction its thumb resizes: diagonal for corners,
            // horizontal or vertical for edge midpoints.
            BuildAdornerCorner(ref topLeft, Cursors.SizeNWSE);
            BuildAdornerCorner(ref topRight, Cursors.SizeNESW);

            BuildAdornerCorner(ref bottomLeft, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomRight, Cursors.SizeNWSE);

            BuildAdornerCorner(ref middleLeft, Cursors.SizeWE);
            BuildAdornerCorner(ref middleRight, Cursors.SizeWE);
            BuildAdornerCorner(ref middleTop, Cursors.SizeNS);
            BuildAdornerCorner(ref middleBottom, Cursors.SizeNS);

            // Each handler turns its thumb's drag into deltas for only the edges that thumb
            // controls.
            bottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            bottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            topLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            topRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);
            middleRight.DragDelta += new DragDeltaEventHandler(HandleMiddleRight);
            middleLeft.DragDelta += new DragDeltaEventHandler(HandleMiddleLeft);
            middleTop.DragDelta += new DragDeltaEventHandler(HandleMiddleTop);
            middleBottom.DragDelta += new DragDeltaEventHandler(HandleMiddleBottom);

            // Any PropertyChanged raised by this adorner, for example from the ClipRectangle
            // setter, schedules a redraw.
            this.PropertyChanged += new PropertyChangedEventHandler(CropAdorner_PropertyChanged);

            this.InvalidateArrange();

            // Starts with the whole element selected, which also fills ActualClipRectangle and the
            // pixel properties.
            ClipRectangle = new Rect(0, 0, 1, 1);

            ((FrameworkElement)AdornedElement).SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                // Re-applies the current fractions after a resize, so ActualClipRectangle and the
                // pixel sizes are recomputed against the new element size.
                ClipRectangle = new Rect(X, Y, CropWidth, CropHeight);
                InvalidateVisual();
            };
        }

        /// <summary>
        /// Collapses the four edge-midpoint thumbs and leaves the corners, so only corner resizing
        /// remains available.
        /// </summary>
        protected void HiddeMiddleResizer()
        {
            middleRight.Visibility = System.Windows.Visibility.Collapsed;
            middleTop.Visibility = System.Windows.Visibility.Collapsed;
            middleBottom.Visibility = System.Windows.Visibility.Collapsed;
            middleLeft.Visibility = System.Windows.Visibility.Collapsed;
        }

        protected void ShowMiddleResizer()
        {
            middleRight.Visibility = System.Windows.Visibility.Visible;
            middleTop.Visibility = System.Windows.Visibility.Visible;
            middleBottom.Visibility = System.Windows.Visibility.Visible;
            middleLeft.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// These three mouse handlers are not attached here; a subclass wires them to the element
        /// it uses as a grab area. The sender must be a FrameworkElement because its Cursor is set.
        /// </summary>
        protected void OnCropMouseUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            ((FrameworkElement)sender).Cursor = grabCursor;
        }

        protected void OnCropMouseDown(object sender, MouseButtonEventArgs e)
        {
            _startDragging = e.GetPosition(AdornedElement);
            isDragging = true;
            ((FrameworkElement)sender).Cursor = grabbingCursor;
        }

        /// <summary>
        /// Checks the global left-button state as well as isDragging, so a release missed by
        /// OnCropMouseUp still stops the move. For example, from (10, 10) to (13, 8) the vector is
        /// (3, -2) in pixels.
        /// </summary>
        protected void OnCropMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed && isDragging)
            {
                System.Windows.Point positionEnd = e.GetPosition(AdornedElement);
                System.Windows.Vector vect = new Vector(positionEnd.X - _startDragging.X, positionEnd.Y - _startDragging.Y);
                TranslateClippingRect(vect);
                _startDragging = positionEnd;
                InvalidateVisual();
            }
            else
                ((FrameworkElement)sender).Cursor = grabCursor;
        }

        /// <summary>
        /// Redraws on every property change, whatever the property name.
        /// </summary>
        private void CropAdorner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }
        /// <summary>
        /// Setting this is the single path that keeps the fractional rectangle, the pixel rectangle
        /// and all the dependency properties in step.
        /// </summary>
        public Rect ClipRectangle
        {
            get
            {
                return _clipRect;
            }
            set
            {
                // _clipRect is stored before X, Y, CropWidth and CropHeight are written. When
                // their callbacks compare the new values with _clipRect, they find them equal and
                // do nothing.
                _clipRect = value;
                FrameworkElement element = AdornedElement as FrameworkElement;
                // Example: fractions (0.25, 0, 0.5, 1) on a 400 by 300 element give the pixel
                // rectangle (100, 0, 200, 300).
                ActualClipRectangle = new Rect(_clipRect.X * element.DesiredSize.Width, _clipRect.Y * element.DesiredSize.Height, _clipRect.Width * element.DesiredSize.Width, _clipRect.Height * element.DesiredSize.Height);
                X = _clipRect.X;
                Y = _clipRect.Y;
                CropWidth = _clipRect.Width;
                CropHeight = _clipRect.Height;
                // The pixel sizes come from RenderSize, and the pixel rectangle comes from
                // DesiredSize. Because they are rounded, the CropPixelWidth callback can write
                // back a CropWidth slightly different from _clipRect.Width, which then goes
                // through ChangeWidth to AdjustBounds.
                CropPixelWidth = Math.Round(CropWidth * AdornedElement.RenderSize.Width);
                CropPixelHeight = Math.Round(CropHeight * AdornedElement.RenderSize.Height);
                OnPropertyChanged("ClipRectangle");
            }
        }

        public Rect ActualClipRectangle
        {
            get
            {
                return _actualClipRect;
            }
            set
            {
                _actualClipRect = value;
                OnPropertyChanged("ActualClipRectangle");
            }
        }

        /// <summary>
        /// Applies the same pixel delta to all four edges.
        /// </summary>
        protected void TranslateClippingRect(System.Windows.Vector vect)
        {
            AdjustBounds(vect.X, vect.Y, vect.X, vect.Y);
        }

        /// <summary>
        /// Supplies the adorned element's current size to the abstract overload. A null argument
        /// leaves that edge alone; the others are pixel deltas.
        /// </summary>
        public void AdjustBounds(double? left, double? top, double? right, double? bottom)
        {
            FrameworkElement element = AdornedElement as FrameworkElement;

            double minWidth = 0.001;
            // The size is never below 0.001, so the subclass does not receive a zero size, for
            // example before the first layout, when ActualWidth is 0.
            double contentwidth = Math.Max(minWidth, element.ActualWidth);
            double contentheight = Math.Max(minWidth, element.ActualHeight);
            AdjustBounds(left, top, right, bottom, new System.Windows.Size(contentwidth, contentheight));
        }

        /// <summary>
        /// Subclasses implement the actual edge movement and any limits here. parentSize is the
        /// element size in pixels.
        /// </summary>
        public abstract void AdjustBounds(double? left, double? top, double? right, double? bottom, System.Windows.Size parentSize);

        /// <summary>
        /// Resets to the full element, then calls AdjustBounds with zero deltas, so the subclass
        /// re-applies its own limits to that rectangle before it is centred.
        /// </summary>
        public void Fit()
        {
            ClipRectangle = new Rect(0, 0, 1, 1);
            this.AdjustBounds(0, 0, 0, 0);
            CenterClipRectangle();
            InvalidateVisual();
        }

        /// <summary>
        /// Keeps the size and centres the rectangle: a width of 0.6 gives X = 0.5 - 0.3 = 0.2.
        /// </summary>
        public void CenterClipRectangle()
        {
            Rect clipRect = ClipRectangle;
            clipRect.X = 0.5 - (clipRect.Width / 2);
            clipRect.Y = 0.5 - (clipRect.Height / 2);
            ClipRectangle = clipRect;
            X = ClipRectangle.X;
            Y = ClipRectangle.Y;
            InvalidateVisual();
        }

        /// <summary>
        /// Each thumb handler gives up unless both the adorned element and the sender are present.
        /// It then rounds its scaled drag change and passes it as the delta for its own edges, with
        /// null for the rest.
        /// </summary>
        private void HandleMiddleRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(null, null, Math.Round(args.HorizontalChange / _scaleFactor), null);
        }

        /// <summary>
        /// The left-edge thumb passes only a left delta.
        /// </summary>
        private void HandleMiddleLeft(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(Math.Round(args.HorizontalChange / _scaleFactor), null, null, null);
        }

        /// <summary>
        /// The top-edge thumb passes only a top delta.
        /// </summary>
        private void HandleMiddleTop(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(null, Math.Round(args.VerticalChange / _scaleFactor), null, null);
        }

        /// <summary>
        /// The bottom-edge thumb passes only a bottom delta.
        /// </summary>
        private void HandleMiddleBottom(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(null, null, null, Math.Round(args.VerticalChange / _scaleFactor));
        }

        /// <summary>
        /// The bottom-right corner moves the right and bottom edges together.
        /// </summary>
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(null, null, Math.Round(args.HorizontalChange / _scaleFactor), Math.Round(args.VerticalChange / _scaleFactor));
        }

        /// <summary>
        /// The bottom-left corner moves the left and bottom edges.
        /// </summary>
        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(Math.Round(args.HorizontalChange / _scaleFactor), null, null, Math.Round(args.VerticalChange / _scaleFactor));
        }

        /// <summary>
        /// The top-right corner moves the top and right edges.
        /// </summary>
        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(null, Math.Round(args.VerticalChange / _scaleFactor), Math.Round(args.HorizontalChange / _scaleFactor), null);
        }

        /// <summary>
        /// The top-left corner moves the left and top edges.
        /// </summary>
        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;

            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            AdjustBounds(Math.Round(args.HorizontalChange / _scaleFactor), Math.Round(args.VerticalChange / _scaleFactor), null, null);
        }

        private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            // A thumb that is already built is left as it is, so it is never added to
            // visualChildren twice.
            if (cornerThumb != null)
                return;

            cornerThumb = new Thumb();
            cornerThumb.Cursor = customizedCursor;
            // Each thumb is a 15 by 15 semi-transparent blue square; its DesiredSize feeds the
            // centring in MoveThumb.
            cornerThumb.Height = cornerThumb.Width = 15;
            cornerThumb.Opacity = 0.4;
            cornerThumb.Background = new SolidColorBrush(Colors.Blue);

            visualChildren.Add(cornerThumb);
        }

        /// <summary>
        /// Places each thumb on a corner or edge midpoint of the fractional rectangle; MoveThumb
        /// converts the point to pixels. Nothing is arranged while the adorned element is hidden.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElement adornedElement = AdornedElement;

            if (!adornedElement.IsVisible) return finalSize;

            MoveThumb(topLeft, _clipRect.TopLeft);
            MoveThumb(topRight, _clipRect.TopRight);
            MoveThumb(bottomLeft, _clipRect.BottomLeft);
            MoveThumb(bottomRight, _clipRect.BottomRight);
            MoveThumb(middleLeft, new System.Windows.Point(_clipRect.X, _clipRect.Y + (_clipRect.Height / 2)));
            MoveThumb(middleRight, new System.Windows.Point(_clipRect.X + _clipRect.Width, _clipRect.Y + (_clipRect.Height / 2)));
            MoveThumb(middleTop, new System.Windows.Point(_clipRect.X + (_clipRect.Width / 2), _clipRect.Top));
            MoveThumb(middleBottom, new System.Windows.Point(_clipRect.X + (_clipRect.Width / 2), _clipRect.Bottom));

            return finalSize;
        }

        /// <summary>
        /// Returns the adorned element's Margin, or a zero thickness when the element is not a
        /// FrameworkElement.
        /// </summary>
        protected System.Windows.Thickness AdornerMargin()
        {
            System.Windows.Thickness thickness = new Thickness(0);

            UIElement adornedElement = AdornedElement;
            if (adornedElement is FrameworkElement)
            {
                thickness = ((FrameworkElement)adornedElement).Margin;
            }
            return thickness;
        }

        /// <summary>
        /// Converts device-independent units (96 per inch) to device pixels and truncates. At 144
        /// DPI, x = 100 gives 150.
        /// </summary>
        protected System.Drawing.Point UnitsToPx(double x, double y)
        {
            return new System.Drawing.Point((int)((x * s_dpiX) / 96), (int)((y * s_dpiY) / 96));
        }

        /// <summary>
        /// Scales every thumb by scaleFactor and stores its reciprocal, so the drag handlers can
        /// convert thumb-space changes back.
        /// </summary>
        public void ScaleThumb(double scaleFactor)
        {
            _scaleFactor = 1 / scaleFactor;

            ScaleThumb(topLeft, scaleFactor);
            ScaleThumb(middleTop, scaleFactor);
            ScaleThumb(topRight, scaleFactor);
            ScaleThumb(middleLeft, scaleFactor);
            ScaleThumb(middleRight, scaleFactor);
            ScaleThumb(bottomLeft, scaleFactor);
            ScaleThumb(middleBottom, scaleFactor);
            ScaleThumb(bottomRight, scaleFactor);
        }

        /// <summary>
        /// Scales about the thumb's centre, so the thumb stays centred on its anchor point.
        /// </summary>
        private void ScaleThumb(Thumb thumb, double scaleFactor)
        {
            thumb.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);

            thumb.RenderTransform = new ScaleTransform(scaleFactor, scaleFactor);
        }

        /// <summary>
        /// Turns a fractional point into pixels using ActualWidth and ActualHeight, then centres
        /// the thumb on it. For a point at 0.5 on a 400-wide element with a 15-wide thumb, it
        /// arranges from 192.5 to 207.5.
        /// </summary>
        private void MoveThumb(Thumb thumb, System.Windows.Point position)
        {
            FrameworkElement element = AdornedElement as FrameworkElement;

            position = new System.Windows.Point(position.X * element.ActualWidth, position.Y * element.ActualHeight);

            System.Windows.Vector halfSize = (System.Windows.Vector)thumb.DesiredSize / 2;
            thumb.Arrange(new Rect(position - halfSize, position + halfSize));
        }

        /// <summary>
        /// Hidden elements fall back to the base rendering and get no mask.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            if (!AdornedElement.IsVisible)
            {
                base.OnRender(drawingContext);
                return;
            }

            //On dessine les rectangles
            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            // The element's bounds minus the crop rectangle, using Exclude, are filled with
            // half-transparent gray, so only the area outside the crop is dimmed.
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Gray);
            renderBrush.Opacity = 0.5;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.LightGray), 1.5);

            RectangleGeometry rectAdornedElement = new RectangleGeometry(adornedElementRect);
            RectangleGeometry rectClip = new RectangleGeometry(ActualClipRectangle);

            CombinedGeometry combinedRects = new CombinedGeometry(GeometryCombineMode.Exclude, rectAdornedElement, rectClip);
            drawingContext.DrawGeometry(renderBrush, renderPen, combinedRects);
        }

        /// <summary>
        /// Starts with a no-op handler, so the event has at least one subscriber from construction.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((x, y) => { return; });

        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// The visual children are exactly the thumbs added by BuildAdornerCorner, in creation
        /// order.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return visualChildren.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }

        /// <summary>
        /// Implemented by subclasses to produce the BitmapSource result.
        /// </summary>
        public abstract BitmapSource BpsCrop();

        /// <summary>
        /// Forwards to the instance so subclasses can react through the OnRatioChanged override.
        /// </summary>
        private static void RatioChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner cropAdorner = d as CropAdorner;
            cropAdorner.OnRatioChanged();
        }

        protected virtual void OnRatioChanged()
        {

        }

        public double? Ratio
        {
            get { return (double?)GetValue(RatioProperty); }
            set { SetValue(RatioProperty, value); }
        }

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        /// <summary>
        /// Converts the fractional change to pixels and moves the whole rectangle. Going from 0.1
        /// to 0.3 on a 500-wide element gives a 100-pixel move. The vertical part is zero, so top
        /// and bottom receive 0.
        /// </summary>
        protected virtual void TranslateX(double x)
        {

            if (x != _clipRect.X)
            {
                System.Windows.Vector vect = new System.Windows.Point(x, _clipRect.Y) - _clipRect.TopLeft;
                vect.X = vect.X * (AdornedElement.RenderSize.Width);
                if (vect.X != 0)
                {
                    TranslateClippingRect(vect);
                }
            }
        }

        /// <summary>
        /// The vertical counterpart of TranslateX, scaled by RenderSize.Height.
        /// </summary>
        protected virtual void TranslateY(double y)
        {
            if (y != _clipRect.Y)
            {
                System.Windows.Vector vect = new System.Windows.Point(_clipRect.X, y) - _clipRect.TopLeft;
                vect.Y = vect.Y * (AdornedElement.RenderSize.Height);
                if (vect.Y != 0)
                {
                    TranslateClippingRect(vect);
                }
            }
        }

        /// <summary>
        /// Runs on every write to X, including the ones from the ClipRectangle setter; those are
        /// no-ops because _clipRect already matches.
        /// </summary>
        private static void XChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner adorner = d as CropAdorner;
            adorner.TranslateX((double)e.NewValue);
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        private static void YChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner adorner = d as CropAdorner;
            adorner.TranslateY((double)e.NewValue);
        }

        public double CropWidth
        {
            get { return (double)GetValue(CropWidthProperty); }
            set { SetValue(CropWidthProperty, value); }
        }


        /// <summary>
        /// Left and top receive 0 rather than null, and only right and bottom grow, so the top-left
        /// corner is passed an unchanged position.
        /// </summary>
        protected virtual void ChangeSize(System.Windows.Vector sizeGrowth)
        {
            if (sizeGrowth.X != 0 || sizeGrowth.Y != 0)
            {
                AdjustBounds(0, 0, sizeGrowth.X, sizeGrowth.Y);
            }
        }

        /// <summary>
        /// Example: width 0.5 to 0.6 on a 400-wide element grows the right edge by 40 pixels.
        /// </summary>
        protected virtual void ChangeWidth(double w)
        {
            if (w != _clipRect.Width)
            {
                double x = (w - _clipRect.Width) * AdornedElement.RenderSize.Width;
                ChangeSize(new System.Windows.Vector(x, 0));
            }
        }

        private static void CropWidthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner adorner = d as CropAdorner;
            adorner.ChangeWidth((double)e.NewValue);
        }

        public double CropHeight
        {
            get { return (double)GetValue(CropHeightProperty); }
            set { SetValue(CropHeightProperty, value); }
        }

        /// <summary>
        /// Height counterpart of ChangeWidth, scaled by RenderSize.Height.
        /// </summary>
        protected virtual void ChangeHeight(double h)
        {
            if (h != _clipRect.Height)
            {
                double y = (h - _clipRect.Height) * AdornedElement.RenderSize.Height;

                ChangeSize(new System.Windows.Vector(0, y));
            }
        }

        private static void CropHeightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner adorner = d as CropAdorner;
            adorner.ChangeHeight((double)e.NewValue);
        }
        public double CropPixelHeight
        {
            get { return (double)GetValue(CropPixelHeightProperty); }
            set { SetValue(CropPixelHeightProperty, value); }
        }

        /// <summary>
        /// Converts a pixel height into the fractional CropHeight. The adorned element is measured
        /// with unlimited space first. NaN values and a zero RenderSize height are skipped, which
        /// avoids division by zero.
        /// </summary>
        private static void CropPixelHeightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner adorner = d as CropAdorner;
            double newValue = (double)e.NewValue;

            //le crop height attend un double en 1 si possible
            adorner.AdornedElement.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));

            System.Windows.Size actualSize = adorner.AdornedElement.RenderSize;
            if (actualSize.Height != 0 && !double.IsNaN(newValue))
            {
                adorner.CropHeight = newValue / adorner.AdornedElement.RenderSize.Height;
            }
        }

        public double CropPixelWidth
        {
            get { return (double)GetValue(CropPixelWidthProperty); }
            set { SetValue(CropPixelWidthProperty, value); }
        }

        /// <summary>
        /// Pixel-to-fraction conversion for the width, for example 200 on a 400-wide element gives
        /// 0.5. NaN values and a zero width are skipped, and this one does no Measure first.
        /// </summary>
        private static void CropPixelWidthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CropAdorner adorner = d as CropAdorner;
            double newValue = (double)e.NewValue;

            System.Windows.Size actualSize = adorner.AdornedElement.RenderSize;

            if (actualSize.Width != 0 && !double.IsNaN(newValue))
            {
                adorner.CropWidth = newValue / adorner.AdornedElement.RenderSize.Width;
            }
        }

        /// <summary>
        /// Runs once for the class, before any instance exists. It reads DPI through a GDI+
        /// Graphics for the desktop and loads both cursors from the application's resources.
        /// </summary>
        static CropAdorner()
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                s_dpiX = graphics.DpiX;
                s_dpiY = graphics.DpiY;
            }

            grabCursor = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Zennevia.Presentation;component/Wpf/Images/grab.cur", UriKind.Absolute)).Stream);
            grabbingCursor = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Zennevia.Presentation;component/Wpf/Images/grabbing.cur", UriKind.Absolute)).Stream);
        }

        #region IDisposable Members
        /// <summary>
        /// Removes all bindings on the adorner, including the Visibility binding set in the
        /// constructor. It is virtual so subclasses can extend it.
        /// </summary>
        public virtual void Dispose()
        {
            BindingOperations.ClearAllBindings(this);
        }
        #endregion
    }
}
