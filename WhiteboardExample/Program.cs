/*
 * Demonstrates EmbedObject.EmbedObjectToOffice with one pair of page lists and one EmbedParam, run
 * against three targets in turn. After each run, Print reads the saved file back as XML and lists
 * its pages and shapes. A last call passes one XML page with two SWF pages to show the
 * DocumentPagesMismatchedException path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using CALTETIX.Softphone.DataMeeting.Whiteboard;

namespace WhiteboardExample
{
    /// <summary>
    /// Embeds two whiteboard pages (drawing XML and the page's SWF) into a copy of a two-page
    /// presentation and of a two-page Word document, builds a new presentation from them, and
    /// prints what the saved files hold. Usage: WhiteboardExample.exe [output folder, by default
    /// whiteboard-out beside the program]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string samples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WhiteboardExample");
            // GetFullPath resolves a relative argument against the current directory, not the
            // program folder. Run from C:\work with "out", the output goes to C:\work\out.
            string output = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "whiteboard-out"));
            // Does not fail if the folder already exists, so the program can be rerun.
            Directory.CreateDirectory(output);

            // The XML and SWF arrays are paired by index: page1.xml goes with page1.swf.
            string[] xmlFiles = { Path.Combine(samples, "page1.xml"), Path.Combine(samples, "page2.xml") };
            string[] swfFiles = { Path.Combine(samples, "page1.swf"), Path.Combine(samples, "page2.swf") };
            EmbedParam embedParam = new EmbedParam();
            embedParam.CaptureFilePath = Path.Combine(samples, "capture");

            string presentation = Path.Combine(output, "presentation.ppt");
            EmbedObject.EmbedObjectToOffice(Path.Combine(samples, "presentation.ppt"), presentation, xmlFiles, swfFiles, embedParam);
            Print(presentation);

            string document = Path.Combine(output, "document.doc");
            EmbedObject.EmbedObjectToOffice(Path.Combine(samples, "document.doc"), document, xmlFiles, swfFiles, embedParam);
            Print(document);

            string newPresentation = Path.Combine(output, "new.ppt");
            // This overload takes no source document; it writes a new presentation at the given
            // path.
            EmbedObject.EmbedObjectToOffice(newPresentation, xmlFiles, swfFiles, embedParam);
            Print(newPresentation);

            string mismatched = Path.Combine(output, "mismatched.ppt");
            try
            {
                // Two SWF files but one XML file, into the two-page presentation. If no exception
                // is thrown, nothing is printed here. Any other exception type is not caught and
                // ends the program.
                EmbedObject.EmbedObjectToOffice(Path.Combine(samples, "presentation.ppt"), mismatched, new string[] { xmlFiles[0] }, swfFiles, embedParam);
            }
            catch (DocumentPagesMismatchedException e)
            {
                Console.WriteLine("One page into the two-page presentation: DocumentPagesMismatchedException (page count {0}); copy {1}",
                    e.PageCount, File.Exists(mismatched) ? "left behind" : "removed");
            }
            return 0;
        }

        /// <summary>
        /// Prints the pages of a saved document and the shapes on each.
        /// </summary>
        private static void Print(string fileName)
        {
            Console.WriteLine(fileName);
            int pageNo = 1;
            // Expects the saved file to be XML with page elements under the root. XDocument.Load
            // throws if it is not.
            foreach (XElement page in XDocument.Load(fileName).Root.Elements("page"))
            {
                Console.WriteLine("  page {0} ({1} x {2})", pageNo++, (string)page.Attribute("width"), (string)page.Attribute("height"));
                foreach (XElement shape in page.Elements("shape"))
                {
                    // InvariantCulture keeps '.' as the decimal mark, so 3.14159 prints as "
                    // 3.1" in the width-7 field. The float and bool casts throw when their
                    // attribute is missing, while the string casts give null. The concatenation
                    // sits in the conditional's non-null branch: a file of C:\a\clip.swf with
                    // linkToFile true prints "clip.swf (linked)".
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                        "    {0,-9} left {1,7:0.0} top {2,7:0.0} width {3,6:0.0} height {4,6:0.0}  {5}{6}",
                        (string)shape.Attribute("kind"), (float)shape.Attribute("left"), (float)shape.Attribute("top"),
                        (float)shape.Attribute("width"), (float)shape.Attribute("height"), (string)shape.Attribute("text"),
                        shape.Attribute("file") == null ? "" : Path.GetFileName((string)shape.Attribute("file"))
                            + ((bool)shape.Attribute("linkToFile") ? " (linked)" : " (embedded)")));
                }
            }
        }
    }
}
