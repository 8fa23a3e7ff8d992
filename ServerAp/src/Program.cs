using System;
using System.Configuration;
using System.IO;
using System.Threading;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Softphone.DataMeeting.Chat;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Softphone.DataMeeting.Video;

namespace CALTETIX.Softphone.DataMeeting.ServerAp
{
    /// <summary>
    /// The server AP program: started by the GM with StartArgument's options, it runs the server
    /// AP that its settings name for the SLAPID until the AP terminates.
    /// </summary>
    public class Program
    {
        public static int Main()
        {
            StartArgument argument = new StartArgument();
            if (!argument.GetStartArgument())
            {
                Console.Error.WriteLine("usage: ServerAp -GMIP ip -GMPORT port -SLAPID id -CID meetingID -IDLING x -LOGLEVEL n -LOGPATH folder"
                    + " -MYIP ip -MINPORT n -MAXPORT n -LOGMODE n -LOGSIZE n -LOGCOUNT n");
                return 1;
            }

            string logFileName = Path.Combine(argument.LogFilePath, "ServerAp_" + argument.SlapID);
            RtcApSdkServer server = CreateServer(ConfigurationManager.AppSettings[argument.SlapID], logFileName);
            if (server == null)
            {
                Console.Error.WriteLine("no server AP is set for SLAPID " + argument.SlapID);
                return 1;
            }

            server.LogLevel = argument.LogLevel;
            server.LogFileMode = argument.LogMode != 0;
            server.LogSizeMax = argument.LogSize;
            server.LocalAddress = argument.LocalAddress;
            server.LocalPortMin = argument.LocalPortMin;
            server.LocalPortMax = argument.LocalPortMax;

            ManualResetEvent terminated = new ManualResetEvent(false);
            server.Terminate += delegate { terminated.Set(); };
            if (!server.Start(argument.GmIPAddoress, argument.GmPort, argument.SlapID, argument.GroupID))
            {
                Console.Error.WriteLine("cannot reach the GM at " + argument.GmIPAddoress + ":" + argument.GmPort);
                return 2;
            }
            terminated.WaitOne();
            // Terminate comes from closing the MCU connection, just before the AP answers the GM's
            // termination request on the GM link; give that answer a moment to go out.
            Thread.Sleep(1000);
            server.Dispose();
            return 0;
        }

        /// <summary>
        /// Creates the server AP of the given name.
        /// </summary>
        private static RtcApSdkServer CreateServer(string name, string logFileName)
        {
            switch (name)
            {
                case "Chat":
                    return new ChatServer(logFileName);
                case "Video":
                    return new VideoServer(logFileName);
                default:
                    return null;
            }
        }
    }
}
