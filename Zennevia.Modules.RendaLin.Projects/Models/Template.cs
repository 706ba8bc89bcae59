/*
 * Describes a template entry that XmlSerializer can read and write, with change notification so a
 * WPF view can bind to it. Name, Image, ProjectFile, SwfFile, Size and Category are serialized;
 * the members marked XmlIgnore must be set again after loading. ImageSourceAsynch loads a
 * thumbnail of the Image file on a worker thread and stores it on the UI dispatcher. Equality and
 * hashing use only AbsolutePath and Name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Zennevia.MediaManager.IO.Shell;
using Zennevia.Wpf.Events;
using System.Windows.Media.Effects;
using System.Threading.Tasks;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    public class Template : INotifyPropertyChanged, ICloneable
    {        
        public event PropertyChangedEventHandler PropertyChanged;

        ImageSource _imageSource;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                PropertyChanged.Notify(() => Name);
            }
        }

        public string Image { get; set; }

        public string ProjectFile { get; set; }

        public string SwfFile { get; set; }

        Size _size;

        string _name;

        public Size Size
        {
            get { return _size; }
            set
            {
                _size = value;
                PropertyChanged.Notify(() => Size);
            }
        }

        public string Category { get; set; }
        [XmlIgnore]
        public string AbsolutePath { get; set; }
        [XmlIgnore]
        public bool IsCustom
        {
            get
            {
                bool isCustom = false;
                // A null or empty path counts as not custom. A path under the application data
                // folder gives false, and any other path gives true.
                if (!string.IsNullOrEmpty(AbsolutePath))
                {
                    isCustom = !AbsolutePath.StartsWith(Zennevia.Deployment.AppDeployment.ApplicationDataFolder);
                }

                return isCustom;
            }
        }
        [XmlIgnore]
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                PropertyChanged.Notify(() => ImageSource);
            }
        }

        ImageSource _imageSourceSynch;
        [XmlIgnore]
        public ImageSource ImageSourceAsynch
        {
            get
            {
                // Until the worker stores a bitmap, each read returns null and starts another
                // load. A missing or empty Image file leaves the value null.
                if (_imageSourceSynch == null)
                {
                    Task.Factory.StartNew(new Action(() =>
                        {
                            if (!string.IsNullOrEmpty(Image) && File.Exists(Image))
                            {
                                var file = ShellFactory.Factory.CreateFile(Image);
                                var imageSourceSync = file.Thumbnail.BitmapSource;
                                // Freezing lets the bitmap built on the worker thread be used on
                                // the UI thread.
                                imageSourceSync.Freeze();
                                // Assigning through the setter raises change notification, so
                                // bindings read the property again and get the cached bitmap.
                                Application.Current.Dispatcher.Invoke(new Action(() => ImageSourceAsynch = imageSourceSync));
                            }
                        }));
                }
                return _imageSourceSynch;
            }
            set
            {
                _imageSourceSynch = value;
                PropertyChanged.Notify(() => ImageSourceAsynch);
            }
        }

        public override bool Equals(object obj)
        {
            var tempToTest = obj as Template;
            if (tempToTest != null)
            {
                return tempToTest.AbsolutePath == AbsolutePath && tempToTest.Name == Name;
            }
            // A non-Template argument falls back to reference equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Built from the same path and name that Equals compares.
            return (AbsolutePath + "|" + Name).GetHashCode();
        }

        public object Clone()
        {
            // The copy is shallow: reference members and the PropertyChanged subscribers are
            // shared with the original.
            return this.MemberwiseClone();
        }
    }
}
