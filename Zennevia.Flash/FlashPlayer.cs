/*
 * Keeps a user-scoped list of trusted folders in application settings and mirrors the enabled
 * paths into a config file inside two Flash Player trust directories under the roaming
 * application-data folder. The static constructor builds those two directory paths from settings
 * and creates them if absent. SaveTrustedFolder then saves the settings and rewrites each config
 * file from the list. Static add and remove methods, and the command properties bound by the
 * preferences control, edit the list and then call SaveTrustedFolder, so the files follow each
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using Zennevia.Collections;
using Zennevia.Wpf.Commands;
using System.Linq;

namespace Zennevia.Flash {
    /// <summary>
    /// One list entry; Application groups entries for bulk removal, and only entries with Enabled
    /// set are written to the trust files.
    /// </summary>
    public class TrustedFolder {
        public bool Enabled { get; set; }
        public bool CanBeChanged { get; set; }
        public bool CanBeRemoved { get; set; }
        public string Path { get; set; }
        public string Application { get; set; }
    }

    public class TrustedFoldersList : SerializableObservableCollection<TrustedFolder> {}

    public class FlashPlayer {
        protected static ObservableCollection<string> _trustedFolder = new ObservableCollection<string>();
        /// <summary>
        /// Holds the trust directories that the static constructor fills once; SaveTrustedFolder
        /// writes one config file into each.
        /// </summary>
        protected static ObservableCollection<string> _flashTrustedFolder = new ObservableCollection<string>();

        public static void RemoveFoldersForApplication(string applicationName) {
            // ToList runs before any removal, because removing from TrustedFolders while this
            // query still enumerates it would break the enumeration. The save runs even when
            // nothing matched.
            var filteredCollection = from folder in TrustedFolders where folder.Application == applicationName select folder;
            var filteredList = filteredCollection.ToList();
            foreach (var folder in filteredList) {
                TrustedFolders.Remove(folder);
            }
            SaveTrustedFolder();
        }

        public static void AddTrustedFolder(string folder) {
            // Defaults to application "Other", enabled, changeable and removable.
            AddTrustedFolder(folder, "Other", true, true, true);
        }
        public static void AddTrustedFolder(string folder, string Application, bool enabled, bool canBeChanged, bool canBeRemoved) {
            // A folder that doesn't exist, or whose path already matches an entry exactly
            // (case-sensitive string comparison), is ignored without saving. The Where call goes
            // through the TrustedFolders getter, which creates the list if it is missing, so the
            // direct settings access below never sees null.
            if (Directory.Exists(folder)) {
                var matchingFolders = TrustedFolders.Where(f => f.Path == folder);
                if (matchingFolders.Count() == 0) {
                    Properties.Settings.Default.TrustedFolders.Add(new TrustedFolder {
                        Enabled = enabled,
                        Path = folder,
                        Application = Application,
                        CanBeChanged = canBeChanged,
                        CanBeRemoved = canBeRemoved
                    });
                    SaveTrustedFolder();
                }
            }
        }

        static FlashPlayer() {
            try {
                string applicationFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // With the default settings this gives the roaming AppData folder plus Adobe\Flash
                // Player\#Security\FlashPlayerTrust; the next line builds the same path under
                // Macromedia.
                _flashTrustedFolder.Add(Path.Combine(applicationFolderPath, Path.Combine(Properties.Settings.Default.AdobeFolfer, Properties.Settings.Default.TrustedFolder)));
                _flashTrustedFolder.Add(Path.Combine(applicationFolderPath, Path.Combine(Properties.Settings.Default.MacromediaFolder, Properties.Settings.Default.TrustedFolder)));

                // Par sécurité on crée les dossiers si ils n'existent pas
                foreach (string folder in _flashTrustedFolder) {
                    if (!Directory.Exists(folder)) {
                        Directory.CreateDirectory(folder);
                    }
                }

                // Rewrites the trust files at startup so they match the stored list. Any exception
                // here, such as an unwritable folder, is swallowed and the type still initializes,
                // possibly with fewer directories than two.
                SaveTrustedFolder();
			} catch (Exception) {
			}
        }

        public static void SaveTrustedFolder() {
            Properties.Settings.Default.Save();
            //Adobe writes only in this file. To trust a new folder, he doesn't read the main application file
            foreach (string folder in _flashTrustedFolder) {
                string trustedFileFolder = Path.Combine(folder, Properties.Settings.Default.FlashTrustedFolder);
                // Passing false overwrites the file. The file holds one enabled path per line, and
                // an empty or all-disabled list leaves it empty.
                using (StreamWriter writer = new StreamWriter(trustedFileFolder, false)) {
                    foreach (TrustedFolder trustedFolder in TrustedFolders) {
                        if (trustedFolder.Enabled) {
                            writer.WriteLine(trustedFolder.Path);
                        }
                    }
                }
            }
        }

        public static TrustedFoldersList TrustedFolders {
            get {
                // Settings hold null until a list has been saved; creating one here means callers
                // never get null.
                if (Properties.Settings.Default.TrustedFolders == null)
                    Properties.Settings.Default.TrustedFolders = new TrustedFoldersList();
                return Properties.Settings.Default.TrustedFolders;
            }
        }

        #region Bindable Properties
        #region Show made with Zennevia
        public static bool ShowMadeByZennevia {
            get { return Properties.Settings.Default.ShowMadeByZennevia; }
            set { Properties.Settings.Default.ShowMadeByZennevia = value; }
        }
        #endregion
        #endregion

        #region Commands
        private ICommand _addFolderCommand;
        public ICommand AddFolderCommand {
            get {
                // Each command is created on first read and cached; the setter can replace it.
                if (_addFolderCommand == null) { _addFolderCommand = new DelegateCommand(AddFolder); }
                return _addFolderCommand;
            }
            set { _addFolderCommand = value; }
        }
        protected void AddFolder() {
            var mFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult mResult = mFolderBrowser.ShowDialog();
            // Any result other than Cancel adds the selected path, and AddTrustedFolder drops it
            // if it doesn't exist.
            if (mResult != System.Windows.Forms.DialogResult.Cancel) {
                AddTrustedFolder(mFolderBrowser.SelectedPath);
            }
        }

        private ICommand _saveCommand;
        public ICommand SaveCommand {
            get {
                if (_saveCommand == null) { _saveCommand = new DelegateCommand(Save); }
                return _saveCommand;
            }
            set { _saveCommand = value; }
        }

        private ICommand _removeFolderCommand;
        public ICommand RemoveFolderCommand {
            get {
                if (_removeFolderCommand == null) { _removeFolderCommand = new DelegateCommand<TrustedFolder>(RemoveFolder); }
                return _removeFolderCommand;
            }
            set { _removeFolderCommand = value; }
        }
        protected void RemoveFolder(TrustedFolder folder) {
            // A folder not in the list is skipped, but the files are still rewritten.
            if (TrustedFolders.Contains(folder)) {
                TrustedFolders.Remove(folder);
            }
            SaveTrustedFolder();
        }

        protected void Save() {
            // TrustedFolder raises no change events, so edits to an entry, such as toggling
            // Enabled, only reach the files when a save like this one runs.
            SaveTrustedFolder();
        }
        #endregion

    }
}
