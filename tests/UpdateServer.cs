using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LT55AutoUpdate.Tests
{
    /// <summary>
    /// The install folder that the updater expects (the test's own output folder, with update/7z and the
    /// application's stand-in at 1.0.0.1), and the update server's stand-in (stubs/server.py) serving a
    /// folder of its own as the HTTP proxy.
    /// </summary>
    sealed class UpdateServer : IDisposable
    {
        public static readonly string InstallDir = Path.GetDirectoryName(Application.ExecutablePath);
        public static readonly string UpdateDir = Path.Combine(InstallDir, "update");
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Process _server;

        static UpdateServer()
        {
            Directory.CreateDirectory(UpdateDir);
            Process.Start("ln", "-sf /usr/bin/7z " + Path.Combine(UpdateDir, "7z")).WaitForExit();
        }

        public UpdateServer(string availableVersion)
        {
            Write("lt55/next_gen.txt", availableVersion);
            int port = FreePort();
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Format("server.py {0} {1}", _root, port));
            info.WorkingDirectory = InstallDir;
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            _server = Process.Start(info);
            _server.BeginErrorReadLine();
            Pump(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Writes a file that the server serves at the URL path /<paramref name="path"/>.</summary>
        public void Write(string path, string text)
        {
            path = Path.Combine(_root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>Writes a zip archive (served, or at an absolute path) holding one file, with <paramref name="padding"/> bytes of stored noise beside it.</summary>
        public void Zip(string path, string entry, int padding = 0)
        {
            path = Path.Combine(_root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry).Open()))
                {
                    writer.Write(entry);
                }
                byte[] noise = new byte[padding];
                new Random(1).NextBytes(noise);
                using (Stream stream = zip.CreateEntry("padding.bin", CompressionLevel.NoCompression).Open())
                {
                    stream.Write(noise, 0, noise.Length);
                }
            }
        }

        /// <summary>Runs the message loop until <paramref name="done"/> holds, for a minute at most.</summary>
        public static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 60)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(_root, true);
            foreach (string file in new[] { "update/update.zip", "update/devices.zip", "update/testing.txt", "update/testing_nextgen.txt",
                "update/testing_nextgen_pre.txt", "LT55.encrypt", "launched.txt", "installed.txt", "padding.bin" })
            {
                File.Delete(Path.Combine(InstallDir, file));
            }
        }
    }
}
