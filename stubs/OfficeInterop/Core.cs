// Stand-in for the Office host programs PowerPoint and Word, reached by the whiteboard export
// through the COM interop types Microsoft.Office.Core, Microsoft.Office.Interop.PowerPoint and
// Microsoft.Office.Interop.Word. Only the types and members the export calls are here. Documents
// are read and written in a plain XML form of this stand-in's own (see DocumentFile), so that what
// was drawn into them can be read back.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public enum MsoAutoShapeType
    {
        msoShapeRectangle = 1,
        msoShapeOval = 9
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1
    }

    /// <summary>
    /// Colour of a line or a font.
    /// </summary>
    public class ColorFormat
    {
        public int RGB;
    }

    /// <summary>
    /// Outline of a shape.
    /// </summary>
    public class LineFormat
    {
        public MsoTriState Visible;
        public ColorFormat ForeColor = new ColorFormat();
        public float Weight;
        public float Transparency;
    }

    /// <summary>
    /// Inside of a shape.
    /// </summary>
    public class FillFormat
    {
        public float Transparency;
    }

    /// <summary>
    /// One page (slide) of a document: its size and the shapes on it.
    /// </summary>
    public class DocumentPage
    {
        public float Width;
        public float Height;
        public string PaperSize;
        public List<DocumentShape> Shapes = new List<DocumentShape>();
    }

    /// <summary>
    /// A shape added to a page: its kind, position, size and text (a picture's file in File).
    /// </summary>
    public class DocumentShape
    {
        public string Kind;
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public string File;
        public bool LinkToFile;
        public bool SaveWithDocument;
        public LineFormat Line = new LineFormat();
        public FillFormat Fill = new FillFormat();
        public MsoTriState Visible = MsoTriState.msoTrue;
        public System.Text.StringBuilder Text = new System.Text.StringBuilder();
    }

    /// <summary>
    /// The stand-in's document file: &lt;document&gt; holding &lt;page width height [paperSize]&gt;
    /// elements, each holding &lt;shape kind left top width height [text] [file linkToFile
    /// saveWithDocument]&gt; elements, in the order they were added.
    /// </summary>
    public static class DocumentFile
    {
        public static List<DocumentPage> Load(string fileName)
        {
            List<DocumentPage> pages = new List<DocumentPage>();
            foreach (XElement p in XDocument.Load(fileName).Root.Elements("page"))
            {
                DocumentPage page = new DocumentPage();
                page.Width = (float)p.Attribute("width");
                page.Height = (float)p.Attribute("height");
                page.PaperSize = (string)p.Attribute("paperSize");
                foreach (XElement s in p.Elements("shape"))
                {
                    DocumentShape shape = new DocumentShape();
                    shape.Kind = (string)s.Attribute("kind");
                    shape.Left = (float)s.Attribute("left");
                    shape.Top = (float)s.Attribute("top");
                    shape.Width = (float)s.Attribute("width");
                    shape.Height = (float)s.Attribute("height");
                    shape.Text.Append((string)s.Attribute("text"));
                    shape.File = (string)s.Attribute("file");
                    shape.LinkToFile = (bool?)s.Attribute("linkToFile") ?? false;
                    shape.SaveWithDocument = (bool?)s.Attribute("saveWithDocument") ?? false;
                    page.Shapes.Add(shape);
                }
                pages.Add(page);
            }
            return pages;
        }

        public static void Save(string fileName, List<DocumentPage> pages)
        {
            XElement root = new XElement("document");
            foreach (DocumentPage page in pages)
            {
                XElement p = new XElement("page", new XAttribute("width", page.Width),
                    new XAttribute("height", page.Height));
                if (page.PaperSize != null)
                {
                    p.Add(new XAttribute("paperSize", page.PaperSize));
                }
                foreach (DocumentShape shape in page.Shapes)
                {
                    XElement s = new XElement("shape", new XAttribute("kind", shape.Kind),
                        new XAttribute("left", shape.Left), new XAttribute("top", shape.Top),
                        new XAttribute("width", shape.Width), new XAttribute("height", shape.Height));
                    if (shape.Text.Length > 0)
                    {
                        s.Add(new XAttribute("text", shape.Text.ToString()));
                    }
                    if (shape.File != null)
                    {
                        s.Add(new XAttribute("file", shape.File), new XAttribute("linkToFile", shape.LinkToFile),
                            new XAttribute("saveWithDocument", shape.SaveWithDocument));
                    }
                    p.Add(s);
                }
                root.Add(p);
            }
            new XDocument(root).Save(fileName);
        }

        /// <summary>
        /// Makes a shape whose box encloses the given points (x, y pairs).
        /// </summary>
        public static DocumentShape Polyline(float[,] points)
        {
            DocumentShape shape = new DocumentShape();
            shape.Kind = "polyline";
            if (points.GetLength(0) > 0)
            {
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                for (int i = 0; i < points.GetLength(0); i++)
                {
                    minX = Math.Min(minX, points[i, 0]);
                    maxX = Math.Max(maxX, points[i, 0]);
                    minY = Math.Min(minY, points[i, 1]);
                    maxY = Math.Max(maxY, points[i, 1]);
                }
                shape.Left = minX;
                shape.Top = minY;
                shape.Width = maxX - minX;
                shape.Height = maxY - minY;
            }
            return shape;
        }

        public static DocumentShape Box(string kind, float left, float top, float width, float height)
        {
            DocumentShape shape = new DocumentShape();
            shape.Kind = kind;
            shape.Left = left;
            shape.Top = top;
            shape.Width = width;
            shape.Height = height;
            return shape;
        }

        public static string ShapeKind(MsoAutoShapeType type)
        {
            return type == MsoAutoShapeType.msoShapeOval ? "oval" : "rectangle";
        }
    }
}
