/*
 * Backs a support-request form by holding the report text, the report type and its priority
 * choices, checking the email address against a regular expression, and posting the report over
 * HTTP. After construction, each PropertyChanged notification reaches the class's own handler,
 * which recomputes CanSend from the description, the summary and the email check. Properties that
 * raise no notification do not take part in that recomputation. SendCommand runs Send, which can
 * append the tail of a log file from the temp folder to the description, builds the key/value form
 * fields and starts an asynchronous POST whose completion handler does nothing.
 */
namespace Zennevia.Support
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using Zennevia.Net;
    using Zennevia.Wpf.Commands;
    using Zennevia.Wpf.Events;

    /// <summary>
    /// View model behind the support form. It holds the report fields, validates the email through
    /// IDataErrorInfo and posts the report asynchronously.
    /// </summary>
    public class SupportManager : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Private Members

        /// <summary>
        /// Drives both the type code sent in Send and the branch Priority takes.
        /// </summary>
        private SupportTypeEnum _type;

        private string _eMail = string.Empty;
        private string _shortSummary = string.Empty;
        private string _description = string.Empty;

        private string _build = string.Empty;
        private string _oS = string.Empty;
        private string _oSVersion = string.Empty;
        private string _platform = string.Empty;
        private string _priority = string.Empty;
        private string _postedBy = string.Empty;

        /// <summary>
        /// Both priorities hold the enum's zero value until a caller sets them, and neither setter
        /// raises a notification.
        /// </summary>
        private BugPriorityEnum _bugPriority;
        private FeaturePriorityEnum _featurePriority;

        /// <summary>
        /// Left null until the matching property is first read, then built once and reused.
        /// </summary>
        private List<EnumViewModel> _bugPriorities;
        private List<EnumViewModel> _featuresPriorities;

        /// <summary>
        /// Created on first read of SendCommand unless a caller has already assigned one through
        /// the setter.
        /// </summary>
        private ICommand _sendCommand;
        /// <summary>
        /// Starts false and changes only through the CanSend setter, which the PropertyChanged
        /// handler calls.
        /// </summary>
        private bool _canSend;

        #endregion Private Members

        #region Constructors
        public SupportManager()
        {
            // Setting Type raises PropertyChanged before the handler below is attached, so CanSend
            // stays false until a later change.
            Type = SupportTypeEnum.BugReport;
            // Because this defaults to true, Send attaches the log unless the user clears the
            // option first.
            SendLog = true;
            // Attached last, so any notification raised from here on recomputes CanSend, including
            // changes to Type, EMail, ShortSummary and Description.
            this.PropertyChanged += new PropertyChangedEventHandler(SupportManager_PropertyChanged);
        }

        #endregion Constructors

        #region Public Members


        public SupportTypeEnum Type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Priority depends on Type but has no notification of its own, so a view showing
                // Priority depends on this notification alone.
                PropertyChanged.Notify(() => Type);
            }
        }

        public string EMail
        {
            // Stored in user settings so the address is remembered between sessions; every set
            // saves the settings file at once.
            get { return Zennevia.Support.Properties.Settings.Default.EMail; }
            set
            {
                Zennevia.Support.Properties.Settings.Default.EMail = value;
                Zennevia.Support.Properties.Settings.Default.Save();
                // Raised after the save, so the handler's email check reads the newly stored
                // address.
                PropertyChanged.Notify(() => EMail);
            }
        }

        public string ShortSummary
        {
            get { return _shortSummary; }
            set
            {
                _shortSummary = value;
                // An empty or null summary makes the handler set CanSend to false.
                PropertyChanged.Notify(() => ShortSummary);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                // An empty or null description makes the handler set CanSend to false.
                PropertyChanged.Notify(() => Description);
            }
        }


        /// <summary>
        /// Raises no change notification, so editing it never recomputes CanSend.
        /// </summary>
        public bool SendLog
        {
            get;
            set;
        }


        public string Build
        {
            get { return _build; }
            set { _build = value; }
        }

        public string OS
        {
            get { return _oS; }
            set { _oS = value; }
        }

        public string OSVersion
        {
            get { return _oSVersion; }
            set { _oSVersion = value; }
        }

        public string Platform
        {
            get { return _platform; }
            set { _platform = value; }
        }

        public BugPriorityEnum BugPriority
        {
            get { return _bugPriority; }
            set { _bugPriority = value; }
        }

        public FeaturePriorityEnum FeaturePriority
        {
            get { return _featurePriority; }
            set { _featurePriority = value; }
        }

        public ICommand SendCommand
        {
            get
            {
                if (_sendCommand == null)
                {
                    // Caching here means every binding that reads SendCommand gets the same
                    // command instance, which calls Send.
                    _sendCommand = new DelegateCommand(this.Send);
                }
                return _sendCommand;
            }
            set
            {
                _sendCommand = value;
            }
        }

        private void SupportManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipping CanSend avoids endless recursion, since setting CanSend raises
            // PropertyChanged again.
            if (e.PropertyName != "CanSend")
            CanSend = !(string.IsNullOrEmpty(Description) || string.IsNullOrEmpty(ShortSummary) || !EMailIsValid);
        }

        #region Combo Ressources

        /// <summary>
        /// Built once and listed from highest to lowest priority, which fixes the combo box order.
        /// </summary>
        public List<EnumViewModel> BugPriorities
        {
            get
            {
                if (_bugPriorities == null)
                {
                    // Each entry pairs an enum value with its localized display text from the
                    // resources.
                    _bugPriorities = new List<EnumViewModel>() 
                    {
                        new EnumViewModel(){ Enum = BugPriorityEnum.Critical, Name=Properties.Resources.Critical},
                        new EnumViewModel(){ Enum = BugPriorityEnum.Major, Name=Properties.Resources.Major},
                        new EnumViewModel(){ Enum = BugPriorityEnum.Minor, Name=Properties.Resources.Minor}
                    };
                }
                return _bugPriorities;
            }
        }

        public List<EnumViewModel> FeaturesPriorities
        {
            get
            {
                if (_featuresPriorities == null)
                {
                    // Built the same way as the bug list, in the order Essential, Important, Nice.
                    _featuresPriorities = new List<EnumViewModel>()
                    {
                        new EnumViewModel(){ Enum = FeaturePriorityEnum.Essential, Name=Properties.Resources.Essential},
                        new EnumViewModel(){ Enum = FeaturePriorityEnum.Important, Name=Properties.Resources.Important},
                        new EnumViewModel(){ Enum = FeaturePriorityEnum.Nice, Name=Properties.Resources.Nice}
                    };
                }
                return _featuresPriorities;
            }
        }

        #endregion Combo Ressources

        public string PostedBy
        {
            get { return _postedBy; }
            set { _postedBy = value; }
        }

        /// <summary>
        /// Sends the priority of the active tab: the bug or feature enum value, 0 for a support
        /// question, and -1 for any other type value.
        /// </summary>
        public int Priority
        {
            get
            {
                // Every branch below overwrites this start value. For example, Type Support gives
                // 0, and BugReport gives the integer value of BugPriority.
                int result = -1;
                if (this.Type == SupportTypeEnum.BugReport)
                {
                    result = (int)BugPriority;
                }
                else if (this.Type == SupportTypeEnum.Feature)
                {
                    result = (int)FeaturePriority;
                }
                else if (this.Type == SupportTypeEnum.Support)
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }

                return result;
            }
        }

        public bool CanSend
        {
            get
            {
                return _canSend;
            }
            set
            {
                _canSend = value;
                PropertyChanged.Notify(() => CanSend);
            }
        }

        /// <summary>
        /// Reads the log if asked, builds the form fields and starts the post. It returns before
        /// the reply arrives, and the reply is not inspected.
        /// </summary>
        public void Send()
        {
            // Remains empty when SendLog is false, when the log file is missing or when an
            // IOException occurs. In that case, the description is sent with only a trailing
            // newline.
            string log = string.Empty;
            if (SendLog)
            {
                string tempPath = Path.GetTempPath();
                // The log is looked up by the application name in the user's temp folder.
                string logFilename = Path.Combine(tempPath, Windows.Application.Name + ".log");
                // Overwriting is allowed in the copy below, so a leftover copy from an earlier
                // failed read is replaced.
                string tmpLogFilename = logFilename + ".tmp";
                // Only IOException and its subclasses, such as FileNotFoundException, are caught.
                // Any other exception from copying or reading leaves Send before a request is
                // made.
                try
                {
                    if (File.Exists(logFilename))
                    {
                        // Reading a copy keeps the live log file open for the logger while this
                        // reads it.
                        File.Copy(logFilename, tmpLogFilename, true);
                        // If the copy vanishes before this open, the resulting
                        // FileNotFoundException falls into the IOException catch.
                        using (FileStream fs = new FileStream(tmpLogFilename, FileMode.Open))
                        {
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                log = sr.ReadToEnd();

                                // Keeps only the last 20000 characters. A 50000 character log
                                // sends characters 30000 onward.
                                if (log.Length > 20000)
                                {
                                    log = log.Substring(log.Length - 20000);
                                }
                            }
                        }

                        // Reached only when the read succeeds. An IOException while reading leaves
                        // the copy on disk until the next Copy overwrites it.
                        File.Delete(tmpLogFilename);
                    }
                }
                catch (IOException)
                {
                }
            }

            // A malformed URL in the settings makes the Uri constructor throw before any request
            // is built.
            Uri supportUri = new Uri(Zennevia.Support.Properties.Settings.Default.SupportUrl);
            string httpMethod = "POST";
            KeyValuePair<string, string>[] data = new KeyValuePair<string, string>[]
                                  {
                                      new KeyValuePair<string, string>(SupportToken.Type, ((int)this.Type).ToString()),
                                      new KeyValuePair<string, string>(SupportToken.Software, Zennevia.Windows.Application.Id),
                                      new KeyValuePair<string, string>(SupportToken.ShortSummary, ShortSummary),
                                      new KeyValuePair<string, string>(SupportToken.Description, Description + Environment.NewLine + log),
                                      new KeyValuePair<string, string>(SupportToken.Locale, System.Globalization.CultureInfo.CurrentCulture.ToString()),
                                      new KeyValuePair<string, string>(SupportToken.Build, Zennevia.Windows.Application.Version.ToString(4)),
                                      new KeyValuePair<string, string>(SupportToken.OS, "Windows"),
                                      new KeyValuePair<string, string>(SupportToken.OSVersion, Zennevia.OperatingSystem.Infos),
                                      new KeyValuePair<string, string>(SupportToken.Platform, "Intel"),
                                      new KeyValuePair<string, string>(SupportToken.Mail, EMail),
                                      new KeyValuePair<string, string>(SupportToken.Priority, Priority.ToString()),
                                      new KeyValuePair<string, string>(SupportToken.PostedBy, "Software")
                                  };
            HttpWebRequestHelper helper = new HttpWebRequestHelper(supportUri, httpMethod, data);
            // The handler is subscribed before the request starts, so a quick completion still
            // reaches it.
            helper.ResponseComplete += new HttpResponseCompleteEventHandler(helper_ResponseComplete);
            helper.ExecuteAsynch();
        }

        /// <summary>
        /// Static and empty, so the delegate holds no reference back to this manager and the
        /// response is dropped.
        /// </summary>
        static void helper_ResponseComplete(HttpResponseCompleteEventArgs e)
        {
        }
        #endregion Public Members


        #region INotifyPropertyChanged Members

        /// <summary>
        /// The class subscribes to this event itself in its constructor, alongside any bound views.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Always empty, so no object-level error is reported; validation happens per property
        /// through the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        Regex regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

        /// <summary>
        /// Read by CanSend each time it is computed, so it always matches the current address.
        /// </summary>
        bool EMailIsValid
        {
            // The empty check runs first, so an empty address is invalid without reaching the
            // regular expression.
            get { return !string.IsNullOrEmpty(EMail) && regex.IsMatch(EMail); }
        }

        /// <summary>
        /// Only EMail is validated. An empty address returns no message but still blocks sending.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // The name is compared exactly, and any other property name falls through to the
                // empty string.
                if (columnName == "EMail")
                {
                    if (!string.IsNullOrEmpty(EMail))
                    {
                        if (!EMailIsValid)
                        {
                            // Shown only for a non-empty address that fails the regular
                            // expression.
                            return Zennevia.Support.Properties.Resources.EmailNotValid;
                        }

                    }

                }

                return "";
            }

        }

        #endregion
    }
}
