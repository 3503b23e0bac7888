// Stand-in for the application that the updater updates: when started, it appends its file
// version to launched.txt in its working folder, and exits.
using System.Diagnostics;
using System.IO;
using System.Reflection;

static class Program
{
    static void Main()
    {
        string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        File.AppendAllText("launched.txt", version + "\n");
    }
}
