/*
 * A user control whose code-behind keeps two elements that trade roles each time a transition
 * completes. It also exposes its data context through the ILeftView interface.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FluidKit.Controls;
using System.Windows.Input;


namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for LeftView.xaml
    /// </summary>
    public partial class LeftView : UserControl, ILeftView
    {
        /// <summary>
        /// first and second swap after every completed transition, so neither always names the same
        /// element.
        /// </summary>
        private FrameworkElement first;
        private FrameworkElement second;
        private SlideTransition transiton;
        /// <summary>
        /// Reset to false by the completion handler.
        /// </summary>
        private bool isBusy;


        public LeftView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Swaps first and second through a temporary and clears isBusy, so the next transition
        /// starts with the roles reversed.
        /// </summary>
        private void _transContainer_TransitionCompleted(object sender, EventArgs e)
        {
            FrameworkElement t = first;
            first = second;
            second = t;
            isBusy = false;
        }

        private void _transContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #region ILeftView Members

        /// <summary>
        /// Explicit implementation that reads and writes the control's own DataContext, so a value
        /// set through ILeftView reaches the view's bindings.
        /// </summary>
        object ILeftView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }
           
        #endregion

        private void Prev_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
