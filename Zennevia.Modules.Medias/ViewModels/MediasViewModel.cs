/*
 * Holds the ordered media list shown in the media panel and keeps one item selected as the list
 * changes. The collection arrives through a LoadedEvent and replaces the old one wholesale. Its
 * CollectionChanged handler updates the empty flag and picks a new selection, and the
 * SelectedMedia setter publishes each selection as a SelectEvent. Next and Previous step through
 * the list with wrap-around, and they are triggered by "Next" and "Previous" action events; the Up
 * and Down commands reorder the list the same way. A chosen audio file is published as a path
 * string, and the current audio comes back through AudioChangedEvent, which drives CanAddAudio.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zennevia.Composite.Infrastructure;
using Zennevia.Modules.Medias.Properties;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls;
using Zennevia.Wpf.MVVM;

using Microsoft.Win32;
using Microsoft.Practices.Composite.Events;
using Zennevia.MediaManager.IO;

namespace Zennevia.Modules.Medias.ViewModels
{
    public class MediasViewModel : BaseViewModel, IMediasViewModel
    {
        private IEventAggregator _eventAggregator = null;
        private ObservableCollection<IMedia> _mediasList = new ObservableCollection<IMedia>();
        private ICommand _deleteMediaCommand;
        private ICommand _selectMediaCommand;
        private ICommand _deleteAudioFileCommand;
        private IMedia _selectedMedia;
        /// <summary>
        /// Position of the last non-null selection. When the selected item leaves the list, the
        /// setter selects whatever now sits at this position.
        /// </summary>
        private int _lastIndex;
        private ICommand _changeAudioFileCommand;
        private bool _canAddAudio = true;
        private IMedia _audio;

        /// <summary>
        /// The view raises this routed command for a media item; its handler publishes a "Crop"
        /// action and selects the item.
        /// </summary>
        public static RoutedUICommand MediaActionCommand = new RoutedUICommand("MediaActionCommand", "MediaActionCommand", typeof(MediasViewModel));
        /// <summary>
        /// Routed command that opens a media item's file with the program associated with it.
        /// </summary>
        public static RoutedUICommand OpenActionCommand = new RoutedUICommand("OpenActionCommand", "OpenActionCommand", typeof(MediasViewModel));

        private ICommand _wipeCommand;
        private ICommand _upCommand;
        private ICommand _downCommand;

        public ICommand UpCommand
        {
            get
            {
                // Moves the selected item one place toward the front, and the first item wraps to
                // the end. With 4 items, index 2 moves to 1 and index 0 moves to 3. The selection
                // does not change, so no SelectEvent is published.
                return _upCommand = _upCommand ?? new DelegateCommand(() =>
                {
                    if (this.SelectedMedia != null)
                    {
                        int index = this.Medias.IndexOf(this.SelectedMedia);
                        this.Medias.Move(index, (index == 0) ? this.Medias.Count - 1 : (index - 1) % this.Medias.Count);
                    }
                });
            }
        }

        public ICommand DownCommand
        {
            get
            {
                return _downCommand = _downCommand ?? new DelegateCommand(() =>
                {
                    if (this.SelectedMedia != null)
                    {
                        int index = this.Medias.IndexOf(this.SelectedMedia);
                       
                        // Moves the selected item one place toward the back, and the last item
                        // wraps to the front: index 3 of 4 gives (3 + 1) % 4 = 0.
                        this.Medias.Move(index, (index + 1) % this.Medias.Count);
                    }
                });
            }
        }

        public ICommand WipeCommand
        {
            get
            {
                return _wipeCommand = _wipeCommand ?? new DelegateCommand(() =>
                                                                              {

                                                                                  // Asks for confirmation only when there is something
                                                                                  // to clear. Clear raises CollectionChanged, which
                                                                                  // marks the list empty and publishes a null
                                                                                  // selection.
                                                                                  if (Medias != null && Medias.Count > 0)
                                                                                  {
                                                                                      TaskDialogResult result = TaskDialog.Show(Application.Current.MainWindow, Properties.Resources.Clean, Properties.Resources.WantToClean, null, null, null, TaskDialogButton.YesNo, TaskDialogResult.Yes);
                                                                                      if (result == TaskDialogResult.Yes)
                                                                                      {
                                                                                          Medias.Clear();
                                                                                      }
                                                                                  }

                                                                              });
            }
            set
            {
                _wipeCommand = value;
            }
        }

        private bool _isMediasListEmpty = true;

        /// <summary>
        /// Both the Medias setter and the collection-change handler update this flag, so it follows
        /// in-place changes as well as replacement of the whole list.
        /// </summary>
        public bool IsMediasListEmpty
        {
            get { return _isMediasListEmpty; }
            set
            {
                _isMediasListEmpty = value;
                OnNotifyPropertyChanged(() => IsMediasListEmpty);
            }
        }


        /// <summary>
        /// Subscribes to the loading, audio and action events. It then binds the Delete, open and
        /// crop routed commands twice: as class-level bindings for this type and in the instance's
        /// CommandBindings.
        /// </summary>
        public MediasViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<LoadedEvent<ObservableCollection<IMedia>>>().Subscribe(MediasLoaded);
            _eventAggregator.GetEvent<AudioChangedEvent<IMedia>>().Subscribe(AudioChanged);
            _eventAggregator.GetEvent<ActionEvent<IMedia>>().Subscribe(OnAction);

            CommandBinding deleteBinding = new CommandBinding(ApplicationCommands.Delete, DeleteExecuted);
            CommandManager.RegisterClassCommandBinding(typeof(MediasViewModel), deleteBinding);
            CommandBindings.Add(deleteBinding);

            CommandBinding openBinding = new CommandBinding(OpenActionCommand, OpenExecuted);
            CommandManager.RegisterClassCommandBinding(typeof(MediasViewModel), openBinding);
            CommandBindings.Add(openBinding);

            CommandBinding cropBinding = new CommandBinding(MediaActionCommand, MediaActionExecuted);
            CommandManager.RegisterClassCommandBinding(typeof(MediasViewModel), cropBinding);
            CommandBindings.Add(cropBinding);
        }

        public ICommand ChangeAudioFileCommand
        {
            get { return _changeAudioFileCommand = _changeAudioFileCommand ?? new DelegateCommand(ChangeAudioFile); }
            set { _changeAudioFileCommand = value; }
        }

        public ICommand DeleteMediaCommand
        {
            // Always executable; the command parameter is the item to remove.
            get { return _deleteMediaCommand = _deleteMediaCommand ?? new DelegateCommand<IMedia>(DeleteMedia, s => true); }
            set { _deleteMediaCommand = value; }
        }

        public ICommand DeleteAudioFileCommand
        {
            get { return _deleteAudioFileCommand = _deleteAudioFileCommand ?? new DelegateCommand(DeleteAudioFile); }
            set { _deleteAudioFileCommand = value; }
        }

        public ICommand SelectMediaCommand
        {
            get { return _selectMediaCommand = _selectMediaCommand ?? new DelegateCommand<IMedia>(SelectMedia, s => true); }
            set { _selectMediaCommand = value; }
        }

        public IMedia Audio
        {
            get { return _audio; }
            set
            {
                // Adding audio is allowed only when there is no audio or its AbsolutePath is
                // empty.
                _audio = value;

                if (_audio == null || string.IsNullOrEmpty(_audio.AbsolutePath))
                {
                    CanAddAudio = true;
                }
                else
                    CanAddAudio = false;

                OnNotifyPropertyChanged(() => Audio);
            }
        }
       
        public IMedia SelectedMedia
        {
            get { return _selectedMedia; }
            // A non-null value becomes the selection, records its index, and is published even if
            // it has not changed. A null value asks the setter to repair the selection, and it
            // acts only when the current item is no longer in the list. It then takes the item now
            // at the remembered index, wrapping around. Removing index 2 of 5 selects the new item
            // 2, removing index 4 of 5 gives 4 % 4 = 0 (the first item), and an empty list
            // publishes null.
            set
            {
                if (value != null)
                {
                    _selectedMedia = value;
                    _lastIndex = Medias.IndexOf(_selectedMedia);
                    OnNotifyPropertyChanged(() => SelectedMedia);
                    _eventAggregator.GetEvent<SelectEvent<IMedia>>().Publish(_selectedMedia);
                }
                else
                {
                    if (Medias!=null&&!Medias.Contains(_selectedMedia))
                    {
                        if (Medias.Count > 0)
                            _selectedMedia = Medias[(_lastIndex)%Medias.Count];
                        else
                            _selectedMedia = null;

                        OnNotifyPropertyChanged(() => SelectedMedia);
                        _eventAggregator.GetEvent<SelectEvent<IMedia>>().Publish(_selectedMedia);
                    }

                }
            }
        }

        public bool CanAddAudio
        {
            get
            {
                return _canAddAudio;
            }
            set
            {
                _canAddAudio = value;
                OnNotifyPropertyChanged(() => CanAddAudio);
            }
        }

        /// <summary>
        /// Clears the local audio and publishes a null path, so listeners drop their audio as well.
        /// </summary>
        private void DeleteAudioFile()
        {
            Audio = null;
            _eventAggregator.GetEvent<AudioChangedEvent<string>>().Publish(null);
            CanAddAudio = true;
        }

        private void ChangeAudioFile()
        {
            // The first time, this falls back to the user's Music folder. After that it reuses the
            // folder of the last chosen file, which is saved in settings.
            if (string.IsNullOrEmpty(Settings.Default.AudioFolder))
            {
                Settings.Default.AudioFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            }

            OpenFileDialog dlg = new OpenFileDialog { DefaultExt = ".mp3", Filter = "MP3(.mp3)|*.mp3", InitialDirectory = Settings.Default.AudioFolder };

            // ShowDialog returns bool?, so cancelling and closing the dialog are treated alike,
            // and both re-enable adding.
            if (dlg.ShowDialog(Application.Current.MainWindow) == true)
            {
                string filename = dlg.FileName;
                // The chosen path goes out as a string event; the Audio property is set later,
                // through AudioChanged.
                _eventAggregator.GetEvent<AudioChangedEvent<string>>().Publish(filename);
                CanAddAudio = false;
                Settings.Default.AudioFolder = Path.GetDirectoryName(filename);
                Settings.Default.Save();
            }
            else
            {
                CanAddAudio = true;
            }
        }

        /// <summary>
        /// Selects the next item, wrapping from last to first (index 2 of 3 gives 0). With no
        /// selection it starts at the first item, and on an empty list it does nothing.
        /// </summary>
        public void Next()
        {
            if (_selectedMedia != null)
            {
                if (Medias != null && Medias.Count > 0)
                {
                    int index = Medias.IndexOf(_selectedMedia);
                    SelectedMedia = Medias[(index + 1) % Medias.Count];
                }
            }
            else
            {
                if (Medias != null && Medias.Count > 0)
                    SelectedMedia = Medias[0];
            }
        }

        /// <summary>
        /// Mirror of Next: the first item is mapped to Count, so (3 - 1) % 3 = 2 selects the last
        /// of three items.
        /// </summary>
        public void Previous()
        {
            if (_selectedMedia != null)
            {
                if (Medias != null && Medias.Count > 0)
                {
                    int index = Medias.IndexOf(_selectedMedia);
                    if (index == 0)
                        index = Medias.Count;
                    SelectedMedia = Medias[(index - 1) % Medias.Count];
                }
            }
            else
            {
                if (Medias != null && Medias.Count > 0)
                    SelectedMedia = Medias[0];
            }
        }

        public ObservableCollection<IMedia> Medias
        {
            get
            {
                return _mediasList;
            }
            private set
            {
                _mediasList = value;
                if (_mediasList != null && _mediasList.Count > 0)
                {
                    IsMediasListEmpty = false;
                }
                else
                    IsMediasListEmpty = true;

                OnNotifyPropertyChanged(() => Medias);
            }
        }

        protected void SelectMedia(IMedia media)
        {
            SelectedMedia = media;
        }

        protected void DeleteMedia(IMedia media)
        {
            // Locks on the collection instance. The removal raises CollectionChanged, which moves
            // the selection if the removed item was the selected one.
            lock (Medias) { 
            Medias.Remove(media);
        }
        }

        void DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteMedia(e.Parameter as IMedia);
        }

        /// <summary>
        /// A parameter that is not an IMedia does nothing. Any exception from starting the process
        /// is discarded.
        /// </summary>
        void OpenExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IMedia media = e.Parameter as IMedia;

                if (media != null)
                    Process.Start(media.File.AbsolutePath);   
            }
            catch (Exception)
            {
                
               
            }
       
        }

        void MediaActionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is forwarded unchanged in the Crop message and then selected. A
            // parameter that is not an IMedia becomes a null selection request instead.
            _eventAggregator.GetEvent<ActionEvent<object>>().Publish(new ActionMessage<object>{Type = "Crop",Param=e.Parameter});
            SelectedMedia = e.Parameter as IMedia;
        }

        protected void AudioChanged(IMedia audio)
        {
            Audio = audio;
        }

        protected void MediasLoaded(ObservableCollection<IMedia> mediasList)
        {
            // The previous collection no longer drives this view model.
            if (Medias != null)
                Medias.CollectionChanged -= Medias_CollectionChanged;
            // Assigning through the setter also refreshes IsMediasListEmpty and notifies bindings.
            Medias = mediasList;

            if (Medias != null)
            {
                // Removing the handler before adding it keeps a single subscription even when the
                // same collection is loaded twice.
                Medias.CollectionChanged -= Medias_CollectionChanged;
                Medias.CollectionChanged += Medias_CollectionChanged;
            }
        }

        void Medias_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Medias != null && Medias.Count > 0)
                IsMediasListEmpty = false;
            else
                IsMediasListEmpty = true;

            // When nothing is selected, the first of the added items is selected. Every other
            // change sends a null request, which the setter ignores while the selected item is
            // still in the list.
            if (e.NewItems != null && SelectedMedia == null)
                SelectedMedia = e.NewItems[0] as IMedia;
            else
                SelectedMedia = null;

        }


        protected void OnAction(ActionMessage<IMedia> actionMessage)
        {
            // Only the "Next" and "Previous" types are handled; all other types are ignored.
            if (actionMessage.Type == "Next")
            {
                Next();
            }
            if (actionMessage.Type == "Previous")
            {
                Previous();
            }   
        }
    }
}
