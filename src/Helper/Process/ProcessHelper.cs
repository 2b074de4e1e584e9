using System;
using System.Diagnostics;

using Microsoft.Win32;

namespace TorleLin.Helper.Process
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Explores the directory.
        /// </summary>
        /// <param name="path">The path.</param>
        public static void ExploreDirectory(string path)
        {
            System.Diagnostics.Process ProcExplorer = new System.Diagnostics.Process();
            // Exited is not raised, and the explorer process is not tracked after it starts.
            ProcExplorer.EnableRaisingEvents = false;
            ProcExplorer.StartInfo.FileName = "explorer";
            ProcExplorer.StartInfo.Arguments = "\"" + path + "\\\"";
            ProcExplorer.Start();
        }

        /// <summary>
        /// Opens the URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public static bool OpenUrl(string url)
        {
            // The browser path is looked up before the try, so only a failure of Process.Start is
            // reported as false.
            String browserPath = GetDefaultBrowserPath();

            try
            {
                System.Diagnostics.Process.Start(browserPath, url);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the default browser path.
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultBrowserPath()
        {
            // The command stored under this key is expected to begin with the quoted executable.
            // Splitting on quotes and taking index 1 keeps that path, e.g. "\"C:\app\b.exe\" --
            // \"%1\"" gives C:\app\b.exe.
            string urlAssociation = @"htmlfile\shell\open\command";

            using (RegistryKey browserKey = Registry.ClassesRoot.OpenSubKey(urlAssociation, false))
            {
                // Get the path to stored in the registry
                string browserPath = (string)browserKey.GetValue(null, null);

                // Trim the value, leaving only the path of the executable
                return browserPath.Split('\"')[1];
            }
        }
    }
}
