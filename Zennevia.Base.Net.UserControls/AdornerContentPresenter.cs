/*
 * Shows any piece of content on top of another element by hosting a single ContentPresenter as
 * this adorner's only visual child. The constructor attaches the presenter to a VisualCollection.
 * GetVisualChild and VisualChildrenCount expose it so WPF renders it. ArrangeOverride gives it the
 * adorner's size.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Zennevia.Wpf.Net
{
    public class AdornerContentPresenter : Adorner
    {
        VisualCollection _Visuals;
        ContentPresenter _ContentPresenter;

        public AdornerContentPresenter(UIElement adornedElement)
            : base(adornedElement)
        {
            // Passing this as the parent attaches each added visual to this adorner, so the
            // presenter becomes its child.
            _Visuals = new VisualCollection(this);
            _ContentPresenter = new ContentPresenter();
            _Visuals.Add(_ContentPresenter);
        }
        
        public AdornerContentPresenter(UIElement adornedElement, Visual content) : this(adornedElement)
        {
            Content = content;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Places the presenter at the origin at the adorner's own DesiredSize from the measure
            // pass. It then reports the presenter's rendered size as the arranged size.
            this._ContentPresenter.Arrange(new Rect(DesiredSize));
            return this._ContentPresenter.RenderSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _Visuals[index];
        }

        protected override int VisualChildrenCount
        {
            get { return _Visuals.Count; }
        }

        public object Content
        {
            get { return _ContentPresenter.Content; }
            set { _ContentPresenter.Content = value; }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
    }
}
