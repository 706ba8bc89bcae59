/*
 * Keeps a library of images that are resized, and sometimes cropped, on one background worker
 * before they join the collection on the UI thread. Add, Insert, the indexer, SetItem,
 * AddAndResize and the crop methods each wrap their work in a TaskAction and pass it to
 * ProcessTask. ProcessTask grows the progress counters and either starts the worker or queues the
 * task. The worker's completion handler drains that queue one task at a time and counts Progress.
 * Load and SynchCrop instead do their work on the calling thread. IsBusy, Progress and
 * ItemsInProgress raise change notifications so a progress bar can follow a batch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zennevia.Collections;
using Zennevia.Events;
using Zennevia.MediaManager.IO;
using System.Linq.Expressions;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.IO;
using System.Windows;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    public class MediaCollection<T> : FilteredCollection<T>
        where T : IMedia
    {
        #region Events

        /// <summary>
        /// Both events start with an empty handler, so raising them without subscribers does not
        /// throw.
        /// </summary>
        public event EventHandler<Zennevia.Events.EventArgs<IMedia>> MediaCropped = delegate { };
        public event EventHandler<Zennevia.Events.EventArgs<IMedia>> TaskCompleted = delegate { };

        /// <summary>
        /// Casts each item to IRendaLinImage, so an item of another IMedia type throws here;
        /// returns default(T) when no LibraryId matches.
        /// </summary>
        public T GetMedia(string id)
        {            
            return this.Where(media => ((IRendaLinImage)media).LibraryId == id).FirstOrDefault();
        }

        #endregion

        #region Properties

        /// <summary>
        /// ItemsInProgress is the number of steps in the current batch and Progress is how many of
        /// them have finished; the batch is done when the two are equal.
        /// </summary>
        private int _itemsInProgress;
        private int _progress;
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnNotifyPropertyChanged(() => IsBusy);
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnNotifyPropertyChanged(() => Progress);
            }
        }

        public int ItemsInProgress
        {
            get { return _itemsInProgress; }
            set
            {
                _itemsInProgress = value;
                OnNotifyPropertyChanged(() => ItemsInProgress);
            }
        }

        #endregion

        #region Worker

        /// <summary>
        /// The single worker runs one task at a time, and _waitingQueue holds the tasks that arrive
        /// while it is busy, in arrival order.
        /// </summary>
        private STABackgroundWorker _worker = new STABackgroundWorker();
        private Queue<TaskAction<IMedia>> _waitingQueue = new Queue<TaskAction<IMedia>>();

        #endregion

        /// <summary>
        /// Each finished task adds one to Progress and starts the next queued task, so tasks never
        /// overlap; when the queue is empty the collection stops being busy and TaskCompleted is
        /// raised with null arguments. A task that failed counts as finished too, and its error is
        /// then rethrown on the dispatcher, where the application reports it.
        /// </summary>
        public MediaCollection()
        {
            _worker.DoWork += new DoWorkEventHandler((sender, e) =>
            {
                // The task's Action gets its own Param, which CropMedias leaves null since its
                // action reads the collection itself.
                TaskAction<IMedia> task = e.Argument as TaskAction<IMedia>;
                task.Action(task.Param);
            });

            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender, e) =>
            {
                Progress += 1;
                if (_waitingQueue.Count > 0)
                {
                    _worker.RunWorkerAsync(_waitingQueue.Dequeue());
                }
                else
                {
                    IsBusy = false;                    
                    TaskCompleted(this, null);
                }
                // The next task is started and the busy state updated before the error is
                // rethrown, so one failing task does not stop the queue.
                if (e.Error != null)
                {
                    ExceptionDispatchInfo.Capture(e.Error).Throw();
                }
            });
        }

        #region Private Methods

        protected void UpdateProgress()
        {
            UpdateProgress(1);
        }

        /// <summary>
        /// A new batch starts from zero only when the previous one has finished; otherwise the
        /// steps are added to it. Example: Progress 3 of ItemsInProgress 3, then count 2 gives 0 of
        /// 2; Progress 1 of 3, then count 2 gives 1 of 5.
        /// </summary>
        protected void UpdateProgress(int count)
        {
            if (Progress == ItemsInProgress)
            {
                Progress = 0;
                ItemsInProgress = 0;
            }
            ItemsInProgress += count;
            IsBusy = true;
        }

        /// <summary>
        /// The whole list counts toward progress at once. Each task goes to the worker if it is
        /// idle, and otherwise to the queue. An empty list changes nothing and leaves IsBusy as it
        /// was.
        /// </summary>
        protected void ProcessTask(List<TaskAction<IMedia>> tasks)
        {
            if (tasks.Count > 0)
            {
                UpdateProgress(tasks.Count);
                foreach (TaskAction<IMedia> task in tasks)
                {
                    if (!_worker.IsBusy)
                    {
                        _worker.RunWorkerAsync(task);
                    }
                    else
                    {
                        _waitingQueue.Enqueue(task);
                    }
                }
            }
        }

        /// <summary>
        /// The single-task form always counts one step, even when its action ends up doing nothing.
        /// </summary>
        protected void ProcessTask(TaskAction<IMedia> task)
        {
            UpdateProgress();
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync(task);
            }
            else
            {
                _waitingQueue.Enqueue(task);
            }
        }

        #endregion 

        #region Overrides

        public override void Add(T item)
        {
            // The item joins the collection only after it is resized to 1280 on the worker, so it
            // is not visible until its task runs.
            TaskAction<IMedia> task = new TaskAction<IMedia>
            {
                Action = (media) =>
                {
                    // The cast to the concrete RendaLinImage on the next line throws for any other
                    // IMedia type, before the null check below.
                    IRendaLinImage zebookMiro = media as IRendaLinImage;
                    ((RendaLinImage)media).IsSelected = true;                       
                    if(zebookMiro != null)
                    {
                        zebookMiro.Resize(1280);
                        if(Application.Current != null)
                            Application.Current.Dispatcher.Invoke(new Action(() => FilteredAdd((T)zebookMiro)));
                    }
                },
                Param = item
            };
            ProcessTask(task);
        }

        public void Load(List<T> list)
        {
            // Load counts its items as progress but does not use the worker: each image is resized
            // and cropped on the calling thread, and only the add and the progress step go to the
            // dispatcher.
            UpdateProgress(list.Count);
            foreach (IRendaLinImage media in list)
            {
                media.Resize(1280);                
                SynchCrop(media);
                if(Application.Current != null)
                    Application.Current.Dispatcher.Invoke(new Action(() => { FilteredAdd((T)media); Progress+=1; }));
            }
            
            // Fix ProgressBar
            System.Threading.Thread.Sleep(500);
            // The busy state and counters are reset in one step at the end, unless the worker is
            // still running queued tasks; their completions then finish the batch.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            { 
                if (!_worker.IsBusy)
                {
                    IsBusy = false;
                    ItemsInProgress = 0;
                    Progress = 0;
                }
            }));
        }

        /// <summary>
        /// The index is captured when Insert is called, and the insert is posted with BeginInvoke,
        /// so it lands at that index after the worker moves on, even if the collection has changed
        /// since.
        /// </summary>
        public override void Insert(int index, T item)
        {
            TaskAction<IMedia> task = new TaskAction<IMedia>
            {
                Action = (media) =>
                {
                    IRendaLinImage zebookMiro = media as IRendaLinImage;
                    if(zebookMiro != null)
                    {
                        zebookMiro.Resize(1280);
                        if (Application.Current != null)
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => FilteredInsert(index, (T)zebookMiro)));                        
                    }
                },
                Param = item
            };
            ProcessTask(task);
        }

        public override T this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                // The setter reads value rather than the action's parameter. Both are the same
                // object, since Param is set to value.
                TaskAction<IMedia> task = new TaskAction<IMedia>
                {
                    Action = (media) =>
                    {
                        IRendaLinImage zebookMiro = value as IRendaLinImage;
                        if(zebookMiro != null)
                        {
                            zebookMiro.Resize(1280);
                            if (Application.Current != null)
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => base[index] = (T)zebookMiro));                           
                        }
                    },
                    Param = value
                };
                ProcessTask(task);
            }
        }

        /// <summary>
        /// Crops on the calling thread, then raises MediaCropped on the dispatcher and waits for
        /// the handlers before returning. Items that are not IRendaLinImage are skipped.
        /// </summary>
        public void SynchCrop(IMedia media)
        {
            IRendaLinImage image = media as IRendaLinImage;
            if (image != null)
            {
                image.Crop();
                Application.Current.Dispatcher.Invoke(new Action(() => MediaCropped(this, new Zennevia.Events.EventArgs<IMedia>(media))));
            }
        }

        /// <summary>
        /// Queues a crop only when the image has a crop setting that has changed. Otherwise
        /// ProcessTask gets an empty list and the counters stay as they were.
        /// </summary>
        public void CropMedia(IMedia media)
        {
            List<TaskAction<IMedia>> tasks = new List<TaskAction<IMedia>>();
            IRendaLinImage rendalinImage = media as IRendaLinImage;
            if (rendalinImage != null)
            {
                if (rendalinImage.CropSetting != null && rendalinImage.CropSettingHasChanged)
                {
                    TaskAction<IMedia> task = new TaskAction<IMedia>
                    {
                        Action = (m) => this.SynchCrop(m as IMedia),
                        Param = rendalinImage
                    };
                    tasks.Add(task);
                }

                ProcessTask(tasks);
            }
        }

        /// <summary>
        /// One queued task crops every image whose crop setting has changed. It walks a copy of
        /// the collection taken on the UI thread, which alone changes it, and counts as a single
        /// step of progress.
        /// </summary>
        public void CropMedias()
        {
            TaskAction<IMedia> task = new TaskAction<IMedia>
            {
                Action = (item) =>
                {
                    // medias is filled by the synchronous dispatcher call, so it is set before the
                    // loop reads it.
                    List<T> medias = null;
                    Application.Current.Dispatcher.Invoke(new Action(() => medias = this.ToList()));
                    foreach (var media in medias)
                    {
                        IRendaLinImage rendalinImage = (IRendaLinImage)media;
                        if (rendalinImage.CropSetting != null && rendalinImage.CropSettingHasChanged)
                        {
                            IRendaLinImage media2 = rendalinImage as IRendaLinImage;
                            if (media2 != null)
                            {
                                media2.Crop();
                                Application.Current.Dispatcher.Invoke(new Action(() => MediaCropped(this, new Zennevia.Events.EventArgs<IMedia>(rendalinImage))));
                            }
                        }
                    }

                },
                Param = null
            };
            ProcessTask(task);
        }

        /// <summary>
        /// When the replaced image has an InstanceNumber above 0, the new image gets an automatic
        /// crop with the old image's aspect ratio. Example: an old image of 1920 by 1080 gives
        /// Ratio 1920/1080 ≈ 1.78. The old image is then disposed.
        /// </summary>
        protected override void SetItem(int index, T item)
        {
            TaskAction<IMedia> task = new TaskAction<IMedia>
            {
                Action = (media) =>
                {

                    IRendaLinImage rendalinImage = media as IRendaLinImage;
                    if (item != null)
                    {
                        rendalinImage.Resize(1280);
                        // this[index] uses the overridden getter, which reads base[index]
                        // directly, so this read does not queue a task.
                        IRendaLinImage oldMediaInCollection = this[index] as IRendaLinImage;
                        if (oldMediaInCollection != null && oldMediaInCollection.InstanceNumber > 0)
                        {
                            Size sz = oldMediaInCollection.File.Properties.Image.Size;
                            rendalinImage.CropSetting = new CropSetting()
                            {
                                CropType = TypeCrop.Auto,
                                ImageWidth = sz.Width,
                                ImageHeight = sz.Height,
                                Ratio = sz.Width / sz.Height
                            };
                            rendalinImage.Crop();
                            ((IDisposable)oldMediaInCollection).Dispose();
                        }

                        // The replacement is posted to the dispatcher, so the old item stays in
                        // the slot until the UI thread runs it.
                        if (Application.Current != null)
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => base.SetItem(index, (T)rendalinImage)));                        
                    }
                },
                Param = item
            };
            ProcessTask(task);
        }

        /// <summary>
        /// Resizes to 1280 and crops to the ratio of sz, for example 800 by 600 giving 1.33. It
        /// then adds with base.Add, which bypasses this class's Add override, so no second resize
        /// task is queued.
        /// </summary>
        public void AddAndResize(T item, System.Windows.Size sz)
        {
            TaskAction<IMedia> task = new TaskAction<IMedia>
            {
                Action = (media) =>
                {
                    // rendalinImage is used before the null check on item, so a null or
                    // non-IRendaLinImage item fails inside the task and reaches the completion
                    // handler as its error.
                    IRendaLinImage rendalinImage = media as IRendaLinImage;
                    rendalinImage.Resize(1280);
                    if (item != null)
                    {
                        rendalinImage.CropSetting = new CropSetting()
                        {
                            CropType = TypeCrop.Auto,
                            ImageWidth = sz.Width,
                            ImageHeight = sz.Height,
                            Ratio = sz.Width / sz.Height
                        };
                        rendalinImage.Crop();
                        if (Application.Current != null)
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                base.Add((T)rendalinImage);
                                Console.WriteLine("");
                            }));                        
                    }
                },
                Param = item                
            };
            ProcessTask(task);
        }

        /// <summary>
        /// The removal runs on the dispatcher, and this method waits for it, so it returns what
        /// base.Remove returned.
        /// </summary>
        public override bool Remove(T item)
        {
            bool res = false;
            Application.Current.Dispatcher.Invoke(new Action(() => res = base.Remove(item)));
            return res;
        }
        
        #endregion
    }
}
