using System;
using System.Windows.Forms;

namespace CALTETIX.Softphone.DataMeeting
{
    /// <summary>
    /// The data-meeting program that the softphone starts and drives through SoftphoneConnector.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
