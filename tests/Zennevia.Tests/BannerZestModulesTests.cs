/*
 * Checks that the publish panel's view model follows whichever project a SelectEvent on the
 * EventAggregator carries. On selection it hooks the project's IPublish events, sizes the banner
 * on a "Calculate" action, reacts to the media list and reads and writes the publish location. It
 * drops all of this when another selection arrives. A hand-written IPublish fake counts
 * subscribers and calls, so taking hold and letting go show up as plain numbers. Building a
 * Project runs its static constructor, which is why this class shares the temp-folder collection
 * with BannerZestTests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Xunit;
using Zennevia.BannerZest.Projects;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Composite.Infrastructure;
using Zennevia.Modules.BannerZest.Publish.ViewModels;
using Zennevia.Net;

namespace Zennevia.Tests
{
    // BannerZest publish module (Zennevia.Modules.BannerZest.Publish): the publish panel's view model, driven
    // through the Prism stand-in's aggregator as the projects module drives it. The views and the projects
    // module (Zennevia.Modules.BannerZest.Projects) need PresentationCore and are only built.
    [Collection("BannerZest temp folder")]
    public class BannerZestModulesTests
    {
        [Fact]
        public void SelectedProjectIsFollowedAndReleased()
        {
            EventAggregator aggregator = new EventAggregator();
            PublishViewModel viewModel = new PublishViewModel(aggregator);
            Assert.False(viewModel.PublishingIsInProgress);

            FakePublish first = new FakePublish();
            Project project = new Project(new Dictionary<string, ITheme>()) { Publish = first };
            // Publishing the project as the selection is what makes the view model take it up; the
            // counts of exactly 1 below also catch a handler added twice.
            aggregator.GetEvent<SelectEvent<IProject>>().Publish(project);

            Assert.Same(project, viewModel.Project);
            Assert.Equal(1, first.StartPublishingHandlers);
            Assert.Equal(1, first.PublishingCompletedHandlers);

            // Only "Calculate" sizes the banner; any other action is ignored.
            aggregator.GetEvent<ActionEvent<IPublish>>().Publish(new ActionMessage<IPublish> { Type = "Calculate", Param = first });
            aggregator.GetEvent<ActionEvent<IPublish>>().Publish(new ActionMessage<IPublish> { Type = "Publish", Param = first });
            Assert.Equal(1, first.Sizings);

            // A media change cancels the publishing under way.
            project.Medias.Add(new Zennevia.MediaManager.IO.Media());
            // Medias belongs to the project, not to the publish object, so this count shows that
            // the view model watches the project's collection and calls CancelPublishingAsynch
            // once for the one addition.
            Assert.Equal(1, first.Cancels);

            first.Location = LocationEnum.Network;
            // FakePublish never raises PropertyChanged, so IsNetworkLocation being true shows that
            // the view model reads Location from the publish object when asked. Setting
            // IsLocalLocation writes through the other way.
            Assert.True(viewModel.IsNetworkLocation);
            viewModel.IsLocalLocation = true;
            Assert.Equal(LocationEnum.Local, first.Location);

            // Another selection lets go of the first project.
            aggregator.GetEvent<SelectEvent<IProject>>().Publish(null);
            // Both handlers must be gone; a count left at 1 would let the released publish object
            // still reach the view model.
            Assert.Equal(0, first.StartPublishingHandlers);
            Assert.Equal(0, first.PublishingCompletedHandlers);
            // After release, neither a media change nor a Calculate naming the old publish object
            // may reach it, so Cancels and Sizings stay at 1.
            project.Medias.Clear();
            aggregator.GetEvent<ActionEvent<IPublish>>().Publish(new ActionMessage<IPublish> { Type = "Calculate", Param = first });
            Assert.Equal(1, first.Cancels);
            Assert.Equal(1, first.Sizings);
            Assert.False(viewModel.PublishingIsInProgress);
        }

        /// <summary>
        /// Only the two counters and the two events do anything here; every other member is an
        /// inert property or an empty method, and PropertyChanged discards its handlers, so no
        /// change notification is ever raised.
        /// </summary>
        private class FakePublish : IPublish
        {
            public int Sizings, Cancels;

            public event CancelEventHandler PublishingCompleted;
            public event EventHandler StartPublishing;
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

            /// <summary>
            /// GetInvocationList has one entry per subscribed delegate, so a handler added twice
            /// counts 2; an event field that is null after its last removal counts 0.
            /// </summary>
            public int PublishingCompletedHandlers { get { return PublishingCompleted == null ? 0 : PublishingCompleted.GetInvocationList().Length; } }
            public int StartPublishingHandlers { get { return StartPublishing == null ? 0 : StartPublishing.GetInvocationList().Length; } }

            public void SizingBannerAsynch() { Sizings++; }
            public void CancelPublishingAsynch() { Cancels++; }

            public string AbsoluteLocalPath { get { return null; } }
            public string AbsoluteNetworkPath { get { return null; } }
            public bool AlternativeBanner { get; set; }
            public string BannerSize { get; set; }
            public bool CanCompressMedias { get; set; }
            public bool CanPublish { get; set; }
            public bool CanShowBanner { get; set; }
            public bool ConvertImage { get; set; }
            public string HtmlCode { get; set; }
            public string HtmlCodeWithoutJavascript { get; set; }
            public int ImageQuality { get; set; }
            public string ImageType { get; set; }
            public string LastPublication { get; set; }
            public string LocalPath { get; set; }
            public LocationEnum Location { get; set; }
            public string MediasExtension { get; set; }
            public int MediasSize { get; set; }
            public MediasViewerType MediasViewer { get; set; }
            public string NetworkPath { get; set; }
            public double Progress { get; set; }
            public double ProgressMaximum { get; set; }
            public string ProgressMessage { get; set; }
            public double ProgressMinimum { get; set; }
            public IProject PublishedProject { get; set; }
            public bool PublishingIsInProgress { get; set; }
            public string PublishingStatus { get; set; }
            public IServer Server { get; set; }
            public bool ShowMadeByZennevia { get; set; }
            public string SoundPath { get; set; }
            public bool SwfStandAlone { get; set; }
            public TargetURLEnum TargetUrl { get; set; }
            public ObservableCollection<IWarning> Warnings { get; set; }
            public void CancelSizingBannerAsynch() { }
            public void CheckBannerAsynch() { }
            public void PublishBanner() { }
            public void PublishBannerAsynch() { }
            public void ShowBanner() { }
            public object Clone() { return this; }
        }
    }
}
