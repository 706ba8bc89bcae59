using System;
using Zennevia.Net;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Settings and state for publishing a project's banner to a local folder or a server, with
    /// progress and warnings that bind to the UI.
    /// </summary>
    public interface IPublish : ICloneable, INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// The cancel flag of the event arguments can report whether publishing was cancelled.
        /// </summary>
        event CancelEventHandler PublishingCompleted;
        event EventHandler StartPublishing;

        /// <summary>
        /// Gets the absolute local path of banner like C:/myBanner/
        /// </summary>
        /// <value>
        /// The absolute local path.
        /// </value>
        string AbsoluteLocalPath { get; }

        /// <summary>
        /// Gets the absolute network path of banner.
        /// </summary>
        /// <value>
        /// The absolute network path.
        /// </value>
        string AbsoluteNetworkPath { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the project has an alternative banner (size 1000x78)
        /// </summary>
        /// <value>
        ///   <c>true</c> if alternative banner; otherwise, <c>false</c>.
        /// </value>
        bool AlternativeBanner { get; set; }

        /// <summary>
        /// Gets The size of the banner. (ex: 728x90)
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        string BannerSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can compress medias.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can compress medias; otherwise, <c>false</c>.
        /// </value>
        bool CanCompressMedias { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can publish the banner.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can publish the project; otherwise, <c>false</c>.
        /// </value>
        bool CanPublish { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance can show banner.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can show banner; otherwise, <c>false</c>.
        /// </value>
        bool CanShowBanner { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [convert image].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [convert image]; otherwise, <c>false</c>.
        /// </value>
        bool ConvertImage { get; set; }
        
        /// <summary>
        /// Gets or sets the code of the HTML5 banner.
        /// </summary>
        /// <value>
        /// The HTML code.
        /// </value>
        string HtmlCode { get; set; }

        /// <summary>
        /// Gets or sets the code of the HTML5 banner.
        /// </summary>
        /// <value>
        /// The HTML code.
        /// </value>
        string HtmlCodeWithoutJavascript { get; set; }

        /// <summary>
        /// Gets or sets the image quality.
        /// </summary>
        /// <value>
        /// The quality.
        /// </value>
        int ImageQuality { get; set; }

        /// <summary>
        /// Gets The type of the image. (ex: jpg)
        /// </summary>
        /// <value>
        /// The type of the image.
        /// </value>
        string ImageType { get; set; }

        /// <summary>
        /// Gets or sets the last publication of the project.
        /// </summary>
        /// <value>
        /// The last publication.
        /// </value>
        string LastPublication { get; set; }
        
        /// <summary>
        /// Gets or sets the local path.
        /// </summary>
        /// <value>
        /// The local path.
        /// </value>
        string LocalPath { get; set; }

        /// <summary>
        /// Gets or sets the location of the server used for the publication.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        LocationEnum Location { get; set; }

        /// <summary>
        /// Gets the extension of the medias in the banner.
        /// </summary>
        /// <value>
        /// The medias extension.
        /// </value>
        string MediasExtension { get; set; }

        /// <summary>
        /// Gets The size of the medias in the banner (ex: 65ko).
        /// </summary>
        /// <value>
        /// The medias maximum.
        /// </value>
        int MediasSize { get; set; }

        /// <summary>
        /// Gets or sets the medias viewer used (None, lite box, shadow box).
        /// </summary>
        /// <value>
        /// The medias viewer.
        /// </value>
        MediasViewerType MediasViewer { get; set; }

        /// <summary>
        /// Gets or sets the network path.
        /// </summary>
        /// <value>
        /// The network path.
        /// </value>
        string NetworkPath { get; set; }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>
        /// The progress.
        /// </value>
        double Progress { get; set; }

        /// <summary>
        /// Gets or sets the progress maximum.
        /// </summary>
        /// <value>
        /// The progress maximum.
        /// </value>
        double ProgressMaximum { get; set; }

        /// <summary>
        /// Gets or sets the progress message.
        /// </summary>
        /// <value>
        /// The progress message.
        /// </value>
        string ProgressMessage { get; set; }

        /// <summary>
        /// Gets or sets the progress minimum.
        /// </summary>
        /// <value>
        /// The progress minimum.
        /// </value>
        double ProgressMinimum { get; set; }

        /// <summary>
        /// Gets or sets the published project.
        /// </summary>
        /// <value>
        /// The published project.
        /// </value>
        IProject PublishedProject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [publishing is in progress].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [publishing is in progress]; otherwise, <c>false</c>.
        /// </value>
        bool PublishingIsInProgress { get; set; }

        /// <summary>
        /// Gets or sets the publishing status.
        /// </summary>
        /// <value>
        /// The publishing status.
        /// </value>
        string PublishingStatus { get; set; }

        /// <summary>
        /// Gets The server used for publishment.
        /// </summary>
        /// <value>
        /// The server.
        /// </value>
        IServer Server { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the maker's credit is shown.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the credit is shown; otherwise, <c>false</c>.
        /// </value>
        bool ShowMadeByZennevia { get; set; }

        /// <summary>
        /// Gets or sets the sound path.
        /// </summary>
        /// <value>
        /// The sound path.
        /// </value>
        string SoundPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [SWF stand alone].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [SWF stand alone]; otherwise, <c>false</c>.
        /// </value>
        bool SwfStandAlone { get; set; }

        /// <summary>
        /// Gets or sets the type of the target URL {_top, _blank, _self, _parent}
        /// </summary>
        /// <value>
        /// The type of the target URL.
        /// </value>
        TargetURLEnum TargetUrl { get; set; }

        /// <summary>
        /// Gets or sets the warnings.
        /// </summary>
        /// <value>
        /// The warnings.
        /// </value>
        ObservableCollection<IWarning> Warnings { get; set; }
        
        /// <summary>
        /// Stops a publish started with PublishBannerAsynch.
        /// </summary>
        void CancelPublishingAsynch();

        /// <summary>
        /// Stops sizing the banner.
        /// </summary>
        void CancelSizingBannerAsynch(); 
        
        /// <summary>
        /// Checks the banner to addd warnings.
        /// </summary>
        void CheckBannerAsynch();     
 
        /// <summary>
        /// The blocking counterpart of PublishBannerAsynch.
        /// </summary>
        void PublishBanner();

        /// <summary>
        /// Publishes the banner asynchronous.
        /// </summary>
        void PublishBannerAsynch();            

        /// <summary>
        /// Shows the banner in browser.
        /// </summary>
        void ShowBanner();

        /// <summary>
        /// Allows to retrieve the real size of the banner.
        /// </summary>
        void SizingBannerAsynch();
        #endregion
    }

    /// <summary>
    /// Tells which of LocalPath and NetworkPath a publish targets.
    /// </summary>
    public enum LocationEnum
    {
        Local,
        Network
    }
}
