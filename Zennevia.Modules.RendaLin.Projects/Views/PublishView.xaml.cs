/*
 * Code-behind for a publish panel with pages named first, second and third, which are switched by
 * a slide transition. Forward buttons slide right to left and back buttons slide left to right,
 * and each back button saves the application settings after its slide. Text typed into the text
 * boxes is screened against a list of forbidden characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for PublishView.xaml
    /// </summary>
    public partial class PublishView : UserControl
    {
        FluidKit.Controls.SlideTransition slideTrans;


        /// <summary>
        /// Several characters that Windows disallows in file names; each one is compared as a whole
        /// string against one text input.
        /// </summary>
        private List<string> _excludeKeys = new List<string>() { "?", "|", ":", "<", ">", "*","\""};
        public PublishView()
        {
            InitializeComponent();
            
            // Must come after InitializeComponent so the XAML resources exist; the as-cast yields
            // null if the resource has another type.
            slideTrans = this.FindResource("SlideTransition") as FluidKit.Controls.SlideTransition;
        }

        private void TextBlock_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift)
            {
                return;
            }
            //get the char
            KeyConverter v = new KeyConverter();
            string str = v.ConvertToString(e.Key);
            object diez = str[0];
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled keeps the character out of the box, while a
            // multi-character input is compared as a whole and so passes.
            if (_excludeKeys.Contains(e.Text))
                e.Handled = true;
        }

        private void DefineServer_Click(object sender, RoutedEventArgs e)
        {
            // Duration and direction are set again before every transition because all four
            // handlers share this one resource.
            slideTrans.Duration = TimeSpan.FromMilliseconds(500);
            slideTrans.Direction = FluidKit.Controls.Direction.RightToLeft;
            _trans.ApplyTransition(first, second);
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            slideTrans.Duration = TimeSpan.FromMilliseconds(500);
            slideTrans.Direction = FluidKit.Controls.Direction.LeftToRight;
            _trans.ApplyTransition(second, first);
            // The default settings are saved only when leaving a page backwards; the forward moves
            // never save.
            Zennevia.Wpf.Net.Properties.Settings.Default.Save();
        }

        private void FlashPlayerPref_Click(object sender, RoutedEventArgs e)
        {
            slideTrans.Duration = TimeSpan.FromMilliseconds(500);
            slideTrans.Direction = FluidKit.Controls.Direction.RightToLeft;
            _trans.ApplyTransition(first, third);
        }

        private void BackFlashPlayer_Click(object sender, RoutedEventArgs e)
        {
            slideTrans.Duration = TimeSpan.FromMilliseconds(500);
            slideTrans.Direction = FluidKit.Controls.Direction.LeftToRight;
            _trans.ApplyTransition(third, first);
            Zennevia.Wpf.Net.Properties.Settings.Default.Save();
        }

    }
    
}
