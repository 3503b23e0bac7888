/*
 * Drives AutoUpdateFrm end to end against the HTTP server that UpdateServer starts, finding
 * controls by name and reading their text. Each test sets the advertised version, writes what the
 * server should hold, shows the form and pumps the message loop until a status text or a visible
 * button shows the background work has ended.
 */
using System.IO;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace LT55AutoUpdate.Tests
{
    public class AutoUpdateFrmTests
    {
        /// <summary>
        /// Looks only among the form's top-level controls by Name, so a control inside a container
        /// would give null and a NullReferenceException.
        /// </summary>
        private static string Text(Form form, string control)
        {
            return form.Controls[control].Text;
        }

        private static AutoUpdateFrm Start()
        {
            // Show returns at once, unlike ShowDialog, so the caller can pump and assert; the
            // first two tests assert straight after it.
            AutoUpdateFrm form = new AutoUpdateFrm();
            form.Show();
            return form;
        }

        [Fact]
        public void StartWithNothingNewerShowsBothVersions()
        {
            using (new UpdateServer("1.0.0.1"))
            using (AutoUpdateFrm form = Start())
            {
                Assert.Equal("1.0.0.1", Text(form, "InstalledVersionET"));
                Assert.Equal("1.0.0.1", Text(form, "UpdatedVersionET"));
                Assert.Equal("No newer version found.", Text(form, "StepST"));
                Assert.True(form.Controls["LaunchAppPB"].Visible);
            }
        }

        [Fact]
        public void StartWithoutServerReadsUnableToFind()
        {
            // Points the default proxy at a port that FreePort has just released and nothing
            // listens on, so every update request fails to connect.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", UpdateServer.FreePort());
            using (AutoUpdateFrm form = Start())
            {
                Assert.Equal("Unable to find", Text(form, "UpdatedVersionET"));
                Assert.Equal("No newer version found.", Text(form, "StepST"));
            }
        }

        [Theory]
        [InlineData(false, "1.0.0.3_update.zip")]
        [InlineData(true, "1.0.0.3_encrypted_update.zip")]
        public void UpdateInstallsThePackage(bool encrypted, string package)
        {
            using (UpdateServer server = new UpdateServer("1.0.0.3"))
            {
                // An empty LT55.encrypt marker selects the encrypted package; each row serves only
                // its own package name, so success proves the matching name was requested.
                if (encrypted)
                {
                    File.WriteAllText(Path.Combine(UpdateServer.InstallDir, "LT55.encrypt"), "");
                }
                server.Zip("lt55/1.0.0.3/" + package, "installed.txt");
                using (AutoUpdateFrm form = Start())
                {
                    UpdateServer.Pump(() => Text(form, "StepST") == "Successfully Updated Application");

                    Assert.Equal("Successfully Updated Application", Text(form, "StepST"));
                    Assert.True(form.Controls["LaunchAppPB"].Visible);
                    Assert.True(File.Exists(Path.Combine(UpdateServer.InstallDir, "installed.txt")));
                }
            }
        }

        [Fact]
        public void ViewChangesShowsTheNotesOfEachNewerBuild()
        {
            using (UpdateServer server = new UpdateServer("1.0.0.4"))
            {
                server.Zip("lt55/1.0.0.4/1.0.0.4_update.zip", "installed.txt");
                server.Write("lt55/1.0.0.1/changelog.txt", "Installed notes.");
                server.Write("lt55/1.0.0.2/changelog.txt", "Second notes.");
                server.Write("lt55/1.0.0.4/changelog.txt", "Fourth notes.");
                using (AutoUpdateFrm form = Start())
                {
                    UpdateServer.Pump(() => form.Controls["LaunchAppPB"].Visible);
                    string changes = null;
                    // PerformClick below opens the viewer with ShowDialog and blocks until it
                    // closes; this Forms timer ticks inside that modal loop, copies the viewer's
                    // text and closes it.
                    Timer timer = new Timer { Interval = 100 };
                    timer.Tick += (sender, e) =>
                    {
                        foreach (Form open in Application.OpenForms)
                        {
                            if (open is ChangelogViewer)
                            {
                                timer.Stop();
                                changes = open.Controls["ChangeLogET"].Text;
                                open.Close();
                                return;
                            }
                        }
                    };
                    timer.Start();

                    ((Button)form.Controls["ViewChangesPB"]).PerformClick();

                    string nl = System.Environment.NewLine;
                    Assert.Equal("-- 1.0.0.2 -- " + nl + "Second notes." + nl + "-- 1.0.0.4 -- " + nl + "Fourth notes.", changes);
                }
            }
        }

        [Fact]
        public void LaunchStartsTheApplicationInItsFolder()
        {
            string launched = Path.Combine(UpdateServer.InstallDir, "launched.txt");
            using (new UpdateServer("1.0.0.1"))
            using (AutoUpdateFrm form = Start())
            {
                ((Button)form.Controls["LaunchAppPB"]).PerformClick();
                UpdateServer.Pump(() => File.Exists(launched));
                // The next test's install would find the application still running.
                UpdateServer.Pump(() => System.Diagnostics.Process.GetProcessesByName("EvneVan.PrecisionLaserTemplator").Length == 0);

                Assert.Equal("1.0.0.1\n", File.ReadAllText(launched));
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void CancelWithNothingLeftToDoCloses()
        {
            using (new UpdateServer("1.0.0.1"))
            using (AutoUpdateFrm form = Start())
            {
                ((Button)form.Controls["CancelPB"]).PerformClick();

                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void CancelDuringDownloadStopsItAndSkipsTheInstall()
        {
            // 200 MiB, or 209,715,200 bytes, of stored noise keeps the download running long
            // enough to cancel part way.
            const int padding = 200 * 1024 * 1024;
            using (UpdateServer server = new UpdateServer("1.0.0.3"))
            {
                server.Zip("lt55/1.0.0.3/1.0.0.3_update.zip", "installed.txt", padding);
                using (AutoUpdateFrm form = Start())
                {
                    UpdateServer.Pump(() => Text(form, "StepST").StartsWith("Step 1 of 2: Downloading Update ("));
                    ((Button)form.Controls["CancelPB"]).PerformClick();
                    UpdateServer.Pump(() => form.IsDisposed);

                    Assert.True(form.IsDisposed);
                    FileInfo download = new FileInfo(Path.Combine(UpdateServer.UpdateDir, "update.zip"));
                    // Either no file was kept or it is shorter than the padding alone, so the
                    // download never finished.
                    Assert.True(!download.Exists || download.Length < padding);
                    Assert.False(File.Exists(Path.Combine(UpdateServer.InstallDir, "installed.txt")));
                }
            }
        }
    }
}
