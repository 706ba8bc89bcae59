namespace Zennevia.Wpf.Drawing.Cropping
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    ///   <para>
    ///     Provides mouse dragging behavior that updates
    /// the element's position on a canvas.
    ///   </para>
    /// </summary>
    public class DragBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        /// <summary>
        ///   <para>
        ///     Identifies the ClippingRectangle dependency property.
        ///
        /// This field is read-only.
        ///   </para>
        /// </summary>
        public static readonly DependencyProperty ClippingRectangleProperty = DependencyProperty.Register("ClippingRectangle", typeof(FrameworkElement), typeof(DragBehavior), new UIPropertyMetadata(null));
        
        /// <summary>
        ///   Identifies the <see cref="XProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(DragBehavior), new UIPropertyMetadata(0.0, new PropertyChangedCallback(XChangedCallback)));
        
        /// <summary>
        ///   Identifies the <see cref="YProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(DragBehavior), new UIPropertyMetadata(0.0, new PropertyChangedCallback(YChangedCallback)));
        
        /// <summary>
        ///   Identifies the <see cref="ScaleProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(DragBehavior), new UIPropertyMetadata(1.0, new PropertyChangedCallback(ScaleChangedCallback)));

        /// <summary>
        /// Identifies the <see cref="ParentProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ParentProperty = DependencyProperty.Register("Parent", typeof(FrameworkElement), typeof(DragBehavior), new UIPropertyMetadata(null));

        /// <summary>
        ///  Gets or sets the ClippingRectangle.
        /// </summary>
        public FrameworkElement ClippingRectangle
        {
            get
            {
                return (FrameworkElement)GetValue(ClippingRectangleProperty);
            }
            set
            {
                SetValue(ClippingRectangleProperty, value);
            }
        }

        /// <summary>
        ///   Gets or sets the X.
        /// </summary>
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
        /// Xes the changed callback.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void XChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DragBehavior behavior = d as DragBehavior;
            // X is stored as a fraction of the element's rendered width, so it is converted to
            // device units here. For example, 0.25 on a 400-wide element gives a 100-unit shift.
            behavior.ApplyTranslate(behavior.X, null);
        }

        /// <summary>
        /// Applies the translate.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        private void ApplyTranslate(double? x, double? y)
        {            
            if (x.HasValue)
            {
                // A translation only takes effect once the element has a rendered size; before
                // that, a fraction multiplies to zero. The Loaded handler therefore reapplies it.
                transform.X = x.Value * AssociatedObject.RenderSize.Width;
            }
            if (y.HasValue)
            {
                transform.Y = y.Value * AssociatedObject.RenderSize.Height;
            }
        }

        /// <summary>
        /// Applies the translate.
        /// </summary>
        private void ApplyTranslate()
        {
            ApplyTranslate(X, Y);
        }

        /// <summary>
        ///   Gets or sets the Y.
        /// </summary>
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
        /// Ys the changed callback.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void YChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DragBehavior behavior = d as DragBehavior;
            if (behavior.Y != behavior.transform.Y)
            {
                behavior.ApplyTranslate(null, behavior.Y);
            }
        }

        /// <summary>
        /// Gets or sets the Scale.
        /// </summary>
        public double Scale
        {
            get
            {
                return (double)GetValue(ScaleProperty);
            }
            set
            {
                SetValue(ScaleProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="DragParentProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DragParentProperty = DependencyProperty.Register("DragParent", typeof(FrameworkElement), typeof(DragBehavior), new UIPropertyMetadata(null, new PropertyChangedCallback(DragParentChangedCallback)));
        
        public FrameworkElement DragParent
        {
            get
            {
                return (FrameworkElement)GetValue(DragParentProperty);
            }
            set
            {
                SetValue(DragParentProperty, value);
            }
        }
        
        /// <summary>
        /// Hooks the drag parent once the behavior is attached; before that, OnAttached hooks it.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void DragParentChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DragBehavior behavior = d as DragBehavior;
            if (behavior.AssociatedObject != null && e.NewValue != null)
            {
                behavior.AttachDragParent();
            }
        }

        /// <summary>
        /// Scales the changed callback.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void ScaleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DragBehavior behavior = d as DragBehavior;
            behavior.ApplyScale();
        }

        /// <summary>
        /// Applies the scale.
        /// </summary>
        protected void ApplyScale()
        {
            // Scaling waits until the behavior is attached and has a drag parent; the Loaded
            // handler applies it again later.
            if (DragParent != null && AssociatedObject != null)
            {
                scale.ScaleX = Scale;
                scale.ScaleY = Scale;
            }
        }
       
       
        /// <summary>
        /// Associateds the object element margin.
        /// </summary>
        /// <returns></returns>
        protected Thickness AssociatedObjectElementMargin()
        {
            Thickness margin = new Thickness(0);

            if (AssociatedObject is FrameworkElement)
            {
                margin = ((FrameworkElement)AssociatedObject).Margin;
            }
            return margin;
        }
       
        /// <summary>
        /// The grab cursor
        /// </summary>
        protected static Cursor grabCursor;
        /// <summary>
        /// The grabbing cursor
        /// </summary>
        protected static Cursor grabbingCursor;
        /// <summary>
        /// Identifies the <see cref="SnapElementProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SnapElementProperty = DependencyProperty.Register("SnapElement", typeof(FrameworkElement), typeof(DragBehavior), new UIPropertyMetadata(null));
        
        /// <summary>
        /// Gets or sets the snap element.
        /// </summary>
        public FrameworkElement SnapElement
        {
            get
            {
                return (FrameworkElement)GetValue(SnapElementProperty);
            }
            set
            {
                SetValue(SnapElementProperty, value);
            }
        }

        static DragBehavior()
        {
            grabCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Zennevia.Presentation;component/Wpf/Images/grab.cur", UriKind.Absolute)).Stream);
            grabbingCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Zennevia.Presentation;component/Wpf/Images/grabbing.cur", UriKind.Absolute)).Stream);
        }

        private Point mouseStartPosition;
        /// <summary>
        /// The snap position
        /// </summary>
        private Point snapPosition;
        /// <summary>
        /// Snaps the detach.
        /// </summary>
        /// <param name="margin">The margin.</param>
        /// <returns></returns>
        private Point SnapDetach(double margin)
        {
            // The point returned is the position, in the element's own coordinates, of the
            // element's top-left corner shifted by margin plus one along both axes of the drag
            // parent. It is used as the minimum jump needed to leave a snapped edge.
            Point elementTopLeft = AssociatedObject.TranslatePoint(new Point(0, 0), DragParent);
            return DragParent.TranslatePoint(new Point(elementTopLeft.X + margin + 1, elementTopLeft.Y + margin + 1), AssociatedObject);
        }
        #region Public Methods

        /// <summary>
        /// Scale Center
        /// </summary>
        private Point scaleCenter;
        /// <summary>
        /// Centers this instance.
        /// </summary>
        public void Center()
        {
            X = 0;
            Y = 0;
        }

        /// <summary>
        /// Resets the transform.
        /// </summary>
        public void ResetTransform()
        {
            Center();
            scaleCenter.X = 0;
            scaleCenter.Y = 0;                
            Scale = 1;
        }

        /// <summary>
        /// Fits this instance.
        /// </summary>
        public void Fit()
        {
            // Fit starts from the identity, so the scale computed below is absolute rather than
            // stacked on the current zoom.
            ResetTransform();

            // The element's ratio comes from its laid-out size, since an image has no explicit
            // Width and Height; the snap element must have them set or the ratio becomes NaN.
            double parentRatio = ((FrameworkElement)AssociatedObject).ActualWidth / ((FrameworkElement)AssociatedObject).ActualHeight;
            double rectRatio = SnapElement.Width / SnapElement.Height;
            double newscale = parentRatio / rectRatio;
            
            // Taking the reciprocal keeps the scale at or below 1, so fitting only ever zooms out.
            // For example, ratios of 2 and 0.5 give 4, which becomes 0.25.
            if (newscale > 1)
            {
                newscale = 1 / newscale;
            }
            
            Scale = newscale;
        }

        /// <summary>
        /// Applies the transform.
        /// </summary>
        protected void ApplyTransform()
        {
            // je sauvegarde les éléments courants de transformation
            double currentScale = Scale;
            // The current values are saved because ResetTransform overwrites X, Y and Scale before
            // the new centre is computed.
            double currentX = X;
            double currentY = Y;

            // je reinitialise la transformation
            ResetTransform();

            // je change le centre de mise à l'échelle
            scaleCenter = DragParent.TranslatePoint(new Point(DragParent.ActualWidth / 2, DragParent.ActualHeight / 2), AssociatedObject);
            // The scale centre is the drag parent's midpoint in untransformed element coordinates,
            // so zooming stays centred on the view after any resize.
            scale.CenterX = scaleCenter.X;
            scale.CenterY = scaleCenter.Y;
            
            // je replace echelle et positions x,y aux memes valeurs que avant
            Scale = currentScale;
            X = currentX;
            Y = currentY;
        }
        #endregion

        #region Overrides of Behavior

        /// <summary>
        ///   Called when [attached].
        /// </summary>
        protected override void OnAttached()
        {
            // The translation is added before the scale, so the scale centre is in coordinates
            // that are already translated. ApplyTransform measures it in exactly that state.
            TransformGroup transformGroup= new TransformGroup();
            transformGroup.Children.Add(transform);
            transformGroup.Children.Add(scale);
            AssociatedObject.RenderTransform = transformGroup;

            ((FrameworkElement)AssociatedObject).Loaded += (sender, e) =>
                {
                    ApplyScale();
                    ApplyTranslate();
                };

            ((FrameworkElement)AssociatedObject).SizeChanged += (sender, e) =>
            {
                ApplyTransform();
            };

            // A DragParent set later is hooked by its change callback.
            if (DragParent != null)
            {
                AttachDragParent();
            }
        }

        /// <summary>
        /// Hooks the size and mouse handlers on the drag parent.
        /// </summary>
        private void AttachDragParent()
        {
            DragParent.SizeChanged += (sender, e) =>
            {
                ApplyTransform();
            };
            
            DragParent.PreviewMouseLeftButtonDown += (sender, e) =>
            {
                // The start position is always recorded, even outside the image, so a later move
                // measures from here.
                mouseStartPosition = e.GetPosition(DragParent);

                if (IsMouseOverAssociatedObject(e.GetPosition(DragParent)))
                {
                    snapPosition = e.GetPosition(DragParent);
                    AssociatedObject.CaptureMouse();
                    DragParent.Cursor = grabbingCursor;
                }
            };

            DragParent.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                // The capture is released on every button-up. This is harmless when the capture
                // was never taken.
                AssociatedObject.ReleaseMouseCapture();
                DragParent.Cursor = grabCursor;
            };

            DragParent.PreviewMouseMove += (sender, e) =>
            {
                if (AssociatedObject.IsMouseCaptured)
                {
                    // The mouse movement is measured in the element's own scaled space, so
                    // dividing by RenderSize below gives the change in X or Y directly.
                    Vector translate = DragParent.TranslatePoint(e.GetPosition(DragParent), AssociatedObject) - DragParent.TranslatePoint(mouseStartPosition, AssociatedObject);
                    DragParent.Cursor = grabbingCursor;

                    double snapMargin = 5;
                    double snapDetachMargin = 20;
                    Vector snapTranslate = e.GetPosition(DragParent) - snapPosition;

                    Point ptElemt = AssociatedObject.TranslatePoint(new Point(0, 0), DragParent);
                    Point ptElemtRB = AssociatedObject.TranslatePoint(new Point(((FrameworkElement)AssociatedObject).ActualWidth, ((FrameworkElement)AssociatedObject).ActualHeight), DragParent);
                    Point ptSnapRect = SnapElement.TranslatePoint(new Point(0, 0), DragParent);
                    Point ptSnapRectRB = SnapElement.TranslatePoint(new Point(SnapElement.ActualWidth, SnapElement.ActualHeight), DragParent);
                    
                    //en Width
                    if ((ptElemt.X < ptSnapRect.X - snapMargin || ptElemt.X > ptSnapRect.X + snapMargin) &&
                        (ptElemtRB.X < ptSnapRectRB.X - snapMargin || ptElemtRB.X > ptSnapRectRB.X + snapMargin) || Math.Abs(snapTranslate.X) > snapDetachMargin)
                    {
                        //si c'est on detache le snap
                        if (Math.Abs(snapTranslate.X) > snapDetachMargin)
                        {
                            Point snapDetachPt = SnapDetach(snapMargin * 2);  //snapMargin * 2 tolerance                                

                            // Leaving a snap jumps at least the SnapDetach offset, so the edge
                            // does not fall straight back inside the 5-unit snap zone.
                            if (Math.Abs(translate.X) < snapDetachPt.X)
                            {
                                translate.X = Math.Sign(snapTranslate.X) * snapDetachPt.X;
                            }
                        }

                        X += translate.X / AssociatedObject.RenderSize.Width;
                        // Both reference points move forward only while the element is moving
                        // freely. While it is snapped they stay put, so the pointer has to build
                        // up more than 20 units to pull it free.
                        mouseStartPosition = e.GetPosition(DragParent);
                        snapPosition.X = e.GetPosition(DragParent).X;
                    }
                    else
                    {
                        // The element is set to zero before the edge offset is applied. When the
                        // left edges are within the margin they are aligned; otherwise the right
                        // edges are.
                        X = 0;
                        if (ptElemt.X >= ptSnapRect.X - snapMargin && ptElemt.X <= ptSnapRect.X + snapMargin)
                        {
                            Point relelemt = SnapElement.TranslatePoint(new Point(0, 0), AssociatedObject);
                            X = relelemt.X / AssociatedObject.RenderSize.Width;
                        }
                        else
                        {                            
                            Point relelemt = SnapElement.TranslatePoint(new Point(SnapElement.ActualWidth, SnapElement.ActualHeight), AssociatedObject);
                            X = (relelemt.X - AssociatedObject.RenderSize.Width) / AssociatedObject.RenderSize.Width;
                        }
                    }

                    // en Height
                    if ((ptElemtRB.Y < ptSnapRectRB.Y - snapMargin || ptElemtRB.Y > ptSnapRectRB.Y + snapMargin) &&
                        (ptElemt.Y < ptSnapRect.Y - snapMargin || ptElemt.Y > ptSnapRect.Y + snapMargin) || Math.Abs(snapTranslate.Y) > snapDetachMargin)
                    {
                        //si c'est on detache le snap
                        if (Math.Abs(snapTranslate.Y) > snapDetachMargin)
                        {
                            Point snapDetachPt = SnapDetach(snapMargin * 2);   //snapMargin * 2 tolerance

                            if (Math.Abs(translate.Y) < snapDetachPt.Y)
                            {
                                translate.Y = Math.Sign(snapTranslate.Y) * snapDetachPt.Y;
                            }
                        }

                        Y += translate.Y / AssociatedObject.RenderSize.Height;
                        mouseStartPosition = e.GetPosition(DragParent);
                        snapPosition.Y = e.GetPosition(DragParent).Y;
                    }
                    else
                    {
                        Y = 0;
                        if (ptElemt.Y >= ptSnapRect.Y - snapMargin && ptElemt.Y <= ptSnapRect.Y + snapMargin)
                        {
                            Point relelemt = SnapElement.TranslatePoint(new Point(0, 0), AssociatedObject);
                            Y = relelemt.Y / AssociatedObject.RenderSize.Height;
                        }
                        else
                        {
                            Point relelemt = SnapElement.TranslatePoint(new Point(SnapElement.ActualWidth, SnapElement.ActualHeight), AssociatedObject);
                            Y = (relelemt.Y - AssociatedObject.RenderSize.Height) / AssociatedObject.RenderSize.Height;
                        }
                    }
                }
                else
                {
                    mouseStartPosition = e.GetPosition(DragParent);
                    // With no drag in progress, hovering only switches between the grab cursor and
                    // the arrow.
                    if (IsMouseOverAssociatedObject(e.GetPosition(DragParent)))
                    {
                        DragParent.Cursor = grabCursor;
                    }
                    else
                    {
                        DragParent.Cursor = Cursors.Arrow;
                    }                    
                }
            };
        }

        bool IsMouseOverAssociatedObject(Point p)
        {
            Point point1 = AssociatedObject.TranslatePoint(new Point(0, 0), DragParent);
            // The hit test uses the laid-out size, since an image has no explicit Width and Height.
            Point point2 = AssociatedObject.TranslatePoint(new Point(((FrameworkElement)AssociatedObject).ActualWidth, ((FrameworkElement)AssociatedObject).ActualHeight), DragParent);
            Rect r = new Rect(point1, point2);
            return r.Contains(p);
        }
        #endregion

        /// <summary>
        /// The transform
        /// </summary>
        private TranslateTransform transform = new TranslateTransform();
        /// <summary>
        /// The scale
        /// </summary>
        private ScaleTransform scale = new ScaleTransform();
    }
}
