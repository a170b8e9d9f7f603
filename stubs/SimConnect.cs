// Stand-in for the SDK's SimConnect client.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.FlightSimulator.SimConnect
{
    public class SimConnect : IDisposable
    {
        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            // Only checks process names and ignores every argument, unlike the SDK client, which
            // opens a connection.
            if (Process.GetProcessesByName("FlightSimulator2024").Length == 0 && Process.GetProcessesByName("FlightSimulator").Length == 0)
                throw new COMException("No simulator is running");
        }

        public void Dispose()
        {
        }
    }
}
