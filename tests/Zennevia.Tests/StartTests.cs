/*
 * Checks pieces used when the application starts: command-line parsing into a Hashtable, merging
 * of menu entries published through an event aggregator, and the projects manager's bookkeeping of
 * open projects. The menu test builds MenuViewModel on a fresh EventAggregator, and the assertions
 * right after Publish rely on the view model handling each MenuActionEvent before Publish returns.
 * The projects test registers a private IProject in a Unity container, which ProjectsManager.New
 * resolves.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Unity;
using Xunit;
using Zennevia.Composite.Infrastructure;
using Zennevia.Deployment;
using Zennevia.Modules.Menu.ViewModels;
using Zennevia.Modules.Projects.Models;
using Zennevia.Modules.Projects.Services;

namespace Zennevia.Tests
{
    // RendaLin start: command line (Zennevia.Deployment), shared events (Zennevia.Composite.Infrastructure),
    // menu (Zennevia.Modules.Menu), projects manager (Zennevia.Modules.Projects).
    public class StartTests
    {
        /// <summary>
        /// An argument of the form /name:value becomes key /Rdl, slash included. The value is
        /// everything after the first colon, so the drive letter's colon and the space survive. An
        /// empty array gives an empty table and null gives null.
        /// </summary>
        [Theory]
        [InlineData(new[] { @"/Rdl:C:\a b.mrz" }, @"/Rdl=C:\a b.mrz")]
        [InlineData(new string[0], "")]
        [InlineData(null, null)]
        public void CommandLineIsReadAsNamedValues(string[] args, string expected)
        {
            Hashtable parsed = AppDeployment.ParseCommandLineArguments(args);

            // Entries are joined as key=value separated by spaces, so an empty table yields "" and
            // a null table stays null.
            Assert.Equal(expected, parsed == null ? null : string.Join(" ", parsed.Keys.Cast<string>().Select(key => key + "=" + parsed[key])));
        }

        [Fact]
        public void BarePathOnTheCommandLineIsRefused()
        {
            // An argument without the /name: form throws ArgumentException.
            Assert.Throws<ArgumentException>(() => AppDeployment.ParseCommandLineArguments(new[] { @"C:\x.mrz" }));
        }

        // The entries are built without filling their MenuItems: the menu recurses into them.
        [Fact]
        public void MenusWithTheSameIdShareOneTopItem()
        {
            EventAggregator aggregator = new EventAggregator();
            MenuViewModel menu = new MenuViewModel(aggregator);
            MenuItemData file = new MenuItemData { Id = "File", Name = "File" };
            file.MenuItems.Add(new MenuItemData { Id = "New", Name = "New" });
            file.MenuItems.Add(new MenuItemData { IsSeparator = true });
            MenuItemData view = new MenuItemData { Id = "View", Name = "View" };
            MenuItemData moreFile = new MenuItemData { Id = "File", Name = "Other" };
            moreFile.MenuItems.Add(new MenuItemData { Id = "Open", Name = "Open" });

            // The second File entry must merge into the existing File top item rather than add a
            // third one.
            foreach (MenuItemData published in new[] { file, view, moreFile })
                aggregator.GetEvent<MenuActionEvent>().Publish(published);

            Assert.Equal(new[] { "File", "View" }, menu.MenuItems.Select(item => item.Name));
            // The separator has no Id, so it shows as null. Open, from the second File entry,
            // follows New and the separator in publish order.
            Assert.Equal(new[] { "New", null, "Open" }, menu.MenuItems[0].MenuItemsViewModel.Cast<MenuItemViewModel>().Select(item => item.Id));
        }

        /// <summary>
        /// Save and Close do nothing here. Each instance gets a new Guid Id at construction, which
        /// the manager uses as its key in Projects.
        /// </summary>
        private class Project : IProject
        {
            public string FileName { get; set; }
            public string ProjectDirectory { get; set; }
            public Guid Id { get; set; } = Guid.NewGuid();
            public string Name { get; set; }

            public void Save()
            {
            }

            public void Save(string fileName)
            {
            }

            public void Close()
            {
            }
        }

        private class Manager : ProjectsManager
        {
            public Manager(IUnityContainer container)
                : base(container)
            {
            }
        }

        [Fact]
        public void ProjectsManagerKeepsTheOpenProjects()
        {
            UnityContainer container = new UnityContainer();
            container.RegisterType<IProject, Project>();
            Manager manager = new Manager(container);
            // New resolves IProject from the container, so each call yields a distinct Project.
            IProject first = manager.New();
            IProject second = manager.New();
            // IsOpen must see a FileName set after New returned.
            first.FileName = "a.mrz";

            Assert.Same(first, manager.Projects[first.Id]);
            Assert.True(manager.IsOpen("a.mrz"));
            Assert.False(manager.IsOpen("b.mrz"));

            manager.CurrentProject = first;
            // Closing the current project also clears CurrentProject.
            manager.Close(first);
            Assert.False(manager.IsOpen("a.mrz"));
            Assert.Null(manager.CurrentProject);

            second.FileName = "b.mrz";
            manager.CurrentProject = second;
            // CloseAll likewise clears CurrentProject and forgets every open file name.
            manager.CloseAll();
            Assert.False(manager.IsOpen("b.mrz"));
            Assert.Null(manager.CurrentProject);
        }
    }
}
