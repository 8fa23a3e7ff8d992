using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CALTETIX.Softphone.DataMeeting.Whiteboard;
using Microsoft.Win32;
using Xunit;

namespace Whiteboard.Tests
{
    public class EmbedObjectTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly EmbedParam embedParam = new EmbedParam();

        static EmbedObjectTests()
        {
            // swfdump (built into build/) is found through the registry, kept here in a store of
            // the tests' own.
            string build = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\quiss.org\swftools\InstallPath"))
            {
                key.SetValue(string.Empty, build);
            }
        }

        public EmbedObjectTests()
        {
            Directory.CreateDirectory(dir);
            embedParam.CaptureFilePath = dir;
            File.WriteAllBytes(Path.Combine(dir, "cap.png"), new byte[0]);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// An uncompressed SWF file whose header gives the frame size in pixels.
        /// </summary>
        private string Swf(string name, int width, int height)
        {
            const int n = 17;
            string bits = Convert.ToString(n, 2).PadLeft(5, '0');
            foreach (int value in new int[] { 0, width * 20, 0, height * 20 })
            {
                bits += Convert.ToString(value, 2).PadLeft(n, '0');
            }
            bits = bits.PadRight((bits.Length + 7) / 8 * 8, '0');
            List<byte> swf = new List<byte> { (byte)'F', (byte)'W', (byte)'S', 10, 0, 0, 0, 0 };
            for (int i = 0; i < bits.Length; i += 8)
            {
                swf.Add(Convert.ToByte(bits.Substring(i, 8), 2));
            }
            swf.AddRange(new byte[] { 0, 24, 1, 0, 0, 0 });
            swf[4] = (byte)swf.Count;
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, swf.ToArray());
            return path;
        }

        private static string Pages(params string[] pageAttributes)
        {
            return "<document>" + string.Concat(pageAttributes.Select(p => "<page " + p + "/>")) + "</document>";
        }

        private static XElement[] PagesOf(string file)
        {
            return XDocument.Load(file).Root.Elements("page").ToArray();
        }

        private static void AssertShape(XElement shape, string kind, double left, double top, double width, double height)
        {
            Assert.Equal(kind, (string)shape.Attribute("kind"));
            Assert.Equal(left, (double)shape.Attribute("left"), 2);
            Assert.Equal(top, (double)shape.Attribute("top"), 2);
            Assert.Equal(width, (double)shape.Attribute("width"), 2);
            Assert.Equal(height, (double)shape.Attribute("height"), 2);
        }

        /// <summary>
        /// A 2048 x 2048 page on a 1048 x 1048 slide: scale 0.5, offset 500, so x becomes 2x - 500.
        /// </summary>
        [Fact]
        public void EachDrawingKindLandsOnTheSlideAtTheConvertedPosition()
        {
            string ppt = Write("in.ppt", Pages("width='1048' height='1048'"));
            string xml = Write("p1.xml",
                "<collaboard>" +
                "<stroke color='ff0000' size='2' alpha='ff'><moveto x='300' y='300'/><lineto x='350' y='400'/></stroke>" +
                "<stroke mode='rect' color='ff' size='1' alpha='80' xtrans='10' ytrans='20' xscale='2' origin_x='300'>" +
                "<moveto x='400' y='400'/><lineto x='350' y='350'/></stroke>" +
                "<curveto color='ff' size='1' alpha='ff' x='400' y='350' redX='50' redY='-25'/>" +
                "<textbox x='260' y='270' width='100' height='20'>" +
                "<font type='Arial' color='0' size='12' italic='false' bold='true'>a+b</font>" +
                "<font type='Arial' color='0' size='12' italic='true' bold='false'>%26c</font></textbox>" +
                "<capture x='300' y='300' width='50' height='40' file='cap.png'/>" +
                "<stroke action='remove' color='0' size='1' alpha='ff'><moveto x='0' y='0'/></stroke>" +
                "<eraser/>" +
                "</collaboard>");
            string output = Path.Combine(dir, "out.ppt");

            EmbedObject.EmbedObjectToOffice(ppt, output, new[] { xml }, new[] { Swf("p1.swf", 2048, 2048) }, embedParam);

            XElement[] shapes = PagesOf(output)[0].Elements("shape").ToArray();
            Assert.Equal(5, shapes.Length);
            AssertShape(shapes[0], "polyline", 100, 100, 100, 200);
            // Resized (x: origin 300, scale 2, shift 10; y: shift 20), then corners put in order.
            AssertShape(shapes[1], "rectangle", 280, 160, 200, 100);
            AssertShape(shapes[2], "oval", 200, 150, 200, 100);
            AssertShape(shapes[3], "textbox", 20, 40, 200, 40);
            Assert.Equal("a b&c", (string)shapes[3].Attribute("text"));
            AssertShape(shapes[4], "picture", 100, 100, 100, 80);
            Assert.Equal(Path.Combine(dir, "cap.png"), (string)shapes[4].Attribute("file"));
            Assert.True((bool)shapes[4].Attribute("linkToFile"));
            Assert.False((bool)shapes[4].Attribute("saveWithDocument"));
        }

