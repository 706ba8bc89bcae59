/*
 * Checks product activation codes for the running application and stores the result on the
 * machine. ProcessActivation sorts input by its shape: an activation code is posted to a web
 * service whose response is passed to AfterResponse on the UI thread, and anything else is checked
 * offline on a BackgroundWorker with the decoder that ActivationKey builds. Saved details are XML,
 * protected with ProtectedData at machine scope and Base64-encoded into an isolated-storage file,
 * and are also cached in a static field. IsActivated reloads those details and compares the stored
 * key with a fresh hash tied to this machine and application version, and each offline check ends
 * by raising ActivationProcessed on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Zennevia.Crypts;
using Zennevia.Wpf.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Deployment.Application;
using System.Windows.Navigation;
using Zennevia.Net;
using System.Diagnostics;
using Zennevia.Activation.Properties;
using Zennevia.Patterns;
using Zennevia.Windows;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Windows.Threading;
namespace Zennevia.Activation
{
    public partial class Licence
    {
        /// <summary>
        /// Cache of the details: once non-null, LoadActivationDetails returns it without touching
        /// storage, and SaveActivationDetails replaces it before writing.
        /// </summary>
        private static ActivationDetails _activationDetails;
        /// <summary>
        /// Looked up by comparing each key with the first nine characters of a code; the static
        /// constructor replaces this empty map with the full product table.
        /// </summary>
        private static Dictionary<string, Product> Products = new Dictionary<string, Product>();
        /// <summary>
        /// Passed as the entropy to both Protect and Unprotect, so these exact bytes are needed to
        /// read any file written with them.
        /// </summary>
        private static byte[] _licenseKey = new byte[] { 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// Machine-scope store picked in the static constructor; it holds the single activation
        /// file named by _storageActivationFileName.
        /// </summary>
        private static IsolatedStorageFile _isolatedStorage;
        private static XmlSerializer _xmlSerializer;
        private static string _storageActivationFileName;
        /// <summary>
        /// Decoder for offline registration codes; null until ActivationKey is set, and reset to
        /// null when the key fails to decode.
        /// </summary>
        private static Welvavia.GenericACG _aquaCrypto;
        /// <summary>
        /// One worker shared by all offline checks; ProcessActivation starts it only while it is
        /// idle.
        /// </summary>
        private static BackgroundWorker _backgroundWorkerActivation = new BackgroundWorker();
        internal static string volumeSerial;
        /// <summary>
        /// Application name plus major version, so an application named App at version 2.3 gives
        /// "App 2"; it feeds every hash, the storage file name and the comparison with
        /// Product.Name.
        /// </summary>
        private static string _applicationHashString;
        private static string _email;
        private static string _activationCode;

        public static event EventHandler<ActivationArgs> ActivationProcessed;

        /// <summary>
        /// Every failure here is logged instead of thrown, so type initialization itself never
        /// fails, but fields set after the failing step keep their initial values.
        /// </summary>
        static Licence()
        {
            try
            {
                _applicationHashString = string.Format("{0} {1}", Windows.Application.Name, Windows.Application.Version.Major.ToString());
                // Network-deployed installs use the application-scoped store and others the
                // domain-scoped store, so the two kinds of install read and write separate
                // activation files.
                if (ApplicationDeployment.IsNetworkDeployed)
                    _isolatedStorage = IsolatedStorageFile.GetMachineStoreForApplication();
                else
                    _isolatedStorage = IsolatedStorageFile.GetMachineStoreForDomain();

                _xmlSerializer = new XmlSerializer(typeof(ActivationDetails));

                // Spaces are removed, so "App 2" becomes the file name "App2.dat".
                _storageActivationFileName = string.Format("{0}.dat", _applicationHashString).Replace(" ", string.Empty);

                volumeSerial = MachineInfo.GetVolumeSerial();
                // A product counts for this application only when its Name equals
                // _applicationHashString; the lookups in IsActivated and the worker both use this
                // table.
                Products = new Dictionary<string, Product>()
                {
                    { "iDive", new Product() { Name="iDive 1.5", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.iDive1Dot5URL), Prefix = "idive"} },
                    { "PulpMotion", new Product() { Name="PulpMotion V1", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.PulpMotionURL), Prefix="kim" } },
                    { "PulpMotionV2", new Product() { Name="PulpMotion V2", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.PulpMotion2URL), Prefix="pipette" } },
                    { "PulpMotionEx", new Product() { Name="PulpMotion Professional", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.PulpMotionAdvancedURL), Prefix="coban" } },
                    { "BannerZest", new Product() { Name="Banner Zest", DownloadUrl =   new Uri(Zennevia.Activation.Properties.Resources.BannerZestUrl), Prefix="salsa"} },
                    { "BannerZestPro", new Product() { Name="Banner Zest Professional", DownloadUrl =   new Uri(Zennevia.Activation.Properties.Resources.BannerZestProUrl), Prefix="banker" } },
                    { "BannerZest2", new Product() { Name="Banner Zest 2", DownloadUrl =   new Uri(Zennevia.Activation.Properties.Resources.BannerZest2Url), Prefix= "couscous"} },
                    { "BannerZestPro2", new Product() { Name="Banner Zest Professional 2", DownloadUrl =   new Uri(Zennevia.Activation.Properties.Resources.BannerZestPro2Url), Prefix= "pinto"} },
                    { "VideoPierE", new Product() { Name="Video Pier", DownloadUrl =  new Uri(Zennevia.Activation.Properties.Resources.VideoPierUrl) , Prefix = "couch"} },
                    { "VideoPierHD", new Product() { Name="Video Pier 2", DownloadUrl =  new Uri(Zennevia.Activation.Properties.Resources.VideoPierHDUrl) , Prefix ="hotspot"} },
                    { "Review", new Product() { Name="Review V1", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.SFLOW15Url), Prefix = "midnightblack"} },
                    { "ReviewProf", new Product() { Name="Review Professional", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.SFLOW15Url), Prefix = "oldwhiteguard"} },
                    { "ReviewV2", new Product() { Name="Review V2", DownloadUrl = new Uri(Zennevia.Activation.Properties.Resources.SFLOW15Url), Prefix = "bluecoral"} },
                };

                // Attached once here, so each RunWorkerAsync call ends in OnActivationHandle.
                _backgroundWorkerActivation.DoWork += new DoWorkEventHandler(OnActivationHandle);
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Licence static constructor error : {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }
        }

        /// <summary>
        /// Shared instance from the Singleton helper; the activation state and methods themselves
        /// are all static.
        /// </summary>
        public static Licence Instance
        {
            get { return Zennevia.Patterns.Singleton<Licence>.Instance; }
        }

        private static void OnActivationHandle(object sender, DoWorkEventArgs e)
        {
            // Index 0 is the code and index 1 the e-mail, the order in which ProcessActivation
            // adds them.
            List<string> parameters = e.Argument as List<string>;
            OnActivationBackgroundWorkHandle(parameters[0], parameters[1]);
        }

        /// <summary>
        /// Check if a string match an activation key
        /// </summary>
        /// <param name="text">string to check</param>
        /// <returns></returns>
        internal static string HashActivationCode(string text)
        {
            // The text is concatenated with the application name and major version, the CPU id and
            // the volume serial before hashing, so a stored key matches a fresh hash only when
            // none of these has changed.
            return Crypt.Hash(string.Format("{0}{1}", text, _applicationHashString + MachineInfo.CPUId + volumeSerial));
        }

        /// <summary>
        /// Returns the cache when set; otherwise reads the isolated-storage file, or else imports a
        /// matching file found under the application data directory, and returns null when nothing
        /// is found or any step throws, since errors are only logged.
        /// </summary>
        internal static ActivationDetails LoadActivationDetails()
        {
            try
            {
                if (_activationDetails == null)
                {

                    // Using the exact file name as the search pattern makes this a plain existence
                    // test.
                    if (_isolatedStorage.GetFileNames(_storageActivationFileName).Count() > 0)
                    {
                        using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(_storageActivationFileName, FileMode.Open, _isolatedStorage))
                        {
                            using (StreamReader reader = new StreamReader(fs))
                            {
                                string fileContent = reader.ReadToEnd();
                                // Reverses SaveActivationDetails step by step: Base64 decode,
                                // unprotect at machine scope with the same entropy, UTF-16 decode,
                                // then XML.
                                string decipheredContent = Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(fileContent), _licenseKey, DataProtectionScope.LocalMachine));
                                using (StringReader stringReader = new StringReader(decipheredContent))
                                {
                                    _activationDetails = (ActivationDetails)_xmlSerializer.Deserialize(stringReader);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Check old activation File
                        if (Directory.Exists(StockingApplicationsDataDirectoryHelper.ApplicationDirectory))
                        {
                            // Searches every subfolder for a file of the same name whose full path
                            // contains CRYPTOM, and takes the first such match.
                            DirectoryInfo rootDir = new DirectoryInfo(StockingApplicationsDataDirectoryHelper.ApplicationDirectory);
                            FileInfo[] oldactivatedFile = rootDir.GetFiles(_storageActivationFileName, SearchOption.AllDirectories);
                            FileInfo oldFile = oldactivatedFile.Where(item => item.FullName.Contains("CRYPTOM")).FirstOrDefault();

                            if (oldFile != null)
                            {
                                using (FileStream fs = new FileStream(oldFile.FullName, FileMode.Open))
                                {
                                    using (StreamReader reader = new StreamReader(fs))
                                    {
                                        string fileContent = reader.ReadToEnd();
                                        string decipheredContent = Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(fileContent), _licenseKey, DataProtectionScope.LocalMachine));

                                        using (StringReader stringReader = new StringReader(decipheredContent))
                                        {
                                            // Saving rewrites the details into isolated storage
                                            // and fills the cache, so later loads take the first
                                            // branch instead of searching folders again.
                                            SaveActivationDetails((ActivationDetails)_xmlSerializer.Deserialize(stringReader));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Licence.Details() error : {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }

            // Null when no file was found or an exception was caught above.
            return _activationDetails;
        }

        internal static void SaveActivationDetails(ActivationDetails details)
        {
            // The cache is replaced before writing, so in-memory details change even when the
            // write below throws; exceptions are not caught here.
            _activationDetails = details;
            using (StringWriter stringWriter = new StringWriter())
            {
                _xmlSerializer.Serialize(stringWriter, _activationDetails);

                // FileMode.Create overwrites any earlier activation file.
                using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(_storageActivationFileName, FileMode.Create, _isolatedStorage))
                {
                    using (TextWriter tw = new StreamWriter(fs))
                    {
                        tw.Write(Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(stringWriter.ToString()), _licenseKey, DataProtectionScope.LocalMachine)));
                    }
                }
            }
        }

        /// <summary>
        /// True when the first hyphen sits at index 2, or at index 3 with more than four
        /// characters: "ABC-1" (length 5, hyphen at 3) is a code, "ABC-" (length 4) is not, and
        /// text with no hyphen gives -1 and is never a code.
        /// </summary>
        static bool IsActivationCode(string text)
        {
            int indexof = text.IndexOf("-");
            if (((text.Length > 4) && (indexof == 3)) || (indexof == 2))
                return true;

            return false;
        }

        /// <summary>
        /// Activation codes go to the web service with oldSerial; any other input goes to the
        /// offline check without oldSerial and is ignored when a check is already running.
        /// </summary>
        public static void ProcessActivation(string activationCodeOrSerail, string oldSerial, string email)
        {
            if (IsActivationCode(activationCodeOrSerail))
                ProcessActivationCode(activationCodeOrSerail, oldSerial, email);
            else
            {
                if (!_backgroundWorkerActivation.IsBusy)
                {
                    List<string> parameters = new List<string>();
                    parameters.Add(activationCodeOrSerail);
                    parameters.Add(email);
                    _backgroundWorkerActivation.RunWorkerAsync(parameters);
                }
            }
        }

        private static void ProcessActivationCode(string activationCode, string oldSerial, string email)
        {
            try
            {
                // Posts code, e-mail, application id, major version and Windows user name to a
                // fixed path under the configured base URL.
                HttpWebRequestHelper helper = new HttpWebRequestHelper(
                    new Uri(new Uri(Zennevia.Activation.Properties.Settings.Default.ActivationUrl), "aqd/aqdaccount/activation"),
                    "POST",
                    new KeyValuePair<string, string>("code", activationCode),
                    new KeyValuePair<string, string>("email", email),
                    new KeyValuePair<string, string>("appid", Windows.Application.Id),
                    new KeyValuePair<string, string>("appversion", Windows.Application.Version.Major.ToString()),
                    new KeyValuePair<string, string>("user", System.Environment.UserName));

                // The serial field is sent only when a non-empty earlier serial is given.
                if (!string.IsNullOrEmpty(oldSerial))
                    helper.PostValues.Add("serial", oldSerial);

                // Stored before the request starts, so the e-mail and the code are available when
                // the response arrives.
                Email = email;
                _activationCode = activationCode;

                // The completion handler hands the response to AfterResponse on the UI thread.
                helper.ResponseComplete += new HttpResponseCompleteEventHandler(OnResponseCompleteHandle);
                helper.ExecuteAsynch();
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Licence.ProcessActivation error : {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                // Any exception while building or starting the request is logged and shown as a
                // connection error with its message.
                TaskDialog.Show(string.Format(Zennevia.Activation.Properties.Resources.ActivationTitle, Windows.Application.Name),
                    Zennevia.Activation.Properties.Resources.ConnectionError,
                    ex.Message,
                    null,
                    TaskDialogIcon.Error);
            }
        }

        public static string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        private static string _activationHash;
        /// <summary>
        /// Must be set before any offline check, since it creates the decoder used by
        /// OnActivationBackgroundWorkHandle. A value that is not Base64 of UTF-16 text is kept
        /// but leaves no decoder, so every offline check then fails.
        /// </summary>
        public static string ActivationKey
        {
            get { return _activationHash; }
            set
            {
                // The raw string is kept even if decoding fails, so the getter returns it either
                // way.
                _activationHash = value;
                try
                {
                    _aquaCrypto = new Welvavia.GenericACG(System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(_activationHash)));
                }
                catch (FormatException ex)
                {
                    _aquaCrypto = null;
                    Logger.Write(string.Format("Licence.ActivationKey error : {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                }
            }
        }

        /// <summary>
        /// Each read goes through LoadActivationDetails, which after the first successful load only
        /// returns the cache; a missing code or key gives false.
        /// </summary>
        public static bool IsActivated
        {
            get
            {
                bool isActivated = false;
                if (LoadActivationDetails() != null && !string.IsNullOrEmpty(LoadActivationDetails().ActivationCode) && !string.IsNullOrEmpty(LoadActivationDetails().Key) )
                {
                    // Finds the product whose key equals the first nine characters of the saved
                    // code.
                    var prods = Products.Where(item => LoadActivationDetails().ActivationCode.Substring(0,9) == item.Key).Select(s => s.Value);
                    if (prods.Count() > 0)
                    {
                        Product foundProduct = prods.First();
                        // An unknown prefix or a product belonging to another application leaves
                        // the result false; only a matching product leads to the hash comparison.
                        if (foundProduct.Name == _applicationHashString)
                            isActivated = (HashActivationCode(LoadActivationDetails().ActivationCode) == LoadActivationDetails().Key);
                    }
                }
                return isActivated;
            }
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. The code must carry both "Name" and "Expires"
        /// fields, and the user seed must match the e-mail. Only an expiry that decodes to 0 is
        /// saved as an activation.
        /// </summary>
        private static void OnActivationBackgroundWorkHandle(string aquaCryptoKey, string email)
        {
            // Starts as Failed, so any path that sets nothing else, including an exception or an
            // empty decode result, ends with the generic error dialog.
            ActivationEnum enumResult = ActivationEnum.Failed;
            String actMessage = Resources.ActivationKeyError;
            String actComment = Resources.ActivationKeyErrorComment;
            TaskDialog td = null;
            Product foundProduct = null;

            try
            {
                string aquaEmail=string.Empty;
                string aquaExpiration = string.Empty;

                // A null decoder throws here, which the catch turns into a logged Failed result.
                System.Collections.Generic.Dictionary<string, string> myDictionary = _aquaCrypto.InfoFromRegCode(aquaCryptoKey);

                if (myDictionary != null && myDictionary.Count>0)
                {
                    if (myDictionary.ContainsKey("Name"))
                        aquaEmail = myDictionary["Name"];

                    if (myDictionary.ContainsKey("Expires"))
                      aquaExpiration = myDictionary["Expires"];

                    // A missing field means the code did not decode for this application, so its
                    // prefix is looked up to see whether it belongs to another product; an unknown
                    // prefix or one naming this application stays Failed.
                    if (string.IsNullOrEmpty(aquaEmail) || string.IsNullOrEmpty(aquaExpiration))
                    {
                        // Text shorter than nine characters throws here and is caught, leaving the
                        // result Failed.
                        string serialPrefix = aquaCryptoKey.Substring(0, 9);
                        var prods = Products.Where(item => serialPrefix == item.Key).Select(s => s.Value);
                        if (prods.Count() > 0)
                        {
                            foundProduct = prods.First();
                            if (foundProduct.Name != _applicationHashString)
                            {
                                // Not Failed, so the generic error dialog in finally is skipped; the
                                // dialog naming the product is built there, on the UI thread.
                                enumResult = ActivationEnum.BadApplication;
                            }
                        }
                    }
                    else
                    {
                        // The seed derived from the entered e-mail must equal the "Name" field
                        // taken from the code.
                        string testAquaEmail = _aquaCrypto.GetUserSeedForName(null, email, null);

                        if (aquaEmail != testAquaEmail)
                        {
                            actMessage = Zennevia.Activation.Properties.Resources.ActivationKeyEmailError;
                            actComment = Zennevia.Activation.Properties.Resources.ActivationKeyEmailErrorComment;
                            enumResult = ActivationEnum.BadAddress;
                        }
                        else
                        {
                            // Any non-zero decoded value, whatever its sign, is reported as
                            // Expired and nothing is saved.
                            int daysToExpire = _aquaCrypto.DecodeDate(aquaExpiration);

                            if (daysToExpire == 0) // Never expired
                            {
                                ActivationDetails details = new ActivationDetails();
                                details.Email = email;
                                // Also fills Key through the setter, so IsActivated can verify
                                // this code afterwards when its prefix maps to this application.
                                details.ActivationCode = aquaCryptoKey;
                                // SerialRegistration is left false for codes accepted here.
                                details.ActivationCodeRegistration = true;

                                // Runs on the worker thread; if it throws, enumResult is still
                                // Failed, so the error dialog is shown.
                                SaveActivationDetails(details);
                                enumResult = ActivationEnum.Succeed;
                            }
                            else
                            {
                                actMessage = Zennevia.Activation.Properties.Resources.ActivationKeyExpired;
                                actComment = Zennevia.Activation.Properties.Resources.ActivationKeyExpiredComment;
                                enumResult = ActivationEnum.Expired;
                            }
                        }
                    } 
                } 
            }
            catch (Exception innerException)
            {
                Logger.Write(string.Format("Licence.OnActivationBackgroundWorkHandle error : {0}{1}{2}", innerException.Message, Environment.NewLine, innerException.StackTrace));
            }
            finally 
            {
                // Runs even after an exception, and blocks the worker until the UI thread has
                // shown any dialog, reset the deployment settings and raised ActivationProcessed.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // BadApplication is only set after the prefix lookup found a product, so
                    // foundProduct is non-null in this branch.
                    if (enumResult == ActivationEnum.BadApplication)
                    {
                        // These UI objects are built on the UI thread.
                        TextBlock commentTextBlock = new TextBlock();
                        commentTextBlock.Foreground = (System.Windows.Media.Brush)System.Windows.Application.Current.TryFindResource(Zennevia.Wpf.Themes.ResourcesKeys.NormalTextBrush);
                        // Names this application's versioned name and the product the code belongs
                        // to.
                        commentTextBlock.Text = string.Format(Zennevia.Activation.Properties.Resources.BadApplicationActivationCodeComment, Windows.Application.MajorVersionedName, foundProduct.Name);

                        Hyperlink downloadHyperlink = new Hyperlink();
                        downloadHyperlink.NavigateUri = foundProduct.DownloadUrl;
                        TextBlock downloadTextBlock = new TextBlock();
                        downloadTextBlock.Text = string.Format(Zennevia.Activation.Properties.Resources.DownloadApplication, foundProduct.Name);
                        downloadHyperlink.Inlines.Add(downloadTextBlock);
                        // Both links open through OnHyperlinkNavigateHandle, since a Hyperlink
                        // outside a navigation host does not navigate on its own.
                        downloadHyperlink.RequestNavigate += new RequestNavigateEventHandler(OnHyperlinkNavigateHandle);

                        Hyperlink buyHyperlink = new Hyperlink();
                        buyHyperlink.NavigateUri = new Uri(Zennevia.Activation.Properties.Resources.BuyUrl);
                        TextBlock buyTextBlock = new TextBlock();
                        buyTextBlock.Text = string.Format(Zennevia.Activation.Properties.Resources.BuyApplication, Windows.Application.MajorVersionedName);
                        buyHyperlink.Inlines.Add(buyTextBlock);
                        buyHyperlink.RequestNavigate += new RequestNavigateEventHandler(OnHyperlinkNavigateHandle);

                        // Two line breaks separate the comment from the download link, the Or text
                        // and the buy link that follow it.
                        commentTextBlock.Inlines.Add(new LineBreak());
                        commentTextBlock.Inlines.Add(new LineBreak());
                        commentTextBlock.Inlines.Add(downloadHyperlink);
                        commentTextBlock.Inlines.Add(Zennevia.Activation.Properties.Resources.Or);
                        commentTextBlock.Inlines.Add(buyHyperlink);

                        td = new TaskDialog();
                        td.Content = commentTextBlock;
                        td.TaskDialogButton = TaskDialogButton.OK;
                        td.Header = Zennevia.Activation.Properties.Resources.BadApplication;
                        td.HeaderIcon = TaskDialogIcon.Warning;
                        td.TaskDialogWindow.Title = Zennevia.Activation.Properties.Resources.BadApplicationTitle;
                        td.Show();
                    }
                    // Only Failed shows this generic dialog; Succeed, BadAddress and Expired show
                    // nothing here and reach callers only through the event.
                    if (enumResult == ActivationEnum.Failed)
                    {
                        td = new TaskDialog();
                        td.Content = actComment;
                        td.TaskDialogButton = TaskDialogButton.OK;
                        td.Header = actMessage;
                        td.HeaderIcon = TaskDialogIcon.Error;
                        td.TaskDialogWindow.Title = actMessage;
                        td.Show();
                    }
                    // Reset Settings.
                    Deployment.Local.Reset();
                    // Raised on the UI thread, so handlers can update UI directly.
                    RaiseActivationProcessed(enumResult);
                }), null);
            }
        }

        private static void OnResponseCompleteHandle(HttpResponseCompleteEventArgs obj)
        {
            // Invoke is synchronous, so the thread that delivered the response waits until
            // AfterResponse has finished on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { AfterResponse(obj); }), null);
        }
        
        static void OnHyperlinkNavigateHandle( object sender, RequestNavigateEventArgs e )
        {
            try
            {
                // Opens the URI with the shell's default handler; Handled is set only after that
                // succeeds, so a failure is logged and the event stays unhandled.
                Process.Start( new ProcessStartInfo( e.Uri.AbsoluteUri ) );
                e.Handled = true;
            }
            catch (System.Exception ex)
            {
                Logger.Write(string.Format("Licence.OnHyperlinkNavigateHandle error : {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }
        }

        static void RaiseActivationProcessed(ActivationEnum status)
        {
            // The sender is null because the event is static; with no subscribers the outcome is
            // dropped.
            if (ActivationProcessed != null)
            {
                ActivationProcessed(null, new ActivationArgs() { Action = status });
            }
        }
    }
}
