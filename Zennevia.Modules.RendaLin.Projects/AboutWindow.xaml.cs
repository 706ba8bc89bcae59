/*
 * Code-behind for a WPF window that exposes the application's name and a shortened version number
 * as read-only properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zennevia.Modules.RendaLin
{
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
	public partial class AboutWindow : Window
	{
		public AboutWindow()
		{
			this.InitializeComponent();
		}


        public string ApplicationName
        {
            get { return Zennevia.Windows.Application.Name; }
	    }

        public string Version
	    {
            get { return Zennevia.Windows.Application.Version.ToString(3); }
	    }

	}
}
