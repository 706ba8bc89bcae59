/*
 * Keeps a time-limited trial's state in three places: a start date and a check date under a
 * per-version registry key in the current user's hive, and a copy of the start date in an isolated
 * storage file. Each date is written as an invariant-culture string, encrypted with ProtectedData
 * under machine scope and stored as Base64; the getters reverse those steps and cache the first
 * value they read in static fields. IsExpired cross-checks the three copies, rebuilds whichever
 * are missing, starts a new trial when none exist, and renews the check date while the trial
 * lasts. HasReachedEndTrialDate and TimeLeftSinceReachedDate measure against a fixed end date
 * given per instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Zennevia.Crypts;
using Zennevia.Windows;
using Microsoft.Win32;

namespace Zennevia.Activation
{
    /// <summary>
    /// Trial Helper
    /// </summary>
    public class Trial
    {
        #region Members

        /// <summary>
        /// Trial length, used both by TimeLeft and by the expiry test in IsExpired.
        /// </summary>
        private static readonly TimeSpan m_TrialTimeSpan = TimeSpan.FromDays(31.0);
        private static readonly byte[] Entropy = new byte[] { 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// The placeholder is filled with Crypt.Hash of Application.MajorVersionedName, so each
        /// major version gets its own key under HKEY_CURRENT_USER.
        /// </summary>
        private static readonly string k_RegistrySoftwareKeyName = @"SOFTWARE\{0}\Shared\Trial";
        /// <summary>
        /// Computed once per process, so the file name stays the same for a given
        /// Application.MajorVersionedName.
        /// </summary>
        private static readonly string k_isolatedStorageSaveFileName = Zennevia.Crypts.Crypt.Hash(string.Concat("TRIAL_FILE_PREFIX", Application.MajorVersionedName, "52340"));

        /// <summary>
        /// Scoped to the current user and this assembly, so another user or assembly sees a
        /// different store.
        /// </summary>
        private static readonly IsolatedStorageFile m_IsolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null);
        /// <summary>
        /// Cache of the date read from the isolated storage file by GetStoredDate.
        /// </summary>
        private static DateTime? m_LastLaunchDate;
        /// <summary>
        /// Cache of the registry start date read by GetRegistryDate.
        /// </summary>
        private static DateTime? m_TrialStartDate;

        /// <summary>
        /// Cache of the registry check date read by GetRegistryCheckDate.
        /// </summary>
        private static DateTime? m_SecondChanceStartDate;

        /// <summary>
        /// Returns the cached start date if present, otherwise reads it from the registry; null
        /// when the value is absent or empty. The setters write only the registry, so once a value
        /// is cached, later calls keep returning it.
        /// </summary>
        internal static DateTime? GetRegistryDate()
        {
            if (m_TrialStartDate == null)
            {
                string trialDateString;

                // CreateSubKey opens the key or creates it, so even a read leaves an empty key in
                // place.
                RegistryKey softwareSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Format(k_RegistrySoftwareKeyName, Crypts.Crypt.Hash(Application.MajorVersionedName)), RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (softwareSubKey != null)
                {
                    trialDateString = softwareSubKey.GetValue(Crypts.Crypt.Hash("Time")) as string;
                    // Decoding mirrors SetRegistryDate: Base64, then ProtectedData.Unprotect, then
                    // a UTF-16 string parsed with the invariant culture; corrupted data throws
                    // here.
                    if (!string.IsNullOrEmpty(trialDateString))
                        m_TrialStartDate = DateTime.Parse(Encoding.Unicode.GetString(ProtectedData.Unprotect(System.Convert.FromBase64String(trialDateString), Entropy, DataProtectionScope.LocalMachine)), DateTimeFormatInfo.InvariantInfo);
                }
            }
            return m_TrialStartDate;
        }

        /// <summary>
        /// The value must not be null, because value.Value throws InvalidOperationException when it
        /// is.
        /// </summary>
        internal static void SetRegistryDate(DateTime? value)
        {
            RegistryKey softwareSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Format(k_RegistrySoftwareKeyName, Crypts.Crypt.Hash(Application.MajorVersionedName)), RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (softwareSubKey != null)
                softwareSubKey.SetValue(Crypts.Crypt.Hash("Time"), System.Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(value.Value.ToString(DateTimeFormatInfo.InvariantInfo)), Entropy, DataProtectionScope.LocalMachine)));
        }

        /// <summary>
        /// Same read, cache and decode steps as GetRegistryDate, but for the separate check-date
        /// value.
        /// </summary>
        internal static DateTime? GetRegistryCheckDate()
        {
            if (m_SecondChanceStartDate == null)
            {
                string trialDateString;

                RegistryKey softwareSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Format(k_RegistrySoftwareKeyName, Crypts.Crypt.Hash(Application.MajorVersionedName)), RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (softwareSubKey != null)
                {
                    trialDateString = softwareSubKey.GetValue(Crypts.Crypt.Hash("Updated_Time")) as string;
                    if (!string.IsNullOrEmpty(trialDateString))
                        m_SecondChanceStartDate = DateTime.Parse(Encoding.Unicode.GetString(ProtectedData.Unprotect(System.Convert.FromBase64String(trialDateString), Entropy, DataProtectionScope.LocalMachine)), DateTimeFormatInfo.InvariantInfo);
                }
            }
            return m_SecondChanceStartDate;
        }

        internal static void SetRegistryCheckDate(DateTime? value)
        {
            RegistryKey softwareSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Format(k_RegistrySoftwareKeyName, Crypts.Crypt.Hash(Application.MajorVersionedName)), RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (softwareSubKey != null)
                softwareSubKey.SetValue(Crypts.Crypt.Hash("Updated_Time"), System.Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(value.Value.ToString(DateTimeFormatInfo.InvariantInfo)), Entropy, DataProtectionScope.LocalMachine)));
        }

        /// <summary>
        /// Reads the file only while nothing is cached and a file with the exact name exists;
        /// otherwise returns the cached value or null.
        /// </summary>
        internal static DateTime? GetStoredDate()
        {
            if (m_LastLaunchDate == null && m_IsolatedStorageFile.GetFileNames(k_isolatedStorageSaveFileName).Count() > 0)
            {
                using (IsolatedStorageFileStream oStream = new IsolatedStorageFileStream(k_isolatedStorageSaveFileName, FileMode.Open, m_IsolatedStorageFile))
                using (TextReader oReader = new StreamReader(oStream))
                {
                    m_LastLaunchDate = DateTime.Parse(Encoding.Unicode.GetString(ProtectedData.Unprotect(System.Convert.FromBase64String(oReader.ReadToEnd()), Entropy, DataProtectionScope.LocalMachine)), DateTimeFormatInfo.InvariantInfo);
                }
            }

            return m_LastLaunchDate;
        }

        internal static void SetStoredDate(DateTime? value)
        {
            // FileMode.Create replaces any earlier file, so only the latest date is kept.
            using (IsolatedStorageFileStream oStream = new IsolatedStorageFileStream(k_isolatedStorageSaveFileName, FileMode.Create, m_IsolatedStorageFile))
            using (TextWriter oWriter = new StreamWriter(oStream))
            {
                oWriter.Write(System.Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(value.Value.ToString(DateTimeFormatInfo.InvariantInfo)), Entropy, DataProtectionScope.LocalMachine)));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Trial"/> class.
        /// </summary>
        /// <param name="endTrialDate">The end trial date.</param>
        public Trial(DateTime endTrialDate)
        {
            // Overrides the default set by the field initializer, which runs before this body.
            m_EndTrialDate = endTrialDate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the time left.
        /// </summary>
        /// <value>The time left.</value>
        public static TimeSpan TimeLeft
        {
            get
            {
                DateTime? canReadTrialStartDate = GetRegistryDate();
                
                // No recorded start date counts as zero time left. Example: a trial started 10
                // days ago gives 31 − 10 = 21 days; after 40 days the result is −9 days.
                if (canReadTrialStartDate != null)
                    return m_TrialTimeSpan - (DateTime.Now - GetRegistryDate().Value);
                return TimeSpan.Zero;
            }
        }

        private DateTime m_EndTrialDate = DateTime.Parse("31/12/2011", DateTimeFormatInfo.InvariantInfo);
        /// <summary>
        /// Gets the end data.
        /// </summary>
        /// <value>The end trial data.</value>
        public TimeSpan TimeLeftSinceReachedDate
        {
            get
            {
                // Positive before the end date and negative after it.
                return m_EndTrialDate - DateTime.Now;
            }
        }

        #endregion

        /// <summary>
        /// Removes the trial.
        /// </summary>
        public static void RemoveTrial()
        {
            // Passing false means a missing key does not throw. The cached dates in the static
            // fields stay as they are.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(string.Format(k_RegistrySoftwareKeyName, Crypts.Crypt.Hash(Application.MajorVersionedName)), false);
            foreach (string file in m_IsolatedStorageFile.GetFileNames(k_isolatedStorageSaveFileName))
            {
                m_IsolatedStorageFile.DeleteFile(file);
            }
        }

        /// <summary>
        /// Determines whether [has reached end trial date].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has reached end trial date]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasReachedEndTrialDate()
        {
            // Starts as reached, so any path that does not clear it reports the end date as
            // reached.
            bool hasReachedEndDate = true;

            DateTime? canReadLastTrialDate = GetRegistryCheckDate();
            // The first call, with no check date yet, records the current time and does not report
            // the end as reached.
            if (!canReadLastTrialDate.HasValue)
            {
                SetRegistryCheckDate(DateTime.Now);

                hasReachedEndDate = false;
            }
            else
            {
                // Not reached only while the stored check date lies in the past and the end date
                // has not passed. The check date is not renewed here.
                if (GetRegistryCheckDate().Value < DateTime.Now && m_EndTrialDate >= DateTime.Now)
                {

                    if (TimeLeftSinceReachedDate.Days >= 0)
                    {
                        hasReachedEndDate = false;
                    }
                }
            }

            return hasReachedEndDate;
        }

        /// <summary>
        /// Determines whether this instance is expired.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is expired; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsExpired()
        {
            // Starts as expired, so every path that does not clear it, including the catch,
            // reports expiry.
            bool isExpired = true;

            // Snapshot taken before any writes. Later checks query the store again because the
            // steps below may create the file.
            bool isolatedStorageFileExists = m_IsolatedStorageFile.GetFileNames(k_isolatedStorageSaveFileName).Count() > 0;

            try
            {
                // if the dates in registry exist but the date in isolated storage doesn't exist
                if (GetRegistryDate() != null && GetRegistryCheckDate() != null && !isolatedStorageFileExists)
                {
                    SetStoredDate(GetRegistryDate());
                }

                // rebuild the dates in registry if there is a trial store file in the isolated storage
                if (GetRegistryDate() == null && GetRegistryCheckDate() == null)
                {
                    // The file alone restores both registry dates, and both get the stored start
                    // date.
                    if (isolatedStorageFileExists)
                    {
                        SetRegistryDate(GetStoredDate());
                        SetRegistryCheckDate(GetStoredDate());
                    }
                }

                // create trial dates if they are null
                if (GetRegistryDate() == null && GetRegistryCheckDate() == null && m_IsolatedStorageFile.GetFileNames(k_isolatedStorageSaveFileName).Count() == 0)
                {
                    DateTime setDate = DateTime.Now;
                    SetRegistryDate(setDate);
                    SetRegistryCheckDate(setDate);
                    SetStoredDate(setDate);
                    isExpired = false;
                    return isExpired;
                }

                // still within the trial period: renew the check date
                if (GetRegistryDate() != null && GetRegistryCheckDate() != null && m_IsolatedStorageFile.GetFileNames(k_isolatedStorageSaveFileName).Count() > 0)
                {
                    // The registry start date and the file date must match, otherwise the result
                    // stays expired.
                    if (GetRegistryDate().Value == GetStoredDate().Value)
                    {
                        if (GetRegistryCheckDate().Value < DateTime.Now)
                        {
                            // Example: a start 20 days ago plus 31 days is still in the future, so
                            // the check date is renewed. A start 40 days ago leaves the result
                            // expired.
                            if (GetRegistryDate().Value + m_TrialTimeSpan > DateTime.Now)
                            {
                                SetRegistryCheckDate(DateTime.Now);
                                isExpired = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as an unreadable value, a failed Unprotect or a null date
                // reaching .Value, is treated as expired.
                isExpired = true;

            }

            return isExpired;
        }
    }
}
