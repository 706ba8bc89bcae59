/*
 * Builds a browsable list of project templates by reading every template.xml found under two
 * folders and turning each template's relative file names into absolute paths. The templates sit
 * in an observable Templates collection, and its default collection view filters them by
 * SearchText, FilterSize, FilterCategory and TemplateType. The filter is only re-run when Search
 * refreshes the view. When the collection raises CollectionChanged, the size and category choice
 * lists are rebuilt. StopProcessCommand cancels the previous thumbnail job and starts a background
 * task that loads thumbnails for the visible range. Selecting a template updates the preview
 * browser, and OpenCommand publishes an open event through the event aggregator.
 */
using Zennevia.Composite.Infrastructure;
using Zennevia.Deployment;
using Zennevia.Flash;
using Zennevia.MediaManager.IO.Shell;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.WebBrowser.ViewModels;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    [ComVisible(true)]
    public class TemplatesViewModel:ITemplatesViewModel,INotifyPropertyChanged
    {
        /// <summary>
        /// Templates without an AbsolutePath are ignored. Otherwise Image, ProjectFile and SwfFile
        /// are joined onto that folder, so folder C:\T\a with Image "thumb.png" becomes
        /// C:\T\a\thumb.png.
        /// </summary>
        public void AddTemplate(Template template)
        {
            if (!string.IsNullOrEmpty(template.AbsolutePath))
            {
                if(!string.IsNullOrEmpty(template.Image))
                    template.Image = Path.Combine(template.AbsolutePath, template.Image);
                if (!string.IsNullOrEmpty(template.ProjectFile))
                    template.ProjectFile = Path.Combine(template.AbsolutePath, template.ProjectFile);               
                if (!string.IsNullOrEmpty(template.SwfFile))
                    template.SwfFile = Path.Combine(template.AbsolutePath, template.SwfFile);

                // A template that Contains reports as already present is overwritten at its
                // existing index instead of being appended. This raises a Replace change rather
                // than an Add.
                if (!Templates.Contains(template))
                {
                    Templates.Add(template);
                }
                else
                {
                    var index = Templates.IndexOf(template);
                    Templates[index] = template;
                }

            }            
        }

        public void LoadTemplates(string rootPath)
        {
            new DirectoryInfo(rootPath);
            if (Directory.Exists(rootPath))
            {
                // The search is recursive, so each folder below rootPath that holds a template.xml
                // yields one template. A missing rootPath simply loads nothing.
                foreach (var templateFile in Directory.GetFiles(rootPath, "template.xml", SearchOption.AllDirectories))
                {
                    using (var stream = File.OpenRead(templateFile))
                    using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        // A file that fails to deserialize throws out of LoadTemplates, and from
                        // the constructor that exception is logged and rethrown.
                        var template = templateSerializer.Deserialize(reader) as Template;
                        // The folder that holds template.xml becomes the base against which
                        // AddTemplate resolves the template's relative file names.
                        template.AbsolutePath = Path.GetDirectoryName(templateFile);
                        AddTemplate(template);
                    }
                }
            }
        }

        private ObservableCollection<Template> _templates;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// One serializer instance is reused for every template.xml file.
        /// </summary>
        private XmlSerializer templateSerializer = new XmlSerializer(typeof(Template));
        /// <summary>
        /// This is the default view of Templates and carries the filter installed in the
        /// constructor.
        /// </summary>
        private ICollectionView _filesCollectionView;
        private string _filterCategory;
        private Size _filterSize;

        public TemplatesViewModel(IEventAggregator eventAggregator)
        {
            try
            {
                // The filter defaults are set before any template is loaded so that the filter and
                // InitListBox start from known values.
                TemplateType = TemplateTypeEnum.All;
				
                FilterSize = Size.Empty;
                FilterCategory = AllCategories;
                // The built-in folder is loaded first and the application-data folder second. A
                // template from the second folder that matches one from the first therefore
                // replaces it.
                LoadTemplates(ProjectViewModel.TemplateDir);
                LoadTemplates(Path.Combine(AppDeployment.ApplicationDataFolder, "Templates"));
                WebBrowserViewModel = new WebBrowserPreviewModel(eventAggregator);
                WebBrowserViewModel.Source = string.Format("file://{0}/html/preview.html",AppDeployment.ApplicationDataFolder);

                _eventAggregator = eventAggregator;

                // GetDefaultView returns the view shared by everything bound to this collection
                // instance, so the filter below applies to all those bindings.
                _filesCollectionView = CollectionViewSource.GetDefaultView(Templates);
                _filesCollectionView.Filter = obj =>
                    {
                        // Objects that are not templates are never filtered out.
                        bool searchResult = true;
                        var currentTemplate = obj as Template;
                        if (currentTemplate != null)
                        {
                            lock (currentTemplate)
                            {
                                if (!string.IsNullOrEmpty(SearchText))
                                {
                                    // The match is a case-insensitive substring test, so the name
                                    // "Brochure" matches the search text "ROCH".
                                    searchResult = currentTemplate.Name.ToLower().Contains(SearchText.ToLower());
                                }

                                if (!FilterSize.IsEmpty)
                                {
                                    // Each later test is combined with &=, so a template has to
                                    // pass every active criterion.
                                    searchResult &= currentTemplate.Size == FilterSize;
                                }

                                // Choosing the AllCategories entry turns the category test off.
                                if (!string.IsNullOrEmpty(FilterCategory) && !FilterCategory.Equals(AllCategories))
                                {
                                    if (!string.IsNullOrEmpty(currentTemplate.Category))
                                    {
                                        searchResult &= currentTemplate.Category.Equals(FilterCategory);
                                    }
                                    else
                                    {
                                        // When a specific category is selected, a template with no
                                        // category is always hidden.
                                        searchResult = false;
                                    }
                                }

                                // TemplateTypeEnum.All matches neither case and leaves the result
                                // unchanged.
                                switch (TemplateType)
                                {
                                    case TemplateTypeEnum.User:
                                        searchResult &= currentTemplate.IsCustom;
                                        break;
                                    case TemplateTypeEnum.Default:
                                        searchResult &= !currentTemplate.IsCustom;
                                        break;
                                }

                            }
                        }
                        return searchResult;
                    };

                    // The handler is attached only after both folders are loaded, so loading does
                    // not rebuild the lists once per template. InitListBox then runs once
                    // explicitly.
                    Templates.CollectionChanged += Templates_CollectionChanged;
                    InitListBox();
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " " + ex.StackTrace);
                // A bare throw rethrows the exception with its original stack trace after it has
                // been logged.
                throw;
            }
        }

        /// <summary>
        /// For example, template sizes 800x600, 800x600 and 1024x768 give Sizes [800x600, 1024x768,
        /// Empty]. Size.Empty always comes last and stands for "any size". Each list is assigned
        /// anew, so its PropertyChanged notification refreshes bound controls.
        /// </summary>
        private void InitListBox()
        {
            //Init list sizes
            var sizes = Templates.Where(t => t.Size != Size.Empty).Select(t => t.Size).Distinct();
            Sizes = new ObservableCollection<Size>(sizes);
            Sizes.Add(Size.Empty);

            // If the selected size is no longer offered after a rebuild, the size filter falls
            // back to Empty. The second condition only rewrites a value that is already Empty.
            if (!Sizes.Contains(FilterSize) || FilterSize.IsEmpty)
            {
                FilterSize = Size.Empty;
            }

            //Init list categories
            var categories = Templates.Where(t => !string.IsNullOrEmpty(t.Category)).Select(t => t.Category).Distinct();
            Categories = new ObservableCollection<string>(categories);
            Categories.Add(AllCategories);

            // The same fallback applies to categories, using the AllCategories entry.
            if (!Categories.Contains(FilterCategory) || FilterCategory == AllCategories)
            {
                FilterCategory = AllCategories;
            }
        }

        /// <summary>
        /// This handler runs on every change to the collection made after the constructor,
        /// including removals done by RemoveCommand.
        /// </summary>
        void Templates_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            InitListBox();
        }

        public string FilterCategory
        {
            get { return _filterCategory; }
            // Setting this property does not refresh TemplatesView. The new value takes effect the
            // next time the view is refreshed, for example through Search.
            set
            {
                _filterCategory = value;
                PropertyChanged.Notify(() => FilterCategory);
            }
        }

        public Size FilterSize
        {
            get { return _filterSize; }
            set
            {
                _filterSize = value;
                PropertyChanged.Notify(() => FilterSize);
            }
        }

        private ObservableCollection<string> _categories;
        public ObservableCollection<string> Categories
        {
            // The list is created empty on first read, so bindings never see null before
            // InitListBox assigns it.
            get { if (_categories == null) { _categories = new ObservableCollection<string>(); } return _categories; }
            set { _categories = value; PropertyChanged.Notify(() => Categories); }
        }

        private ObservableCollection<Size> _sizes;
        public ObservableCollection<Size> Sizes
        {
            get { if (_sizes == null) { _sizes = new ObservableCollection<Size>(); } return _sizes; }
            set { _sizes = value; PropertyChanged.Notify(() => Sizes); }
        }

        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // CanExecute rejects only the empty string; null is still allowed.
                    _searchCommand = new DelegateCommand<string>(Search, x => x != string.Empty);
                }
                return _searchCommand;
            }
            set { _searchCommand = value; }
        }

        /// <summary>
        /// The argument is not used, because the filter reads the SearchText property instead. The
        /// refresh is queued at ApplicationIdle so that higher-priority dispatcher work, such as
        /// pending input, runs first.
        /// </summary>
        public void Search(string searchText)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                if (_filesCollectionView != null) _filesCollectionView.Refresh();
            }));
        }

        private ICommand _removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    _removeCommand = new DelegateCommand<Template>(t =>
                        {
                            // Only custom templates can be removed. The template's whole folder is
                            // deleted recursively before it leaves the list.
                            if (t.IsCustom)
                            {
                                if (Directory.Exists(t.AbsolutePath))
                                {
                                    Directory.Delete(t.AbsolutePath, true);

                                    // This removal raises CollectionChanged, which rebuilds the
                                    // size and category lists. If the folder no longer exists, the
                                    // template stays in the list.
                                    this.Templates.Remove(t);
                                }
                            }
                        });
                }
                return _removeCommand;
            }
            set { _removeCommand = value; }
        }

        public ICollectionView TemplatesView
        {
            get { return _filesCollectionView; }
        }
        /// <summary>
        /// Loads the thumbnail synchronously on the calling thread and stores it on the template.
        /// </summary>
        protected Template LoadTemplate(Template t)
        {
            var shellFile = ShellFactory.Factory.CreateFile(t.Image);
            t.ImageSource = shellFile.Thumbnail.BitmapSource;

            return t;
        }

        /// <summary>
        /// These are positions in the filtered view, not in Templates, and StopProcessCommand reads
        /// them. A FirstVisibleItem of -1 means no item is visible.
        /// </summary>
        public int FirstVisibleItem { get; set; }
        public int LastVisibleItem { get; set; }
        
        /// <summary>
        /// This source is replaced every time StopProcessCommand runs, so only the newest
        /// background task holds a token that has not been cancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        
        private ICommand _stopProcessCommand;
        public ICommand StopProcessCommand
        {
            get
            {
                if (_stopProcessCommand == null)
                {
                    _stopProcessCommand = new DelegateCommand(() =>
                    {
                        // The old source is cancelled before the new one is created, so the
                        // running task sees the cancellation at its next check. The token passed
                        // to StartNew is read after the replacement, so it comes from the new
                        // source.
                        cancellationTokenSource.Cancel();
                        cancellationTokenSource = new CancellationTokenSource();
                        Task.Factory.StartNew((state) =>
                        {
                            var cancelToken = (CancellationToken)state;

                            //Wait if scrolling is finished
                            Thread.Sleep(50); 

                            //Stop task if another thread scroll again
                            if (cancelToken.IsCancellationRequested) return;


                            var myTemplates = new List<Template>();

                            //First get items on screen with some randomness
                            if (LastVisibleItem >= FirstVisibleItem && FirstVisibleItem != -1)
                            {
                                // For example, FirstVisibleItem 3 and LastVisibleItem 6 give
                                // positions 3, 4, 5 and 6, taken in a shuffled order.
                                var orderedItems = Enumerable.Range(FirstVisibleItem, LastVisibleItem - FirstVisibleItem + 1)
                                                             .OrderBy(n => n * n * (new Random()).Next());
                                foreach (var index in orderedItems)
                                {
                                    Template t = null;
                                    // The view has to be read on the UI thread, so each position
                                    // is fetched through a synchronous Invoke. Calling
                                    // MoveCurrentToPosition also moves the shared view's current
                                    // item.
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (_filesCollectionView.MoveCurrentToPosition(index))
                                        {
                                            t = _filesCollectionView.CurrentItem as Template;
                                            myTemplates.Add(t);
                                        }
                                    }));

                                }
                            }

                            //Then load the images of these items if necessary
                            foreach (var t in myTemplates)
                            {
                                // Cancellation is checked before each thumbnail, so a newer
                                // request stops the remaining loads.
                                if (cancelToken.IsCancellationRequested) return;

                                // Templates that already have an ImageSource are skipped, so each
                                // thumbnail is loaded at most once.
                                if (t != null && t.ImageSource == null)
                                {
                                    if (File.Exists(t.Image))
                                    {
                                        var shellFile = ShellFactory.Factory.CreateFile(t.Image);
                                        var image = shellFile.Thumbnail.BitmapSource;
                                        // The bitmap is created on a worker thread. It is frozen
                                        // so that the UI thread can use it.
                                        image.Freeze();

                                        Application.Current.Dispatcher.Invoke(
                                            new Action(() => { t.ImageSource = image; })); //Update screen with image
                                    }
                                    else
                                    {
                                        // When the image file is missing, a fallback image
                                        // packaged with the assembly is shown instead. It is
                                        // frozen for the same cross-thread reason.
                                        var img = new BitmapImage();
                                        img.BeginInit();
                                        img.UriSource = new Uri("pack://application:,,,/Zennevia.Modules.RendaLin.Projects;component/Images/template.jpg");
                                        img.EndInit();
                                        img.Freeze();
                                        Application.Current.Dispatcher.Invoke(
                                            new Action(() => { t.ImageSource = img; })); //Update screen with default image
                                    }
                                }
                            }
                        }, cancellationTokenSource.Token);
                    });
                }
                return _stopProcessCommand;
            }
            set { _stopProcessCommand = value; }
        }
        private ICommand _takeSnapShotCommand;

        
        public ICommand TakeSnapShotCommand
        {
            // The given image becomes the selected template's thumbnail. This requires
            // SelectedItem to be set.
            get { return _takeSnapShotCommand ?? (_takeSnapShotCommand = new DelegateCommand<ImageSource>((img) => { this.SelectedItem.ImageSource = img; })); }
            set { _takeSnapShotCommand = value; }
        }
        private string _searchText;

        
        public string SearchText
        {
            get { return _searchText; }
            set 
            { 
                // PropertyChanged is raised only when the text actually changes. The view is still
                // refreshed only by Search.
                if (value != _searchText)
                {
                    _searchText = value; 
                    PropertyChanged.Notify(() => SearchText);
                }
            }
        }

		/// <summary>
		/// When this is set, OpenCommand resets its Index to 0 and marks the dialog result as true
		/// before publishing.
		/// </summary>
		public ICreateWindowViewModel Parent { get; set; }

        private IWebBrowserViewModel _webBrowserViewModel;
        public IWebBrowserViewModel WebBrowserViewModel
        {
            get { return _webBrowserViewModel; }
            set { _webBrowserViewModel = value; PropertyChanged.Notify(() => WebBrowserViewModel); }
        }

        private Template _selectedItem;
        public Template SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                 _selectedItem = value;
                // Backslashes in the swf path become forward slashes before the path, name and
                // size go to the preview. The cast requires WebBrowserViewModel to be a
                // WebBrowserPreviewModel. Clearing the selection leaves the preview unchanged.
                if(_selectedItem != null)
                        ((WebBrowserPreviewModel)WebBrowserViewModel).UpdatePreview(_selectedItem.SwfFile.Replace("\\", "/"), _selectedItem.Name, _selectedItem.Size.Width, _selectedItem.Size.Height);
            }
        }

        public ObservableCollection<Template> Templates
        {
            // The collection is created on first read. The constructor's CollectionChanged handler
            // and TemplatesView stay attached to the instance that existed during construction.
            get{ if (_templates == null) _templates = new ObservableCollection<Template>(); return _templates; }
            set { _templates = value; }
        }

        private ICommand _openCommand;
        public ICommand OpenCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    _openCommand = new DelegateCommand<string>((filePath) =>
                    {
                        if (Parent != null)
                        {
                            Parent.Index = 0;
                            Parent.NewProjectWindowDialogResult = true;
                        }

                        // The file path is the event's only parameter, and subscribers of
                        // OpenEvent decide what to open.
                        _eventAggregator.GetEvent<OpenEvent>().Publish(new OpenAction() { Action = OpenActionEnum.OnlyFlippingBook, Params = new object[] { filePath } });
                    });
                }
                return _openCommand;
            }
            set { _openCommand = value; }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        /// <summary>
        /// This localized text acts as the "no category filter" marker in Categories and in the
        /// filter.
        /// </summary>
        public string AllCategories = Properties.Resources.AllCategories;

        private List<TemplateType> _templatesTypes;
        public List<TemplateType> TemplatesTypes
        {
            get
            {
                if (_templatesTypes == null)
                {
                    // The three choices are built once, each pairing a localized label with its
                    // TemplateTypeEnum value.
                    _templatesTypes = new List<TemplateType>()
                    {
                        new TemplateType(){  Name = Properties.Resources.User, Type = TemplateTypeEnum.User},
                        new TemplateType(){  Name = Properties.Resources.Default, Type = TemplateTypeEnum.Default},
                        new TemplateType(){  Name = Properties.Resources.AllTypes, Type = TemplateTypeEnum.All}
                      };
                }
                return _templatesTypes;
            }

        }
        /// <summary>
        /// This property raises no change notification. A new value is applied only when the view
        /// is next refreshed.
        /// </summary>
        public TemplateTypeEnum TemplateType { get; set; }

    }
}
