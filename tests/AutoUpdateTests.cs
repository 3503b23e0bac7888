/*
 * Tests the AutoUpdate class directly: version comparison, which version list a testing marker
 * selects, where the installed version is read from, and how the asynchronous download and install
 * report through their events. Tests start an UpdateServer where they need served files, trigger
 * the work and pump the message loop until a handler or a file shows it has ended.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace LT55AutoUpdate.Tests
{
    public class AutoUpdateTests
    {
        /// <summary>
        /// A version is newer when it is greater in the first part that differs; equal or older
        /// gives false, and a three-part current version gives false even against 2.0.0.0.
        /// </summary>
        [Theory]
        [InlineData("1.2.3.4", "2.0.0.0", true)]
        [InlineData("1.2.3.4", "1.3.0.0", true)]
        [InlineData("1.2.3.4", "1.2.4.0", true)]
        [InlineData("1.2.3.4", "1.2.3.5", true)]
        [InlineData("1.2.3.4", "1.2.3.4", false)]
        [InlineData("1.2.3.4", "1.1.9.9", false)]
        [InlineData("1.2.3.4", "1.2.2.9", false)]
        [InlineData("1.2.3", "2.0.0.0", false)]
        public void UpdateIsAvailableOnlyForANewerVersion(string current, string available, bool expected)
        {
            using (new UpdateServer(available))
            {
                Assert.Equal(expected, new AutoUpdate().AutoUpdateAvailble(current, 30000));
            }
        }

        /// <summary>
        /// Each marker file picks its own list and every list holds a different version, so the
        /// returned value shows which file was read.
        /// </summary>
        [Theory]
        [InlineData("testing.txt", "2.0.0.1")]
        [InlineData("testing_nextgen.txt", "2.0.0.2")]
        [InlineData("testing_nextgen_pre.txt", "2.0.0.3")]
        public void TestingFileSelectsItsList(string testingFile, string expected)
        {
            using (UpdateServer server = new UpdateServer("2.0.0.0"))
            {
                server.Write("lt55/update_internal.txt", "2.0.0.1");
                server.Write("lt55/update_next_gen.txt", "2.0.0.2");
                server.Write("lt55/update_next_gen_pre.txt", "2.0.0.3");
                File.WriteAllText(Path.Combine(UpdateServer.UpdateDir, testingFile), "");

                Assert.Equal(expected, AutoUpdate.AvailableVersion());
            }
        }

        [Fact]
        public void CurrentVersionReadsTheEncryptedExecutableWhenAloneInTheFolder()
        {
            string plain = Path.Combine(UpdateServer.InstallDir, "EvneVan.PrecisionLaserTemplator.exe");
            string encrypted = Path.Combine(UpdateServer.InstallDir, "EvneVan.EncryptedPrecisionLaserTemplator.exe");
            // With the plain executable moved aside only the encrypted name is left; the finally
            // block puts it back so later tests still find 1.0.0.1.
            File.Move(plain, plain + ".aside");
            try
            {
                // The updater's own executable stands in for the encrypted one: its file version is 1.0.0.0.
                File.Copy(Path.Combine(UpdateServer.InstallDir, "LT55AutoUpdate.exe"), encrypted);
                Assert.Equal("1.0.0.0", AutoUpdate.CurrentVersion());
            }
            finally
            {
                File.Delete(encrypted);
                File.Move(plain + ".aside", plain);
            }
        }

        [Fact]
        public void DevicesInstallUnpacksDevicesZip()
        {
            string installed = Path.Combine(UpdateServer.InstallDir, "installed.txt");
            using (UpdateServer server = new UpdateServer("1.0.0.1"))
            {
                // Path.Combine returns a rooted second path unchanged, so this archive lands in
                // the update folder rather than under the server's root.
                server.Zip(Path.Combine(UpdateServer.UpdateDir, "devices.zip"), "installed.txt");

                new AutoUpdate().BeginDevicesInstall();
                UpdateServer.Pump(() => File.Exists(installed));

                Assert.True(File.Exists(installed));
            }
        }

        [Fact]
        public void DownloadOfAMissingPackageRaisesDownloadErrorOnly()
        {
            using (new UpdateServer("1.0.0.3"))
            {
                AutoUpdate autoUpdate = new AutoUpdate();
                Exception error = null;
                bool completed = false;
                autoUpdate.DownloadError += (sender, e) => error = e.GetException();
                autoUpdate.DownloadComplete += (sender, e) => completed = true;

                autoUpdate.BeginDownload("1.0.0.3");
                UpdateServer.Pump(() => error != null || completed);

                Assert.IsType<WebException>(error);
                Assert.False(completed);
            }
        }

        [Fact]
        public void InstallOfABrokenArchiveRaisesInstallErrorOnly()
        {
            using (new UpdateServer("1.0.0.1"))
            {
                // Plain text under the archive's name makes the extraction fail.
                File.WriteAllText(Path.Combine(UpdateServer.UpdateDir, "update.zip"), "not an archive");
                AutoUpdate autoUpdate = new AutoUpdate();
                Exception error = null;
                bool completed = false;
                autoUpdate.InstallError += (sender, e) => error = e.GetException();
                autoUpdate.InstallComplete += (sender, e) => completed = true;

                autoUpdate.BeginInstall();
                UpdateServer.Pump(() => error != null);
                System.Threading.Thread.Sleep(500);

                Assert.StartsWith("Invalid exit code - 2", error.Message);
                Assert.False(completed);
            }
        }

        [Fact]
        public void InstallWithout7zRaisesInstallError()
        {
            // Reading UpdateDir runs UpdateServer's static constructor, which creates the
            // update/7z link; moving it aside leaves no extractor, and finally restores it for
            // later tests.
            string sevenZip = Path.Combine(UpdateServer.UpdateDir, "7z");
            File.Move(sevenZip, sevenZip + ".aside");
            try
            {
                AutoUpdate autoUpdate = new AutoUpdate();
                Exception error = null;
                autoUpdate.InstallError += (sender, e) => error = e.GetException();

                autoUpdate.BeginInstall();
                UpdateServer.Pump(() => error != null);

                Assert.NotNull(error);
            }
            finally
            {
                File.Move(sevenZip + ".aside", sevenZip);
            }
        }
    }
}
