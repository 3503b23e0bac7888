/*
 * Runs a two-step update of the application in one window. The constructor asks AutoUpdate for the
 * available and installed version numbers and, if a newer one is available, starts a download
 * whose events move the progress bar and step text. The handlers may be called off the UI thread,
 * so each one re-enters itself on the UI thread through Invoke before touching controls. Download
 * completion starts the install unless Cancel was pressed; install completion, failure of either
 * step, or no newer version shows the launch button. The flags _cancel, _updated and _installed
 * are shared by these handlers and Cancel to decide when the updater may exit.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;

namespace LT55AutoUpdate
{
    public partial class AutoUpdateFrm : Form
    {
        /// <summary>
        /// The one updater whose events the constructor subscribes to; it is used for the download,
        /// the install and cancelling.
        /// </summary>
        AutoUpdate _autoUpdate;
        /// <summary>
        /// Set by Cancel and read when the download completes, which then exits instead of starting
        /// the install.
        /// </summary>
        private bool _cancel = false;
        /// <summary>
        /// True once the download finished or failed, or when no update is needed; it keeps late
        /// progress reports from overwriting the step text.
        /// </summary>
        private bool _updated = false;
        /// <summary>
        /// Together with _updated, lets Cancel exit at once instead of waiting for the download to
        /// complete.
        /// </summary>
        private bool _installed = false;
        private string _versionNumber;
        /// <summary>
        /// Used only as the "of N" count in the step text.
        /// </summary>
        private int _totalSteps;

        /// <summary>
        /// Signatures that let the error and completion handlers pass themselves to Invoke.
        /// </summary>
        private delegate void errorDelegate(ErrorEventArgs e);
        private delegate void voidDelegate();

        //-----------------------------------------------------------------------------------
        //constructor
        public AutoUpdateFrm()
        {
            // All handlers are attached before BeginDownload is called below, so events from the
            // download reach this form.
            _autoUpdate = new AutoUpdate();
            _autoUpdate.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_autoUpdate_DownloadProgressChanged);
            _autoUpdate.DownloadStarted += new EventHandler<DownloadStartedEventArgs>(_autoUpdate_DownloadStarted);
            _autoUpdate.DownloadComplete += new EventHandler(_autoUpdate_OnDownloadComplete);
            _autoUpdate.DownloadError += new System.IO.ErrorEventHandler(_autoUpdate_OnDownloadError);
            _autoUpdate.InstallComplete += new EventHandler(_autoUpdate_OnInstallComplete);
            _autoUpdate.InstallError += new ErrorEventHandler(_autoUpdate_OnInstallError);

            // The version numbers are read before InitializeComponent but written into the text
            // boxes only after it, since the controls don't exist until then.
            _versionNumber = AutoUpdate.AvailableVersion(30000);
            string installedVersionNumber = AutoUpdate.CurrentVersion();

            _totalSteps = 2;

            // Must run before any control is touched; the text assignments and the else branch
            // below depend on it.
            InitializeComponent();

            //then compare it with the current version
            UpdatedVersionET.Text = _versionNumber;
            InstalledVersionET.Text = installedVersionNumber;

            if (_autoUpdate.AutoUpdateAvailble(installedVersionNumber, 30000))
            {
                // From here on the flow continues in the event handlers below rather than in the
                // constructor.
                _autoUpdate.BeginDownload(_versionNumber);
            }
            else
            {
                // With both flags true, Cancel exits immediately; the progress bar is shown full.
                _updated = true;
                _installed = true;
                DownloadProgressBar.Value = DownloadProgressBar.Maximum;
                this.StepST.Text = "No newer version found.";
                this.LaunchAppPB.Visible = true;               
            }
        }

        //-----------------------------------------------------------------------------------
        private void _autoUpdate_DownloadStarted(object sender, DownloadStartedEventArgs e)
        {
            // Invoke re-calls this same handler on the UI thread with the original arguments,
            // where the else branch does the work.
            if (this.InvokeRequired)
            {
                EventHandler<DownloadStartedEventArgs> dl = _autoUpdate_DownloadStarted;
                this.Invoke(dl, new object[] { sender, e });
            }
            else
            {
                // Set to 100 so the bar's range matches the ProgressPercentage values reported in
                // the progress handler.
                DownloadProgressBar.Maximum = 100;
            }
        }


        //-----------------------------------------------------------------------------------
        private void _autoUpdate_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Reports and the completion arrive in no fixed order: one that comes after Cancel
                // closed the window is dropped.
                if (!this.IsDisposed)
                {
                    DownloadProgressChangedEventHandler dl = _autoUpdate_DownloadProgressChanged;
                    this.Invoke(dl, new object[] { sender, e });
                }
            }
            else
            {
                DownloadProgressBar.Value = e.ProgressPercentage;
                // For example, at 45% with two steps this shows "Step 1 of 2: Downloading Update
                // (45%)". A report that comes after the download completed leaves the later steps.
                if (!_updated)
                {
                    this.StepST.Text = string.Format("Step 1 of {0}: Downloading Update ({1}%)", _totalSteps, e.ProgressPercentage);                
                }
            }
        }

        //-----------------------------------------------------------------------------------
        private void _autoUpdate_OnInstallError(object sender, ErrorEventArgs e)
        {
            installError(e);
        }

        //-----------------------------------------------------------------------------------
        private void _autoUpdate_OnInstallComplete(object sender, EventArgs e)
        {
            installComplete();
        }

        //-----------------------------------------------------------------------------------
        private void _autoUpdate_OnDownloadError(object sender, System.IO.ErrorEventArgs e)
        {
            downloadError(e);
        }

        //-----------------------------------------------------------------------------------
        private void _autoUpdate_OnDownloadComplete(object sender, EventArgs e)
        {
            downloadComplete();
        }

        //-----------------------------------------------------------------------------------
        private void downloadError(ErrorEventArgs e)
        {
            // Same re-entry as the other handlers: the UI-thread call runs the else branch.
            if (this.InvokeRequired)
            {
                errorDelegate dl = downloadError;
                this.Invoke(dl, new object[] { e } );
            }
            else
            {
                // Nothing is left to run, so Cancel closes the updater at once.
                _updated = true;
                _installed = true;
                StepST.Text = "Error Downloading Update";
                LaunchAppPB.Visible = true;

                // The message box is modal, so the user sees the error with the launch button
                // already visible behind it.
                MessageBox.Show(e.GetException().Message, "Auto Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void downloadComplete()
        {
            if (this.InvokeRequired)
            {
                voidDelegate dl = downloadComplete;
                this.Invoke(dl, new object[] { });
            }
            else
            {
                // Set before the step text changes so any late progress report can't replace the
                // "Step 2" text.
                _updated = true;
                StepST.Text = string.Format("Step 2 of {0}: Installing Update", _totalSteps);

                // If Cancel was pressed during the download, it left the exit to this point
                // because _installed was still false then.
                if (_cancel == false)
                {
                   _autoUpdate.BeginInstall();
                }
                else
                {
                    Application.Exit();
                }
            }
        }

        //-----------------------------------------------------------------------------------
        private void installComplete()
        {
            if (this.InvokeRequired)
            {
                voidDelegate dl = installComplete;
                this.Invoke(dl, new object[] { });
            }
            else
            {
                ApplicationUpgraded();
            }
        }

        //-----------------------------------------------------------------------------------
        private void ApplicationUpgraded()
        {
            // Reached on the UI thread through installComplete; with both flags now true, Cancel
            // exits at once.
            _installed = true;
            LaunchAppPB.Visible = true;
            StepST.Text = "Successfully Updated Application";
        }

        //-----------------------------------------------------------------------------------
        private void installError(ErrorEventArgs e)
        {
            if (this.InvokeRequired)
            {
                errorDelegate dl = installError;
                this.Invoke(dl, new object[] {e} );
            }
            else
            {
                // Nothing is left to run, so Cancel closes the updater at once.
                _installed = true;
                StepST.Text = "Error Installing Update";
                LaunchAppPB.Visible = true;

                MessageBox.Show(e.GetException().Message, "Auto Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void CancelPB_Click(object sender, EventArgs e)
        {
            _cancel = true;

            // Called in every state, including when no download or install is running.
            _autoUpdate.Cancel();

            // Exits immediately only when there is nothing left to run: no newer version was
            // found, the install completed, or a step failed. Otherwise the exit waits for the
            // download-complete path.
            if (_updated == true && _installed == true)
            {
                Application.Exit();
            }
        }

        //-----------------------------------------------------------------------------------
        // user happy with update
        private void LaunchAppPB_Click(object sender, EventArgs e)
        {
            // The application is looked for in the folder of this updater's executable and started
            // with that folder as its working directory.
            string exePath = Application.ExecutablePath;
            FileInfo fi = new FileInfo(exePath);
            string path = Path.Combine(fi.Directory.FullName, "EvneVan.PrecisionLaserTemplator.exe");  

            Process p = new Process();
            p.StartInfo.WorkingDirectory = fi.Directory.FullName; //if you want to run the app from a different working directory, do so here.
            p.StartInfo.FileName = path;
            p.Start();

            // The updater exits right after starting the application; it doesn't wait for it.
            Application.Exit();
        }

        private void OnViewChangesPB_Click(object sender, EventArgs e)
        {
            // Passes this window to the change log viewer; nothing in this form hides or disables
            // the button, so it works at every stage.
            ChangelogViewer.DisplayChangeLog(this);
        }
    }
}
