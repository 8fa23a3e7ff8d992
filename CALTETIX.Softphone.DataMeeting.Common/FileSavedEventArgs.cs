using System;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    public class FileSavedEventArgs : EventArgs
    {
        public string FileName = string.Empty;

        public string FullName = string.Empty;

        public string Directory = string.Empty;

        /// <summary>
        /// Initializes a new instance of the FileSavedEventArgs class.
        /// </summary>
        /// <param name="filePath"></param>
        public FileSavedEventArgs(string filePath)
        {
            // FileInfo throws on a null, empty or malformed path, so the null check below never
            // fails; Directory is null for a root path, and then .FullName throws.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            if (fileInfo != null)
            {
                this.FileName = fileInfo.Name;
                this.FullName = fileInfo.FullName;
                this.Directory = fileInfo.Directory.FullName;
            }
        }

        /// <summary>
        /// Initializes a new instance of the FileSavedEventArgs class.
        /// </summary>
        public FileSavedEventArgs()
        {
        }
    }
}
