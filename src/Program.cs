/*
 * Chooses a SimConnect folder at startup from which simulator process is running and which bundled
 * subfolder exists, then points native DLL lookup and managed assembly resolution at it before the
 * main form runs. DetectSimConnectPath sets the shared path and the IsMSFS2024 flag that
 * ResolveSimConnect and other code read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FsTracker_Desktop
{
    static class Program
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);
        private static string simConnectPath;

        [STAThread]
        static void Main()
        {
            simConnectPath = DetectSimConnectPath();
            // Adds the chosen folder to the native DLL search path, so DLLs loaded later are also
            // looked for there.
            SetDllDirectory(simConnectPath);

            // Registered before Form1 is built, because the handler only covers loads that happen
            // after this point.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveSimConnect;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }

        static string DetectSimConnectPath()
        {
            string baseDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimConnect");
            string pathMSFS2024 = Path.Combine(baseDir, "2024");
            string pathMSFS2020 = Path.Combine(baseDir, "2020");

            bool is2024Running = Process.GetProcessesByName("FlightSimulator2024").Length != 0;
            bool is2020Running = Process.GetProcessesByName("FlightSimulator").Length != 0;

            // Priority is a running 2024 sim, then a running 2020 sim, then whichever folder
            // exists, with 2024 first. If only FlightSimulator is running but only the 2024 folder
            // exists, the 2024 folder is chosen.
            if (is2024Running && Directory.Exists(pathMSFS2024))
            {
                IsMSFS2024 = true;
                return pathMSFS2024;
            }
            else if (is2020Running && Directory.Exists(pathMSFS2020))
            {
                IsMSFS2024 = false;
                return pathMSFS2020;
            }
            else if (Directory.Exists(pathMSFS2024))
            {
                IsMSFS2024 = true;
                return pathMSFS2024;
            }
            else if (Directory.Exists(pathMSFS2020))
            {
                IsMSFS2024 = false;
                return pathMSFS2020;
            }
            // When neither subfolder exists, it falls back to the base folder and assumes 2024.
            IsMSFS2024 = true;
            return baseDir;
        }

        public static bool IsMSFS2024 { get; private set; }

        static Assembly ResolveSimConnect(object sender, ResolveEventArgs args)
        {
            // This is a prefix match on the full display name. Any other assembly returns null,
            // which leaves the default resolution failure in place.
            if (args.Name.StartsWith("Microsoft.FlightSimulator.SimConnect"))
            {
                string dllPath = Path.Combine(simConnectPath, "Microsoft.FlightSimulator.SimConnect.dll");
                if (File.Exists(dllPath))
                    return Assembly.LoadFrom(dllPath);
            }
            return null;
        }
    }
}
