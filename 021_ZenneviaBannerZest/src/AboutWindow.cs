using System;
using AvalonDock;

namespace Zennevia.BannerZest
{
    using System;
    using System.CodeDom.Compiler;


    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using Zennevia.Activation;
    using Zennevia.BannerZest;
    using Zennevia.Composite.Infrastructure;
    using Zennevia.Deployment;
    using Zennevia.Eula;
    using Zennevia.MediaManager;
    using Zennevia.Modules.BannerZest.Projects;
    using Zennevia.Modules.BannerZest.ToolBar;

    using Zennevia.Presentation;
    using Zennevia.Support;
    using Zennevia.Themes;
    using AvalonDock;
    using Microsoft.Practices.Composite.Logging;
    using Microsoft.Practices.Composite.Modularity;

    using Microsoft.Practices.Composite.Presentation.Events;
    using Microsoft.Practices.Composite.Presentation.Regions;
    using Microsoft.Practices.Composite.Regions;
    using Unity;

    using Input = System.Windows.Input;
    /// <summary>
    /// Logique d'interaction pour AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : System.Windows.Window
    {
        public AboutWindow()
        {
            // Must run before any named element from the XAML is used, since it builds them.
            InitializeComponent();
        }

        /// <summary>
        /// Read on every get and never raises a change notice, so a binding shows the value it
        /// first reads.
        /// </summary>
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
