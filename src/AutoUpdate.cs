/*
 * Checks a server for a newer version of the application, downloads the update archive into an
 * "update" folder beside the running executable, and extracts it over the install folder with the
 * 7z tool kept in that same folder. The available version is a short text fetched on a worker
 * thread that is abandoned after a timeout. AutoUpdateAvailable compares that text with a
 * four-part local version. Downloading is asynchronous through one WebClient, with progress,
 * completion and errors raised as events and Cancel reaching the stored client. BeginInstall
 * expects download to have finished, since install reads update.zip from the folder that download
 * writes to.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using System.IO;

namespace LT55AutoUpdate
{
    public class AutoUpdate
    {
        /// <summary>
        /// Default source of the available version text; the three testing constants replace it
        /// when marker files exist in the update folder, as chosen in DetermineAvailableVersion.
        /// </summary>
        public const string AUTO_UPDATE_URL = "http://www.updates.example/lt55/next_gen.txt";
        public const string TESTING_AUTO_UPDATE_URL = "http://www.updates.example/lt55/update_internal.txt";
        public const string TESTING_NEXT_GEN_AUTO_UPDATE_URL = "http://www.updates.example/lt55/update_next_gen.txt";
        public const string TESTING_NEXT_GEN_PRE_AUTO_UPDATE_URL = "http://www.updates.example/lt55/update_next_gen_pre.txt";
        private const string UPDATE_URL = "http://updates.example/lt55/";
        /// <summary>
        /// Static, so all instances share it; the worker thread in DetermineAvailableVersion writes
        /// it and AvailableVersionImpl reads it after the join.
        /// </summary>
        private static string _availableVersion;
        /// <summary>
        /// Set by the first progress callback so DownloadStarted is raised once; nothing in the
        /// shown code resets it, so a second download on the same instance raises no
        /// DownloadStarted.
        /// </summary>
        private bool _started = false;
        /// <summary>
        /// Kept so that Cancel can reach the client of the download in progress; null until
        /// download first runs.
        /// </summary>
        private WebClient _client;

        public event EventHandler DownloadComplete;
        public event ErrorEventHandler DownloadError;
        public event EventHandler InstallComplete;
        public event ErrorEventHandler InstallError;
        public event EventHandler<DownloadStartedEventArgs> DownloadStarted;
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        #region Download Methods

        /// <summary>
        /// Runs download on a thread-pool thread through the delegate's BeginInvoke, so the caller
        /// returns at once and learns the outcome only through the events.
        /// </summary>
        public void BeginDownload(string versionNumber)
        {
            downloadDelegate downloadDelegate = new downloadDelegate(download);
            downloadDelegate.BeginInvoke(versionNumber, null, null);
        }

        public void download(string versionNumber)
        {
            try
            {
                // The same client is both the using variable and the field that Cancel uses.
                using (WebClient client = _client = new WebClient())
                {
                    //Set up url and temp file
                    string executablePath = Application.ExecutablePath;
                    FileInfo executableInfo = new FileInfo(executablePath);
                    // The "update" folder beside the executable is shared with install and the
                    // version check, so the archive saved here is the one install extracts.
                    DirectoryInfo updateDirectory = new DirectoryInfo(Path.Combine(executableInfo.Directory.FullName, "update"));

                    // Handlers are attached before the download starts so that no early progress
                    // or completion callback is missed.
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Client_DownloadProgressChanged);
                    client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Client_DownloadFileCompleted);

                    // Encrypted installs, as detected by IsEncrypted, get the encrypted archive;
                    // both variants are saved as update.zip, the name install extracts.
                    if (!IsEncrypted)
                    {
                        client.DownloadFileAsync(new Uri(Path.Combine(UPDATE_URL, versionNumber, versionNumber + "_update.zip")), Path.Combine(updateDirectory.FullName, "update.zip"));
                    }
                    else
                    {
                        client.DownloadFileAsync(new Uri(Path.Combine(UPDATE_URL, versionNumber, versionNumber + "_encrypted_update.zip")), Path.Combine(updateDirectory.FullName, "update.zip"));
                    }
                }
            }
            catch (Exception exc)
            {
                // Reports failures raised while setting up or starting the download; failures
                // during the transfer arrive later in Client_DownloadFileCompleted instead.
                DownloadError(this, new ErrorEventArgs(exc));
            }
        }

        /// <summary>
        /// Raises exactly one of DownloadError or DownloadComplete per finished download.
        /// </summary>
        void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download is an error; a cancelled one still completes, so Cancel can close.
            if (e.Error != null && !e.Cancelled)
            {
                if (DownloadError != null)
                {
                    DownloadError(this, new ErrorEventArgs(e.Error));
                }
            }
            else if (DownloadComplete != null)
            {
                DownloadComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The first callback also raises DownloadStarted with the total size; every callback, the
        /// first included, is then forwarded as DownloadProgressChanged with the WebClient as
        /// sender rather than this object.
        /// </summary>
        void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (!_started)
            {
                if (DownloadStarted != null)
                {
                    DownloadStarted(sender, new DownloadStartedEventArgs(e.TotalBytesToReceive));
                }

                _started = true;
            }

            if (DownloadProgressChanged != null)
            {
                DownloadProgressChanged(sender, e);
            }
        }

        #endregion

        #region Install Methods

        /// <summary>
        /// Blocks the calling thread with a modal OK/Cancel dialog for as long as a process with
        /// the watched name is found; Cancel exits the application instead of installing, and only
        /// an empty scan lets extraction start.
        /// </summary>
        public void BeginInstall()
        {
            bool foundLaserTemplatorProcess = true;

            while (foundLaserTemplatorProcess)
            {
                // Reset on each pass so the loop ends as soon as a scan finds no matching process.
                foundLaserTemplatorProcess = false;
                foreach (System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcessesByName("evnevan.precisionlasertemplator"))
                {
                    if (proc.ProcessName.ToLower() == "evnevan.precisionlasertemplator")
                    {
                        foundLaserTemplatorProcess = true;
                    }
                }

                if (foundLaserTemplatorProcess)
                {
                    string message = "The Laser Templator is still running please shutdown running instances then press ok to continue update, or press cancel to cancel the upgrade.";

                    DialogResult result = MessageBox.Show(message, "Unable To Install Update", MessageBoxButtons.OKCancel);
                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        // Application.Exit asks the message loops to close, and the return keeps
                        // the install from being queued.
                        Application.Exit();
                        return;
                    }
                }
            }

            installDelegate installDelegate = new installDelegate(install);
            // install runs on a thread-pool thread, so InstallComplete and InstallError may be
            // raised off the UI thread.
            installDelegate.BeginInvoke(null, null);
        }

        /// <summary>
        /// Extracts update.zip from the update folder into its parent folder (-o..), overwriting
        /// existing files without prompting (-aoa).
        /// </summary>
        private void install()
        {
            try
            {
                string executablePath = Application.ExecutablePath;
                FileInfo executableInfo = new FileInfo(executablePath);
                DirectoryInfo updateDirectory = new DirectoryInfo(Path.Combine(executableInfo.Directory.FullName, "update"));

                System.Diagnostics.Process p1 = new System.Diagnostics.Process();
                p1.StartInfo.WorkingDirectory = updateDirectory.FullName;
                // The extractor is looked for in the update folder itself; if it is absent, Start
                // throws and the catch below replaces the message.
                p1.StartInfo.FileName = Path.Combine(updateDirectory.FullName, "7z");
                p1.StartInfo.Arguments = "x update.zip -o.. -aoa";
                p1.StartInfo.CreateNoWindow = true;
                p1.StartInfo.UseShellExecute = false;
                // Output is captured so it can go into the error message; reading it to the end
                // before WaitForExit drains the pipe so the child cannot stall on a full buffer.
                p1.StartInfo.RedirectStandardOutput = true;
                p1.EnableRaisingEvents = true;
                // The Exited handler raises InstallComplete only for exit code 0, while nonzero
                // codes are reported below, so each run yields one event.
                p1.Exited += new EventHandler(p1_Exited);
                p1.Start();
                string outputString = p1.StandardOutput.ReadToEnd();
                p1.WaitForExit();

                if (p1.ExitCode != 0)
                {
                    if (InstallError != null)
                    {
                        // Combines the exit code and the captured output, so exit code 2 gives
                        // "Invalid exit code - 2" followed by whatever the tool printed.
                        Exception exc = new Exception(String.Format("Invalid exit code - {0}\n\r{1}", p1.ExitCode, outputString));
                        InstallError(this, new ErrorEventArgs(exc));
                    }
                }
            }
            catch (Exception exc)
            {
                // Matches on the message text of the exception thrown when the executable cannot
                // be found, so this replacement depends on that wording.
                if (exc.Message.Contains("file specified"))
                {
                    exc = new Exception("Unable to find 7-Zip command line utility");
                }
                if (InstallError != null)
                {
                    InstallError(this, new ErrorEventArgs(exc));
                }
            }
        }

        /// <summary>
        /// Raised when the extractor exits, on a thread-pool thread.
        /// </summary>
        void p1_Exited(object sender, EventArgs e)
        {
            if (InstallComplete != null && ((System.Diagnostics.Process)sender).ExitCode == 0)
            {
                InstallComplete(this, EventArgs.Empty);
            }
        }

        #endregion 

        #region Available Version Methods

        /// <summary>
        /// Waits at most 3000 ms for the server.
        /// </summary>
        public static string AvailableVersion()
        {
            return AvailableVersionImpl(3000);
        }

        public static string AvailableVersion(int millisecondsTimeout)
        {
            return AvailableVersionImpl(millisecondsTimeout);
        }


        /// <summary>
        /// Runs the lookup on a new thread, waits up to the timeout, and aborts it if still
        /// running. The result is "Unable to find" when the lookup fails, times out before writing,
        /// or anything here throws; AutoUpdateAvailableImpl cannot parse that text and so returns
        /// false.
        /// </summary>
        private static string AvailableVersionImpl(int millisecondsTimeout)
        {
            System.Threading.Thread thread = null;
            try
            {
                // Reset first so that a value left by an earlier call is not returned after a
                // timeout.
                _availableVersion = "Unable to find";

                thread = new System.Threading.Thread(DetermineAvailableVersion);
                thread.Start();

                thread.Join(millisecondsTimeout);

                if (thread != null && thread.IsAlive)
                {
                    thread.Abort();
                }

                return _availableVersion;
            }
            catch
            {
                return "Unable to find";
            }
            finally
            {
                if (thread != null && thread.IsAlive)
                {
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// Marker files are checked in order and later ones override earlier ones, so with both
        /// testing.txt and testing_nextgen_pre.txt present the last testing URL wins.
        /// </summary>
        private static void DetermineAvailableVersion()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    string url = AUTO_UPDATE_URL;
                    string executablePath = Application.ExecutablePath;
                    FileInfo executableInfo = new FileInfo(executablePath);
                    DirectoryInfo updateDirectory = new DirectoryInfo(Path.Combine(executableInfo.Directory.FullName, "update"));

                    if (File.Exists(Path.Combine(updateDirectory.FullName, "testing.txt")))
                    {
                        url = TESTING_AUTO_UPDATE_URL;
                    }

                    if (File.Exists(Path.Combine(updateDirectory.FullName, "testing_nextgen.txt")))
                    {
                        url = TESTING_NEXT_GEN_AUTO_UPDATE_URL;
                    }
                    if (File.Exists(Path.Combine(updateDirectory.FullName, "testing_nextgen_pre.txt")))
                    {
                        url = TESTING_NEXT_GEN_PRE_AUTO_UPDATE_URL;
                    }

                    Console.Out.WriteLine("url = {0}", url);

                    string verStr = client.DownloadString(url);
                    // Trimming drops surrounding whitespace such as a trailing newline, so the
                    // text can be split and parsed as a version.
                    _availableVersion = verStr.Trim();
                }
            }
            catch (Exception exc)
            {
                Console.Out.WriteLine("exc.Message = {0}", exc.Message);
                _availableVersion = "Unable to find";
            }
        }

        #endregion

        #region Static Path Methods

        /// <summary>
        /// Reads the file version of the main executable beside this one, falling back to the
        /// encrypted executable's name when the first file is absent.
        /// </summary>
        public static string CurrentVersion()
        {
            string executablePath = Application.ExecutablePath;
            FileInfo executableInfo = new FileInfo(executablePath);
            string executableFilePath = Path.Combine(executableInfo.Directory.FullName, "EvneVan.PrecisionLaserTemplator.exe");

            if (!File.Exists(executableFilePath))
            {
                executableFilePath = Path.Combine(executableInfo.Directory.FullName, "EvneVan.EncryptedPrecisionLaserTemplator.exe");
            }

            System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(executableFilePath);
            return fileInfo.FileVersion;
        }

        /// <summary>
        /// Default timeout is 30000 ms, ten times the 3000 ms used by AvailableVersion().
        /// </summary>
        public bool AutoUpdateAvailble(string currentVersion)
        {
            return AutoUpdateAvailableImpl(currentVersion, 30000);
        }

        public bool AutoUpdateAvailble(string currentVersion, int millisecondsTimeout)
        {
            return AutoUpdateAvailableImpl(currentVersion, millisecondsTimeout);
        }

        private static bool AutoUpdateAvailableImpl(string currentVersion, int millisecondsTimeout)
        {
            try
            {
                if (string.IsNullOrEmpty(currentVersion))
                {
                    throw new ArgumentNullException("currentVersion");
                }

                // Exactly four integer parts are required; "2.1.3" throws ArgumentException, which
                // the catch turns into false.
                string[] versionStrArr = currentVersion.Split(new []{'.'});

                if (versionStrArr.Length != 4)
                {
                    throw new ArgumentException("Version must be in x.x.x.x format", "currentVersion");
                }
                int majorVer = int.Parse(versionStrArr[0]);
                int minorVer = int.Parse(versionStrArr[1]);
                int build = int.Parse(versionStrArr[2]);
                int revision = int.Parse(versionStrArr[3]);

                string availableVersion = AvailableVersion(millisecondsTimeout);
                 // The available version is not length-checked, so fewer than four parts throws
                 // while indexing and also ends in the catch.
                 versionStrArr = availableVersion.Split(new[] {'.'});
                int otherMajorVer = int.Parse(versionStrArr[0]);
                int otherMinorVer = int.Parse(versionStrArr[1]);
                int otherBuild = int.Parse(versionStrArr[2]);
                int otherRevision = int.Parse(versionStrArr[3]);

                if (otherMajorVer > majorVer)
                {
                    return true;
                }
                else if (otherMajorVer == majorVer && otherMinorVer > minorVer)
                {
                    return true;
                }
                else if (otherMajorVer == majorVer && otherMinorVer == minorVer && otherBuild > build)
                {
                    return true;
                }
                else if (otherMajorVer == majorVer && otherMinorVer == minorVer && otherBuild == build && otherRevision > revision)
                {
                    return true;
                }
                
                    return false;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// The completion handler then fires with Cancelled set and raises DownloadComplete, not
        /// DownloadError.
        /// </summary>
        public void Cancel()
        {
            if (_client != null)
            {
                _client.CancelAsync();
            }
        }

        /// <summary>
        /// Uses local application data when the OS major version is 5 and roaming data otherwise;
        /// if the LT55-XL folder is absent, the LaserTemplator path is returned without checking
        /// that it exists.
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.ApplicationData;

                if (Environment.OSVersion.Version.Major == 5)
                {
                    folder = System.Environment.SpecialFolder.LocalApplicationData;
                }

                string path = Path.Combine(System.Environment.GetFolderPath(folder), @"LT55-XL\v2.0\");

                if (!Directory.Exists(path))
                {
                    path = path.Replace(@"\LT55-XL\", @"\LaserTemplator\");
                }

                return path;
            }
        }

        public static string EncryptionSettingsPath
        {
            get
            {
                return Path.Combine(ApplicationDataPath, "LT55.encrypt");
            }
        }

        /// <summary>
        /// True when an LT55.encrypt file sits beside the executable or in the application data
        /// folder; download uses it to pick the archive variant.
        /// </summary>
        private bool IsEncrypted
        {
            get
            {
                string executablePath = Application.ExecutablePath;
                FileInfo executableInfo = new FileInfo(executablePath);
                string lt55EncryptFilePath = Path.Combine(executableInfo.Directory.FullName, "LT55.encrypt");
                if (File.Exists(lt55EncryptFilePath))
                {
                    return true;
                }
                else if (File.Exists(EncryptionSettingsPath))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Passes the available version first and the current version second to
        /// VersionInfo.ChangeLog.
        /// </summary>
        public static string ChangeLog(string currentVersion, string availableVersion)
        {
            return VersionInfo.ChangeLog(availableVersion, currentVersion);
        }

        #endregion

        #region Devices Methods

        /// <summary>
        /// Works like install but extracts devices.zip and attaches no Exited handler, so success
        /// raises no event and only failures reach InstallError.
        /// </summary>
        private void installDevices()
        {
            try
            {
                string executablePath = Application.ExecutablePath;
                FileInfo executableInfo = new FileInfo(executablePath);
                DirectoryInfo updateDirectory = new DirectoryInfo(Path.Combine(executableInfo.Directory.FullName, "update"));

                System.Diagnostics.Process p1 = new System.Diagnostics.Process();
                p1.StartInfo.WorkingDirectory = updateDirectory.FullName;
                p1.StartInfo.FileName = Path.Combine(updateDirectory.FullName, "7z");
                p1.StartInfo.Arguments = "x devices.zip -o.. -aoa";
                p1.StartInfo.CreateNoWindow = true;
                p1.StartInfo.UseShellExecute = false;
                p1.StartInfo.RedirectStandardOutput = true;
                p1.Start();
                string outputString = p1.StandardOutput.ReadToEnd();
                p1.WaitForExit();

                if (p1.ExitCode != 0)
                {
                    if (InstallError != null)
                    {
                        Exception exc = new Exception(String.Format("Invalid exit code - {0}\n\r{1}", p1.ExitCode, outputString));
                        InstallError(this, new ErrorEventArgs(exc));
                    }
                }
            }
            catch (Exception exc)
            {
                if (exc.Message.Contains("file specified"))
                {
                    exc = new Exception("Unable to find 7-Zip command line utility");
                }
                if (InstallError != null)
                {
                    InstallError(this, new ErrorEventArgs(exc));
                }
            }
        }

        /// <summary>
        /// Unlike BeginInstall, this does no running-process check before extracting on a
        /// thread-pool thread.
        /// </summary>
        public void BeginDevicesInstall()
        {
            installDelegate installDelegate = new installDelegate(installDevices);
            installDelegate.BeginInvoke(null, null);
        }

        #endregion

        #region Delegates

        /// <summary>
        /// These delegates supply the BeginInvoke used to run download and install work on the
        /// thread pool.
        /// </summary>
        delegate void downloadDelegate(string versionNumber);

        delegate void installDelegate();

        #endregion
    }

    /// <summary>
    /// Carries the total size in bytes from the first progress callback; WebClient reports -1 there
    /// when the server sends no length.
    /// </summary>
    public class DownloadStartedEventArgs : EventArgs
    {
        private readonly long _totalByteCount = 0;

        public DownloadStartedEventArgs(long totalByteCount)
        {
            _totalByteCount = totalByteCount;
        }

        public long TotalByteCount
        {
            get { return _totalByteCount; }
        }
    }
}
