/*
 * Creates a window titled with the detected simulator version and a label showing whether a
 * SimConnect client could be opened; the client lives until the form is disposed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FlightSimulator.SimConnect;

namespace FsTracker_Desktop
{
    public class Form1 : Form
    {
        // Typed IDisposable: Mono loads field types before Main registers ResolveSimConnect.
        private IDisposable simConnect;

        public Form1()
        {
            Text = Program.IsMSFS2024 ? "MSFS 2024" : "MSFS 2020";
            Label status = new Label { AutoSize = true, Parent = this };
            // The handler is added before the connection attempt, and the null check covers the
            // case where the constructor threw and nothing was stored.
            Disposed += (sender, e) => simConnect?.Dispose();
            try
            {
                // A COMException here means no simulator is reachable, so the form still opens.
                simConnect = new SimConnect("FsTracker", Handle, 0, null, 0);
                status.Text = "Connected";
            }
            catch (COMException)
            {
                status.Text = "Simulator not running";
            }
        }
    }
}
