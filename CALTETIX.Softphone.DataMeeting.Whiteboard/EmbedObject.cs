/*
 * Embeds per-page objects, each described by an XML file, into a PowerPoint or Word document by
 * driving PowerPointAutomation or WordAutomation. The public entry points check every argument and
 * file before touching anything, then choose a private routine by the output file's extension.
 * Each routine checks the installed application version, opens the document and walks the pages.
 * Before each page's XML is loaded, it sets offsets and scale from the size of the SWF file with
 * the same index, which it reads by running swfdump. xmlFiles[i] and swfFiles[i] always belong to
 * page i+1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Web;
using Microsoft.Win32;
using CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
    public class EmbedObject
    {
        /// <summary>
        /// Major versions compared with the Version string the automation wrappers report. 10.0 is
        /// the lowest accepted, and 12.0 is required for the .pptx/.pptm/.docx/.docm extensions.
        /// </summary>
        private static Version VERSION_POWER_POINT_2000 = new Version(9, 0);
        private static Version VERSION_POWER_POINT_2002 = new Version(10, 0);
        private static Version VERSION_POWER_POINT_2003 = new Version(11, 0);
        private static Version VERSION_POWER_POINT_2007 = new Version(12, 0);
        private static Version VERSION_WORD_2000 = new Version(9, 0);
        private static Version VERSION_WORD_2002 = new Version(10, 0);
        private static Version VERSION_WORD_2003 = new Version(11, 0);
        private static Version VERSION_WORD_2007 = new Version(12, 0);
        /// <summary>
        /// Registry key under HKEY_LOCAL_MACHINE whose default value is the directory that holds
        /// swfdump.exe.
        /// </summary>
        private static string rKeyName = @"SOFTWARE\quiss.org\swftools\InstallPath";

        private const string EXT_POWER_POINT = ".ppt";
        private const string EXT_WORD = ".doc";
        private const string EXT_POWER_POINT_2007 = ".pptx";
        private const string EXT_WORD_2007 = ".docx";
        private const string EXT_POWER_POINT_2007_MACRO = ".pptm";
        private const string EXT_WORD_2007_MACRO = ".docm";
        private const string SWFDUMP = "swfdump.exe";
        /// <summary>
        /// Reference area of 1024 by 1024 that the scale factor in SetParamPowerPoint and
        /// SetParamWord is computed against.
        /// </summary>
        private const int BASE_X = 1024;
        private const int BASE_Y = 1024;


        /// <summary>
        /// Fills an existing document. inFileName is copied to outFileName unless the two name the
        /// same file, in which case the document is edited in place. If embedding fails, only a
        /// copy made here is deleted.
        /// </summary>
        public static void EmbedObjectToOffice(string inFileName, string outFileName, string[] xmlFiles, string[] swfFiles, EmbedParam embedParam)
        {
            // check parameter
            if (string.IsNullOrEmpty(inFileName))
            {
                throw new ArgumentNullException("inFileName");
            }

            if (!File.Exists(inFileName))
            {
                throw new FileNotFoundException(null, inFileName);
            }

            if (string.IsNullOrEmpty(outFileName))
            {
                throw new ArgumentNullException("outFileName");
            }

            // An existing read-only output is rejected here, before anything is copied or opened.
            if (File.Exists(outFileName))
            {
                FileInfo fi = new FileInfo(outFileName);
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new UnauthorizedAccessException();
                }
            }

            if (xmlFiles == null)
            {
                throw new ArgumentNullException("xmlFiles");
            }

            foreach (string s in xmlFiles)
            {
                if (string.IsNullOrEmpty(s))
                {
                    throw new ArgumentNullException("xmlFiles");
                }
            }

            if (embedParam == null)
            {
                throw new ArgumentNullException("embedParam");
            }

            // Only zero is rejected. The value is copied to the wrapper's AlphaSize, but the
            // per-page SWF sizing later replaces it.
            if (embedParam.FlashAlphaSize == 0)
            {
                throw new ArgumentOutOfRangeException("embedParam.FlashAlphaSize");
            }

            if (string.IsNullOrEmpty(embedParam.CaptureFilePath))
            {
                throw new ArgumentNullException("embedParam.CaptureFilePath");
            }


            // Existence is checked only after every entry is known to be non-empty, so a null
            // entry reports ArgumentNullException rather than FileNotFoundException.
            foreach (string s in xmlFiles)
            {
                if (!File.Exists(s))
                {
                    throw new FileNotFoundException(null, s);
                }
            }

            if (!Directory.Exists(embedParam.CaptureFilePath))
            {
                throw new DirectoryNotFoundException();
            }


            // 挿入処理
            bool sucess = false;
            bool copied = false;
            try
            {
               // The comparison ignores letter case, so "C:\A.ppt" and "c:\a.PPT" count as the
               // same file and no copy is made.
               if (inFileName.ToLower() != outFileName.ToLower())
                {
                    File.Copy(inFileName, outFileName, true);
                    // Set only after File.Copy returns, so if the copy itself throws, the finally
                    // block leaves an older output file alone.
                    copied = true;

                    // R.O.属性ではない
                    FileInfo fi = new FileInfo(outFileName);
                    // The copy keeps the source's read-only attribute. Setting Normal clears it,
                    // and any other attributes, so the automation wrapper can save into the file.
                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        fi.Attributes = FileAttributes.Normal;
                    }
                }


                // Lowercased so that ".PPTX" and ".pptx" select the same case.
                string ext = Path.GetExtension(outFileName).ToLower();
                switch (ext)
                {
                    case EXT_POWER_POINT:
                    case EXT_POWER_POINT_2007:
                    case EXT_POWER_POINT_2007_MACRO:
                        EmbedObjectToPowerPoint(outFileName, xmlFiles, swfFiles, embedParam);
                        break;
                    case EXT_WORD:
                    case EXT_WORD_2007:
                    case EXT_WORD_2007_MACRO:
                        EmbedObjectToWord(outFileName, xmlFiles, swfFiles, embedParam);
                        break;
                    default:
                        // Thrown inside the try, so an output copied above is deleted again.
                        throw new NotSupportedException("Document type is not supported.");
                }

                sucess = true;
            }
            finally
            {
                // Only the copied output is removed; an output file the copy did not replace is
                // kept. When editing in place the original is left as it is, including any partial
                // changes.
                if (!sucess)
                {
                    if (inFileName.ToLower() != outFileName.ToLower())
                    {
                        if (copied && File.Exists(outFileName))
                        {
                            File.Delete(outFileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new presentation at outFileName from the XML files, with no input document.
        /// Only PowerPoint extensions are accepted, and this overload does not delete the output on
        /// failure.
        /// </summary>
        public static void EmbedObjectToOffice(string outFileName, string[] xmlFiles, string[] swfFiles, EmbedParam embedParam)
        {
            // check parameter
            if (string.IsNullOrEmpty(outFileName))
            {
                throw new ArgumentNullException("outFileName");
            }

            if (File.Exists(outFileName))
            {
                FileInfo fi = new FileInfo(outFileName);
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new UnauthorizedAccessException();
                }
            }

            if (xmlFiles == null)
            {
                throw new ArgumentNullException("xmlFiles");
            }

            foreach (string s in xmlFiles)
            {
                if (string.IsNullOrEmpty(s))
                {
                    throw new ArgumentNullException("xmlFiles");
                }
            }

            if (embedParam == null)
            {
                throw new ArgumentNullException("embedParam");
            }

            if (embedParam.FlashAlphaSize == 0)
            {
                throw new ArgumentOutOfRangeException("embedParam.FlashAlphaSize");
            }

            if (string.IsNullOrEmpty(embedParam.CaptureFilePath))
            {
                throw new ArgumentNullException("embedParam.CaptureFilePath");
            }


            foreach (string s in xmlFiles)
            {
                if (!File.Exists(s))
                {
                    throw new FileNotFoundException(null, s);
                }
            }

            if (!Directory.Exists(embedParam.CaptureFilePath))
            {
                throw new DirectoryNotFoundException();
            }

            string ext = Path.GetExtension(outFileName).ToLower();
            switch (ext)
            {
                case EXT_POWER_POINT:
                case EXT_POWER_POINT_2007:
                case EXT_POWER_POINT_2007_MACRO:
                    EmbedObjectToNewPowerPoint(outFileName, xmlFiles, swfFiles, embedParam);
                    break;
               default:
                    throw new NotSupportedException("Document type is not supported");
            }
        }

        /// <summary>
        /// Reads the swftools directory from the registry default value, so the key must exist. It
        /// then runs swfdump with --width --height on the file and parses standard output.
        /// </summary>
        private static void GetSwfSize(string swfFile, out int width, out int height)
        {
            string swfToolsPath = string.Empty;
            using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(rKeyName))
            {
                // A missing default value gives null, and Path.Combine then yields just
                // "swfdump.exe".
                swfToolsPath = (string)rKey.GetValue(string.Empty);
            }

            string[] ret;
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = Path.Combine(swfToolsPath, SWFDUMP);
            psi.RedirectStandardInput = false;
            psi.RedirectStandardOutput = true;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.Arguments = string.Format("--width --height \"{0}\"", swfFile);
            using (Process process = Process.Start(psi))
            {
                // Output is read to the end before WaitForExit, so the child cannot block on a
                // full output pipe.
                string retString = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The output is split into at most four space-separated tokens, and tokens 1 and 3
                // are taken as width and height. For "a 800 b 600\n" this gives 800 and 600. The
                // trailing newline stays in token 3, which Convert.ToInt32 accepts because
                // surrounding white space is allowed.
                ret = retString.Split(new char[] { ' ' }, 4);
                width = Convert.ToInt32(ret[1]);
                height = Convert.ToInt32(ret[3]);
            }
        }

        /// <summary>
        /// Replaces the offsets and scale that EmbedObjectToPowerPoint copied from EmbedParam, once
        /// per page. The BASE_X/BASE_Y starting values are always overwritten by GetSwfSize.
        /// </summary>
        private static void SetParamPowerPoint(string swfFile, PowerPointAutomation ppt)
        {
            int width = BASE_X;
            int height = BASE_Y;

            GetSwfSize(swfFile,out width, out height);

            // Centres the SWF area on the slide: an 800-wide SWF on a 720-wide slide gives OffsetX
            // = 40. A negative value means the slide is the larger of the two.
            ppt.OffsetX = (width - ppt.SlideWidth) / 2;
            ppt.OffsetY = (height - ppt.SlideHeight) / 2;
            // Scale keeps the area equal to 1024x1024. For 800x600, sqrt(1048576 / 480000) ≈
            // 1.478, and the same factor is used on both axes.
            ppt.AlphaSize = (float)Math.Sqrt((double)(BASE_X * BASE_Y) / (width * height));
            ppt.AlphaSizeX = ppt.AlphaSize;
            ppt.AlphaSizeY = ppt.AlphaSize;
        }

        /// <summary>
        /// Uses the same area-based scale as PowerPoint. For Letter paper only, it replaces the
        /// per-axis factors with fixed values and centres along the page's longer axis. For other
        /// paper sizes the offsets stay as they were, from EmbedParam or an earlier page.
        /// </summary>
        private static void SetParamWord(string swfFile, WordAutomation word)
        {
            int width = BASE_X;
            int height = BASE_Y;

            GetSwfSize(swfFile, out width, out height);

            word.AlphaSize = (float)Math.Sqrt((double)(BASE_X * BASE_Y) / (width * height));
            word.AlphaSizeX = word.AlphaSize;
            word.AlphaSizeY = word.AlphaSize;
            if (word.PaperSize == Microsoft.Office.Interop.Word.WdPaperSize.wdPaperLetter)
            {
                // Letterサイズの場合の補正
                word.AlphaSizeX = 1.407f;
                word.AlphaSizeY = 1.41f;

                if (word.PageHeight > word.PageWidth)
                {
                    // 縦長のページならば、縦方向に中央寄せに
                    word.OffsetX = 0;
                    // Portrait page: the offset is scaled by AlphaSize, not AlphaSizeY. With
                    // height 600 and PageHeight 792, (600 - 792) / 2 = -96, and with AlphaSize
                    // 1.478 that is about -141.9.
                    word.OffsetY = (height - word.PageHeight) / 2 * word.AlphaSize;
                    }
                else
                {
                    // 横長のページならば、横方向を中央寄せに
                    word.OffsetX = (width - word.PageWidth) / 2 * word.AlphaSize;
                    word.OffsetY = 0;
                    }
            }
        }
        
        /// <summary>
        /// Updates an existing presentation in place. The version checks come first, then the page
        /// count must equal xmlFiles.Length, so a mismatch throws before any page is changed. The
        /// document is saved only after every page has been embedded.
        /// </summary>
        private static void EmbedObjectToPowerPoint(string fileName, string[] xmlFiles, string[] swfFiles, EmbedParam embedParam)
        {
            PowerPointAutomation ppt = new PowerPointAutomation();
            try
            {
                ppt.OffsetX = embedParam.OfficeOffset.X;
                ppt.OffsetY = embedParam.OfficeOffset.Y;
                ppt.AlphaSize = embedParam.FlashAlphaSize;
                ppt.CaptureFilePath = embedParam.CaptureFilePath;

                if (string.IsNullOrEmpty(ppt.Version))
                {
                    throw new NotSupportedException("Power Point application is not installed");
                }

                // The Version constructor needs at least "major.minor". For example "12.0" passes
                // both checks, while a bare "12" throws ArgumentException.
                Version ver = new Version(ppt.Version);
                if (ver < VERSION_POWER_POINT_2002)
                {
                    throw new NotSupportedException("Power Point application version is not supported: " + ppt.Version);
                }

                string ext = Path.GetExtension(fileName).ToLower();
                if (ext == EXT_POWER_POINT_2007 || ext == EXT_POWER_POINT_2007_MACRO)
                {
                    if (ver < VERSION_POWER_POINT_2007)
                    {
                        throw new NotSupportedException("Document version is not supported: " + ppt.Version);
                    }
                }

                // InitLogging is called before OpenDocument in every routine here.
                ppt.InitLogging();
                ppt.OpenDocument(fileName);

                int maxPage = ppt.CountPage();
                if (maxPage != xmlFiles.Length)
                {
                    throw new DocumentPagesMismatchedException(fileName, maxPage);
                }

                int page = 1;
                foreach (string s in xmlFiles)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // swfFiles is indexed by the 1-based page counter minus one, so it needs at
                    // least as many entries as xmlFiles.
                    SetParamPowerPoint(swfFiles[page-1], ppt);
                    xmlDoc.Load(s);

                    ppt.GoToPage(page);
                    ppt.Embed(xmlDoc);

                    page++;
                }

                ppt.SaveDocument();
            }
            finally
            {
                // Runs on success and on failure alike, including a failure before OpenDocument
                // succeeded. GC.Collect follows Dispose only in the PowerPoint routines.
                ppt.CloseDocument();
                ppt.Dispose();
                GC.Collect();
            }
        }

        /// <summary>
        /// Starts from a new presentation, so there is no page-count check. Each XML file adds one
        /// slide, which is then selected by its 1-based number. The result is saved under fileName.
        /// </summary>
        private static void EmbedObjectToNewPowerPoint(string fileName, string[] xmlFiles, string[] swfFiles, EmbedParam embedParam)
        {
            PowerPointAutomation ppt = new PowerPointAutomation();
            try
            {
                ppt.OffsetX = embedParam.OfficeOffset.X;
                ppt.OffsetY = embedParam.OfficeOffset.Y;
                ppt.AlphaSize = embedParam.FlashAlphaSize;
                ppt.CaptureFilePath = embedParam.CaptureFilePath;


                if (string.IsNullOrEmpty(ppt.Version))
                {
                    throw new NotSupportedException("Power Point application is not installed");
                }

                Version ver = new Version(ppt.Version);
                if (ver < VERSION_POWER_POINT_2002)
                {
                    throw new NotSupportedException("Power Point application version is not supported: " + ppt.Version);
                }

                ppt.InitLogging();
                ppt.OpenDocument();

                int page = 1;
                foreach (string s in xmlFiles)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    SetParamPowerPoint(swfFiles[page - 1], ppt);
                    xmlDoc.Load(s);

                    // The slide is added before GoToPage, so page n exists when it is selected.
                    ppt.AddPage();
                    ppt.GoToPage(page);
                    ppt.Embed(xmlDoc);

                    page++;
                }

                ppt.SaveDocument(fileName);
            }
            finally
            {
                ppt.CloseDocument();
                ppt.Dispose();
                GC.Collect();
            }
        }

        /// <summary>
        /// Updates an existing Word document page by page, moving through it one page at a time,
        /// from the first page and then to the next page after each embed. Unlike the PowerPoint
        /// routine, the counts need not match.
        /// </summary>
        private static void EmbedObjectToWord(string fileName, string[] xmlFiles, string[] swfFiles, EmbedParam embedParam)
        {
            WordAutomation word = new WordAutomation();
            try
            {
                word.OffsetX = embedParam.OfficeOffset.X;
                word.OffsetY = embedParam.OfficeOffset.Y;
                word.AlphaSize = embedParam.FlashAlphaSize;
                word.CaptureFilePath = embedParam.CaptureFilePath;


                if (string.IsNullOrEmpty(word.Version))
                {
                    throw new NotSupportedException("Word application is not installed");
                }

                Version ver = new Version(word.Version);
                if (ver < VERSION_WORD_2002)
                {
                    throw new NotSupportedException("Word application version is not supported: " + word.Version);
                }

                string ext = Path.GetExtension(fileName).ToLower();
                if (ext == EXT_WORD_2007 || ext == EXT_WORD_2007_MACRO)
                {
                    if (ver < VERSION_WORD_2007)
                    {
                        throw new NotSupportedException("Document version is not supported: " + word.Version);
                    }
                }


                word.InitLogging();
                word.OpenDocument(fileName);

                int maxPage = word.CountPage();
                word.GoToFirstPage();

                int page = 1;
                foreach (string s in xmlFiles)
                {
                    // XML files beyond the document's page count are ignored. If there are fewer
                    // files than pages, the remaining pages are left unchanged.
                    if (page > maxPage)
                    {
                        // やるだけやったので破棄
                        break;
                    }
                    // xml
                    XmlDocument xmlDoc = new XmlDocument();
                    SetParamWord(swfFiles[page - 1],word);
                    xmlDoc.Load(s);

                    word.Embed(xmlDoc);

                    word.GoToNextPage();
                    page++;
                }

                word.SaveDocument();
            }
            finally
            {
                // Close and Dispose run whether or not embedding succeeded.
                word.CloseDocument();
                word.Dispose();
            }
        }
    }
}
