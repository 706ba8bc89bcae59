/*
 * Drives a two-step export wizard. On the first page a radio button picks the target. Next records
 * the export type on the ProjectViewModel and slides to that target's page. Back slides back to
 * the first page, and Finish runs the view model's ExportCommand. Each page change goes through
 * _trans, using the shared SlideTransition resource, whose duration and direction are set before
 * each move. Closing resets the wizard to the first page and hides the window instead of
 * destroying it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using FluidKit.Controls;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Logique d'interaction pour ExportView.xaml
    /// </summary>
    public partial class ExportView:Window
    {
        SlideTransition slideTrans;
        /// <summary>
        /// A text composition is blocked only when its whole text equals one of these single
        /// characters.
        /// </summary>
        List<string> _excludeKeys = new List<string>()
        {
            "?","|",":", "<", ">", "*","\""
        };

        public ExportView()
        {
            InitializeComponent();
            slideTrans = this.FindResource("SlideTransition") as SlideTransition;
        }

        private void TextBlock_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.LeftShift)
            {
                KeyConverter k = new KeyConverter();
                char value = k.ConvertToString(e.Key)[0];
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (_excludeKeys.Contains(e.Text))
                e.Handled = true;
        }

        /// <summary>
        /// If neither radio is checked, the first page is returned. radioIndesign is tested last,
        /// so it takes precedence over radioAve.
        /// </summary>
        private FrameworkElement SelectedElement()
        {
            var fr = first;

            if (radioAve.IsChecked == true)
                fr = third;

            if (radioIndesign.IsChecked == true)
                fr = second;

            return fr;
        }

        private void BackTransition(int duration)
        {
            // Both buttons stay disabled while the slide runs. Next comes back only through the
            // completion handler below.
            previous.IsEnabled = false;
            finish.IsEnabled = false;

            slideTrans.Duration = TimeSpan.FromMilliseconds(duration);
            slideTrans.Direction = Direction.LeftToRight;
            _trans.ApplyTransition(SelectedElement(), first);

            // evt is declared before it is assigned so the lambda can unsubscribe itself, which
            // makes the handler run once for this transition only.
            EventHandler evt = null;
            evt = new EventHandler((x, y) =>
            {
                next.IsEnabled = true;
                _trans.TransitionCompleted -= evt;
            });

            _trans.TransitionCompleted += evt;
        }

        private void NextTransition(int duration)
        {
            next.IsEnabled = false;
            // Finish becomes usable as soon as the forward slide starts, while Previous waits for
            // the slide to complete.
            finish.IsEnabled = true;

            slideTrans.Duration = TimeSpan.FromMilliseconds(duration);
            slideTrans.Direction = Direction.RightToLeft;
            _trans.ApplyTransition(first, SelectedElement());

            EventHandler evt = null;
            evt = new EventHandler((x, y) =>
            {
                previous.IsEnabled = true;
                _trans.TransitionCompleted -= evt;
            });

            _trans.TransitionCompleted += evt;
        }

        void Back_Click(object sender, RoutedEventArgs e)
        {
            BackTransition(500);
        }

        void Next_Click(object sender, RoutedEventArgs e)
        {
            // The chosen target is the export type: AVE makes an AveMag package, InDesign a
            // digital publication.
            ((ViewModels.ProjectViewModel)DataContext).ExportType = radioAve.IsChecked == true ? ViewModels.ExportType.AveMag : ViewModels.ExportType.Digital;
            NextTransition(500);
        }

        /// <summary>
        /// Runs the export when its settings are complete, then closes the window.
        /// </summary>
        void Finish_Click(object sender, RoutedEventArgs e)
        {
            var exportCommand = ((ViewModels.ProjectViewModel)DataContext).ExportCommand;
            // If the command cannot execute, the window stays open on the current page.
            if (exportCommand.CanExecute(null))
            {
                exportCommand.Execute(null);
                Close();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A zero-duration back transition returns at once to the first page, so a reopened
            // window starts from the target choice.
            BackTransition(0);
            base.OnClosing(e);
            // Cancelling the close keeps this window instance alive, and Hide makes it invisible
            // so it can be shown again.
            e.Cancel = true;
            this.Hide();
        }
    }
}
