// Stand-in for FluidKit (FluidKit.Controls.TransitionPresenter): an ItemsControl whose items overlap in one
// cell; ApplyTransition slides from one item to another by its Transition and raises TransitionCompleted.
// Works itself.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FluidKit.Controls
{
    public class TransitionPresenter : ItemsControl
    {
        private bool _isTransitioning;

        static TransitionPresenter()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(TransitionPresenter),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)))));
        }

        public TransitionPresenter()
        {
            ClipToBounds = true;
        }

        public event EventHandler TransitionCompleted;

        public SlideTransition Transition { get; set; }

        /// <summary>
        /// Slides prevElement out and nextElement in sideways, the distance being the presenter's width. A call
        /// made while a transition runs is ignored. At the end nextElement is on top and every other item is
        /// hidden.
        /// </summary>
        public void ApplyTransition(UIElement prevElement, UIElement nextElement)
        {
            if (_isTransitioning)
            {
                return;
            }
            if (Transition == null)
            {
                throw new InvalidOperationException("TransitionPresenter has no Transition.");
            }
            _isTransitioning = true;

            double distance = Transition.Direction == Direction.RightToLeft ? -ActualWidth : ActualWidth;

            TranslateTransform prevShift = new TranslateTransform();
            TranslateTransform nextShift = new TranslateTransform();
            prevElement.RenderTransform = prevShift;
            nextElement.RenderTransform = nextShift;
            prevElement.Visibility = Visibility.Visible;
            nextElement.Visibility = Visibility.Visible;

            DoubleAnimation slideOut = new DoubleAnimation(0, distance, Transition.Duration);
            DoubleAnimation slideIn = new DoubleAnimation(-distance, 0, Transition.Duration);
            slideIn.Completed += delegate { OnTransitionCompleted(nextElement); };
            prevShift.BeginAnimation(TranslateTransform.XProperty, slideOut);
            nextShift.BeginAnimation(TranslateTransform.XProperty, slideIn);
        }

        private void OnTransitionCompleted(UIElement nextElement)
        {
            foreach (object item in Items)
            {
                UIElement element = item as UIElement;
                if (element != null && element != nextElement)
                {
                    Panel.SetZIndex(element, 0);
                    element.Visibility = Visibility.Hidden;
                }
            }
            Panel.SetZIndex(nextElement, 1);
            _isTransitioning = false;

            if (TransitionCompleted != null)
            {
                TransitionCompleted(this, EventArgs.Empty);
            }
        }
    }
}
