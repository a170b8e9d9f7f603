using System.Windows.Forms;

namespace FsTracker_Desktop
{
    public class Form1 : Form
    {
        public Form1()
        {
            Text = Program.IsMSFS2024 ? "MSFS 2024" : "MSFS 2020";
        }
    }
}