        [Fact]
        public void UnknownRootElementDrawsNothing()
        {
            string ppt = Write("in.pptx", Pages("width='720' height='540'"));
            string xml = Write("p1.xml", "<drawing><stroke color='0' size='1' alpha='ff'><moveto x='1' y='1'/></stroke></drawing>");
            string output = Path.Combine(dir, "out.pptx");

            EmbedObject.EmbedObjectToOffice(ppt, output, new[] { xml }, new[] { Swf("p1.swf", 1024, 1024) }, embedParam);

            Assert.Empty(PagesOf(output)[0].Elements());
        }

        [Fact]
        public void PageCountNotMatchingThePresentationRaisesAndRemovesTheCopy()
        {
            string ppt = Write("in.ppt", Pages("width='720' height='540'", "width='720' height='540'"));
            string xml = Write("p1.xml", "<collaboard/>");
            string output = Path.Combine(dir, "out.ppt");

            DocumentPagesMismatchedException e = Assert.Throws<DocumentPagesMismatchedException>(() =>
                EmbedObject.EmbedObjectToOffice(ppt, output, new[] { xml }, new[] { Swf("p1.swf", 1024, 1024) }, embedParam));

            Assert.Equal(2, e.PageCount);
            Assert.False(File.Exists(output));
        }

        /// <summary>
        /// Word pages are walked in order; a Letter page gets the fixed factors 1.407 and 1.41 and,
        /// upright, is centred vertically: (1024 - 792) / 2 = 116.
        /// </summary>
        [Fact]
        public void WordPagesEachGetTheirOwnPage()
        {
            string doc = Write("in.doc", Pages("width='595' height='842' paperSize='wdPaperA4'", "width='612' height='792' paperSize='wdPaperLetter'"));
            string page1 = Write("p1.xml", "<collaboard><capture x='100' y='120' width='50' height='40' file='cap.png'/></collaboard>");
            string page2 = Write("p2.xml", "<collaboard><stroke mode='rect' color='0' size='1' alpha='ff'><moveto x='140.7' y='282'/><lineto x='281.4' y='423'/></stroke></collaboard>");
            string swf = Swf("p.swf", 1024, 1024);
            string output = Path.Combine(dir, "out.doc");

            EmbedObject.EmbedObjectToOffice(doc, output, new[] { page1, page2 }, new[] { swf, swf }, embedParam);

            XElement[] pages = PagesOf(output);
            AssertShape(pages[0].Elements().Single(), "picture", 100, 120, 50, 40);
            AssertShape(pages[1].Elements().Single(), "rectangle", 100, 200 - 116, 100, 100);
        }

        [Fact]
        public void NewPresentationGetsOneSlidePerPage()
        {
            string page1 = Write("p1.xml", "<collaboard><curveto color='0' size='1' alpha='ff' x='500' y='500' redX='10' redY='10'/></collaboard>");
            string page2 = Write("p2.xml", "<collaboard><capture x='300' y='300' width='50' height='40' file='cap.png'/></collaboard>");
            string swf = Swf("p.swf", 1024, 1024);
            string output = Path.Combine(dir, "new.ppt");

            EmbedObject.EmbedObjectToOffice(output, new[] { page1, page2 }, new[] { swf, swf }, embedParam);

            XElement[] pages = PagesOf(output);
            Assert.Equal(2, pages.Length);
            Assert.Equal("oval", (string)pages[0].Elements().Single().Attribute("kind"));
            Assert.Equal("picture", (string)pages[1].Elements().Single().Attribute("kind"));
        }
    }
}
