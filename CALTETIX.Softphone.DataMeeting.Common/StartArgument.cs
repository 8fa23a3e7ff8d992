/*
 * Parses the process command line into read-only connection and logging settings. GetStartArgument
 * must be called before the properties mean anything; until then strings are empty, numbers zero
 * and the log level 4. It accepts exactly 27 arguments, the program path plus thirteen
 * option/value pairs. It matches each option tag case-sensitively and stores the token after it in
 * the matching field. It returns false on a wrong count, an unknown tag, or a number that fails to
 * parse.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    public class StartArgument
    {

        private string gmIPAddoress = string.Empty;
        private int gmPort;
        private string slapID = string.Empty;
        private string groupID = string.Empty;
        private string idling = string.Empty;
        /// <summary>
        /// Default used when the command line is never parsed; a failed -LOGLEVEL parse overwrites
        /// it with 0.
        /// </summary>
        private int logLevel = 4;
        
        private string logFilePath = string.Empty;
        private string localAddress = string.Empty;
        private uint localPortMin;
        private uint localPortMax;
        private int logMode;
        private int logSize;
        private int logCount;

        public string GmIPAddoress
        {
            get { return gmIPAddoress; }
        }
        public int GmPort
        {
            get { return gmPort; }
        }
        public string SlapID
        {
            get { return slapID; }
        }
        public string GroupID
        {
            get { return groupID; }
        }
        public string Idling
        {
            get { return idling; }
        }
        public int LogLevel
        {
            get { return logLevel; }
        }
        public string LogFilePath
        {
            get { return logFilePath; }
        }
        public string LocalAddress
        {
            get { return localAddress; }
        }
        public uint LocalPortMin
        {
            get { return localPortMin; }
        }
        public uint LocalPortMax
        {
            get { return localPortMax; }
        }
        public int LogMode
        {
            get { return logMode; }
        }
        public int LogSize
        {
            get { return logSize; }
        }
        public int LogCount
        {
            get { return logCount; }
        }

        public StartArgument()
        {
        }

        /// <summary>
        /// This function retreive the start arguments
        ///     of the application and assign them to the 
        ///     correct student variable
        /// </summary>
        public bool GetStartArgument()
        {

            string[] args = Environment.GetCommandLineArgs();

            // 27 is the program path plus 13 options each followed by one value, e.g. "-GMIP" then
            // its address. The count alone does not require each option once: a repeated option
            // overwrites its earlier value and the omitted one keeps its default.
            if (args.Length != 27)
            {
                return false;
            }
            // Index 0 is the program path. Tags sit at odd indexes 1 to 25 because every case
            // consumes its value with ++i, so the last value read is at index 26, inside the
            // array.
            for (int i = 1; i < args.Length; i++)
            {
                // Matching is ordinal and case-sensitive, so "-gmip" falls to the default case.
                switch (args[i])
                {
                    case "-GMIP":
                        gmIPAddoress = args[++i];
                        break;
                    case "-GMPORT":
                        // A non-numeric or out-of-range value rejects the command line.
                        if (!int.TryParse(args[++i], out gmPort))
                        {
                            return false;
                        }
                        break;
                    case "-SLAPID":
                        slapID = args[++i];
                        break;
                    case "-CID":
                        groupID = args[++i];
                        break;
                    case "-IDLING":
                        idling = args[++i];
                        break;
                    case "-LOGLEVEL":
                        // On failure TryParse has already written 0 into logLevel, replacing the
                        // default 4.
                        if (!int.TryParse(args[++i], out logLevel))
                        {
                            return false;
                        }
                        break;
                    case "-LOGPATH":
                        logFilePath = args[++i];
                        break;
                    case "-MYIP":
                        localAddress = args[++i];
                        break;
                    case "-MINPORT":
                        // Ports are parsed as unsigned, so a negative value is rejected rather
                        // than wrapping.
                        if (!uint.TryParse(args[++i], out localPortMin))
                        {
                            return false;
                        }
                        break;
                    case "-MAXPORT":
                        if (!uint.TryParse(args[++i], out localPortMax))
                        {
                            return false;
                        }
                        break;
                    case "-LOGMODE":
                        if (!int.TryParse(args[++i], out logMode))
                        {
                            return false;
                        }
                        break;
                    case "-LOGSIZE":
                        if (!int.TryParse(args[++i], out logSize))
                        {
                            return false;
                        }
                        break;
                    case "-LOGCOUNT":
                        if (!int.TryParse(args[++i], out logCount))
                        {
                            return false;
                        }
                        break;
                    // Any unrecognised tag ends parsing with false; fields already assigned keep
                    // their new values.
                    default:
                        // The Input argument is invalid
                        return false;
                }
            }
            // True means every tag was recognised and every number parsed, not that all thirteen
            // options were given.
            return true;
        }

    }
}
