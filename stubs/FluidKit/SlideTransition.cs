// Stand-in for FluidKit (FluidKit.Controls.SlideTransition, Direction): the settings of a slide between two
// elements of a TransitionPresenter, which runs it. Works itself.
using System;
using System.Windows;

namespace FluidKit.Controls
{
    public enum Direction
    {
        LeftToRight,
        RightToLeft
    }

    public class SlideTransition
    {
        public SlideTransition()
        {
            Duration = new Duration(TimeSpan.FromMilliseconds(500));
            Direction = Direction.RightToLeft;
        }

        public Duration Duration { get; set; }

        public Direction Direction { get; set; }
    }
}
