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
            try
            {
                // A failed lookup of the browser path is reported as false too.
                String browserPath = GetDefaultBrowserPath();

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
            // The command stored under this key begins with the executable. Splitting on quotes and
            // taking index 1 keeps a quoted path, e.g. "\"C:\app\b.exe\" -- \"%1\"" gives
            // C:\app\b.exe; an unquoted path runs up to the first space.
            string urlAssociation = @"htmlfile\shell\open\command";

            using (RegistryKey browserKey = Registry.ClassesRoot.OpenSubKey(urlAssociation, false))
            {
                // Get the path to stored in the registry
                string browserPath = (string)browserKey.GetValue(null, null);

                // Trim the value, leaving only the path of the executable
                string[] parts = browserPath.Split('\"');
                return parts.Length > 1 ? parts[1] : parts[0].Split(' ')[0];
            }
        }
    }
}
