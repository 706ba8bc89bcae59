/*
 * Backs a new-project screen: it offers a fixed list of named banner sizes, a list of recent files
 * drawn from the shared recent-file list, and three commands that are built on first use. The New
 * and Open commands first mark the parent window's dialog result as true when a parent is set.
 * They then publish an event through the event aggregator: New sends an optional size, and Open
 * sends an OpenFile action that carries the chosen path. The template command only moves the
 * parent's Index to 1. Parent must be assigned from outside, because this class never sets it.
 */
using Zennevia.Composite.Infrastructure;
using Zennevia.IO;
using Zennevia.Patterns;
using Zennevia.Wpf.Commands;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Events;




namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    /// <summary>
    /// Pairs the bare file name shown to the user with the full path that is passed on when the
    /// file is opened.
    /// </summary>
    public class RecentFile
    {
        public string Name { get; set; }
        public string FilePath { get; set; }
    }

    /// <summary>
    /// A preset name and its pixel size, offered as a starting canvas for a new project.
    /// </summary>
    public class Banner
    {
        public string Name { get; set; }
        public Size Size { get; set; }
    }


    public class NewProjectViewModel : INewProjectViewModel
    {
        ICommand _openCommand;
        ICommand _openTemplateCommand;
        ICommand _newCommand;
        IEventAggregator _eventAggregator;
        /// <summary>
        /// Filled once in the constructor, and BannersSize hands out this same list, so any change
        /// a caller makes shows up in later reads.
        /// </summary>
        List<Banner> _bannerSize;

        public NewProjectViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Thirteen presets whose names are read from the project's resources, each size being
            // width then height, e.g. LeaderBoard is 728 wide by 90 high.
            _bannerSize = new List<Banner>()
                        {
                            new Banner(){Name = Properties.Resources.GreetingCard,
                                            Size = new Size(550,400)},
                            new Banner(){Name = Properties.Resources.SmallExtNetwork,
                                            Size = new Size(435,75)},
                            new Banner(){Name = Properties.Resources.MediumExtNetwork,
                                            Size = new Size(435,150)},
                            new Banner(){Name = Properties.Resources.LargeExtNetwork,
                                            Size = new Size(435,300)},
                            new Banner(){Name = Properties.Resources.MonsterLeaderBoard,
                                            Size = new Size(728,360)},
                            new Banner(){Name = Properties.Resources.Square,
                                            Size = new Size(250,250)},
                            new Banner(){Name = Properties.Resources.SmallSquare,
                                            Size = new Size(200,200)},
                            new Banner(){Name = Properties.Resources.LeaderBoard,
                                            Size = new Size(728,90)},
                            new Banner(){Name = Properties.Resources.MediumRectangle,
                                            Size = new Size(300,250)},
                            new Banner(){Name = Properties.Resources.LargeRectangle,
                                            Size = new Size(336,280)},
                            new Banner(){Name = Properties.Resources.Rectangle,
                                            Size = new Size(180,150)},
                            new Banner(){Name = Properties.Resources.SmallRectangle,
                                            Size = new Size(125,125)},
                            new Banner(){Name = Properties.Resources.Skyscraper,
                                            Size = new Size(120,600)},                                                    
                        };
        }

        public List<Banner> BannersSize
        {
            get { return _bannerSize; }
        }

        public IEnumerable<RecentFile> RecentProjects
        {
            get
            {
                // The empty array is the fallback, so bindings get an empty sequence instead of
                // null when no recent list exists.
                IEnumerable<RecentFile> lReturn = new RecentFile[0];
                if (Singleton<RecentFileList>.Instance.RecentFiles != null)
                {
                    // Select is lazy, so the projection reads the list each time the result is
                    // enumerated; a path C:\work\ad.proj becomes Name "ad.proj" with FilePath
                    // unchanged.
                    lReturn = Singleton<RecentFileList>.Instance.RecentFiles.Select(f => new RecentFile() { Name = Path.GetFileName(f), FilePath = f });
                }
                return lReturn;
            }
        }

        public ICommand NewCommand
        {
            get
            {
                // Created and cached on first read; the setter can replace it, and the getter then
                // returns whatever was set.
                if (_newCommand == null)
                {
                    // The Size? parameter is null when the command is invoked without a size, and
                    // it is published as it is, so subscribers must handle null.
                    _newCommand = new DelegateCommand<Size?>(size =>
                    {
                        // Without a Parent this step is skipped, but the event is still published.
                        if (Parent != null)
                            Parent.NewProjectWindowDialogResult = true;
                        _eventAggregator.GetEvent<NewEvent<Size?>>().Publish(size);
                    });
                }
                return _newCommand;
            }
            set
            {
                _newCommand = value;
            }
        }


        public ICommand OpenCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    _openCommand = new DelegateCommand<string>(filePath =>
                    {
                        if (Parent != null)
                            Parent.NewProjectWindowDialogResult = true;

                        // The path is the only element of Params, so subscribers find it at
                        // Params[0].
                        _eventAggregator.GetEvent<OpenEvent>().Publish(new OpenAction() { Action = OpenActionEnum.OpenFile, Params = new object[] { filePath } });
                    });
                }
                return _openCommand;
            }
            set
            {
                _openCommand = value;
            }
        }

        public ICommand OpenTemplateCommand
        {
            get
            {
                if (_openTemplateCommand == null)
                {
                    _openTemplateCommand = new DelegateCommand(() =>
                    {
                        // Only changes the parent's Index; no event is published and the dialog
                        // result is left alone.
                        Parent.Index = 1;
                    });
                }
                return _openTemplateCommand;
            }
            set
            {
                _openTemplateCommand = value;
            }
        }


        /// <summary>
        /// Assigned by the owning window's view model; the New and Open commands check it for null
        /// before use.
        /// </summary>
        public ICreateWindowViewModel Parent
        {
            get;
            set;
        }
        
    }
}
