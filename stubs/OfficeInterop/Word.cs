// Stand-in for Word, reached through Microsoft.Office.Interop.Word (see Core.cs).
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdPaperSize
    {
        wdPaperLetter = 2,
        wdPaperA4 = 7
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    public enum WdStatistic
    {
        wdStatisticPages = 2
    }

    public enum WdGoToItem
    {
        wdGoToPage = 1
    }

    public enum WdGoToDirection
    {
        wdGoToFirst = 1
    }

    public enum WdViewType
    {
        wdPrintView = 3
    }

    /// <summary>
    /// A colour given as an RGB value.
    /// </summary>
    public enum WdColor
    {
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0
    }

    public enum WdLineSpacing
    {
        wdLineSpaceAtLeast = 3
    }

    public enum WdInformation
    {
        wdHorizontalPositionRelativeToPage = 5,
        wdVerticalPositionRelativeToPage = 6
    }

    /// <summary>
    /// The Word program; its Selection stands in the document opened last.
    /// </summary>
    public class _Application
    {
        private Documents documents;
        private Selection selection;

        public _Application()
        {
            documents = new Documents(this);
            selection = new Selection();
        }

        public string Version
        {
            // Always gives 12.0 here whatever is installed, unlike Word, which reports its own
            // version.
            get { return "12.0"; }
        }

        public Documents Documents
        {
            get { return documents; }
        }

        public Selection Selection
        {
            get { return selection; }
        }

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            // All three arguments are ignored and only the selection is detached, unlike Word,
            // which exits and honours the saveChanges choice.
            selection.Document = null;
        }
    }

    public class ApplicationClass : _Application
    {
    }

    public class Documents
    {
        private _Application application;

        internal Documents(_Application application)
        {
            this.application = application;
        }

        public _Document Open(ref object fileName, ref object confirmConversions, ref object readOnly,
            ref object addToRecentFiles, ref object passwordDocument, ref object passwordTemplate,
            ref object revert, ref object writePasswordDocument, ref object writePasswordTemplate,
            ref object format, ref object encoding, ref object visible, ref object openAndRepair,
            ref object documentDirection, ref object noEncodingDialog)
        {
            // Only fileName is used; read-only, visibility, password and the other arguments are
            // ignored, whereas Word honours them.
            _Document document = new _Document((string)fileName);
            application.Selection.Document = document;
            return document;
        }
    }

    /// <summary>
    /// The page a document's selection stands on; text starts one inch in from the page's left and
    /// top edges.
    /// </summary>
    public class Selection
    {
        internal const float TEXT_LEFT = 72f;
        internal const float TEXT_TOP = 72f;

        internal _Document Document;

        public Range GoTo(ref object what, ref object which, ref object count, ref object name)
        {
            // The what, which, count and name arguments are ignored and this stub always goes to
            // the first page, unlike Word, which goes to the item they name.
            Document.CurrentPage = 0;
            return Range;
        }

        public Range GoToNext(WdGoToItem what)
        {
            // The what argument is ignored and this stub always moves one page on, whereas Word
            // moves to the next item of the kind asked for.
            Document.CurrentPage = Math.Min(Document.CurrentPage + 1, Document.Pages.Count - 1);
            return Range;
        }

        public object get_Information(WdInformation type)
        {
            // Fixed values are returned here whatever the selection is, and any other type gives
            // TEXT_TOP, unlike Word, which measures the selection's real position or answers the
            // information asked for.
            return type == WdInformation.wdHorizontalPositionRelativeToPage ? TEXT_LEFT : TEXT_TOP;
        }

        public Range Range
        {
            get { return new Range(null, Document.CurrentPage); }
        }
    }

    public class PageSetup
    {
        public float PageWidth;
        public float PageHeight;
        public WdPaperSize PaperSize;
    }

    public class View
    {
        public bool DisplayPageBoundaries;
        public WdViewType Type;
    }

    public class Window
    {
        private View view = new View();

        public View View
        {
            get { return view; }
        }
    }

    public class _Document
    {
        private string fileName;
        private Window activeWindow = new Window();
        private Shapes shapes;
        internal List<DocumentPage> Pages;
        internal int CurrentPage;

        internal _Document(string fileName)
        {
            this.fileName = fileName;
            Pages = DocumentFile.Load(fileName);
            shapes = new Shapes(this);
        }

        /// <summary>
        /// The page setup of the page the selection stands on.
        /// </summary>
        public PageSetup PageSetup
        {
            get
            {
                // A new object is built on every call and never written back, so assigning its
                // fields changes nothing, unlike Word, where they change the page layout.
                PageSetup pageSetup = new PageSetup();
                pageSetup.PageWidth = Pages[CurrentPage].Width;
                pageSetup.PageHeight = Pages[CurrentPage].Height;
                pageSetup.PaperSize = (WdPaperSize)Enum.Parse(typeof(WdPaperSize), Pages[CurrentPage].PaperSize ?? "wdPaperA4");
                return pageSetup;
            }
        }

        public Window ActiveWindow
        {
            get { return activeWindow; }
        }

        public Shapes Shapes
        {
            get { return shapes; }
        }

        public int ComputeStatistics(WdStatistic statistic, ref object includeFootnotesAndEndnotes)
        {
            // The statistic argument is ignored and the page count is always returned, whereas
            // Word counts words, lines or whatever is asked for.
            return Pages.Count;
        }

        public void Save()
        {
            DocumentFile.Save(fileName, Pages);
        }

        /// <summary>
        /// Closes without saving.
        /// </summary>
        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            // The saveChanges argument is ignored and changes are always discarded, whereas Word
            // saves or prompts as that argument says.
            Pages = null;
        }
    }

    /// <summary>
    /// The shapes of a document. A shape goes on the page of its anchor, or of the selection when
    /// no anchor is given; positions are in points from the page's top left corner, a picture's
    /// from where its anchor's text starts.
    /// </summary>
    public class Shapes
    {
        private _Document document;

        internal Shapes(_Document document)
        {
            this.document = document;
        }

        private Shape Add(DocumentShape shape, object anchor)
        {
            Range range = anchor as Range;
            document.Pages[range != null ? range.Page : document.CurrentPage].Shapes.Add(shape);
            return new Shape(shape);
        }

        public Shape AddPolyline(ref object safeArrayOfPoints, ref object anchor)
        {
            return Add(DocumentFile.Polyline((float[,])safeArrayOfPoints), anchor);
        }

        public Shape AddShape(int type, float left, float top, float width, float height, ref object anchor)
        {
            return Add(DocumentFile.Box(DocumentFile.ShapeKind((MsoAutoShapeType)type), left, top, width, height), anchor);
        }

        public Shape AddTextbox(MsoTextOrientation orientation, float left, float top, float width, float height, ref object anchor)
        {
            // The orientation argument is ignored in this stub, unlike Word, which sets the
            // direction of the text box's text from it.
            return Add(DocumentFile.Box("textbox", left, top, width, height), anchor);
        }

        public Shape AddPicture(string fileName, ref object linkToFile, ref object saveWithDocument,
            ref object left, ref object top, ref object width, ref object height, ref object anchor)
        {
            bool anchored = anchor is Range;
            DocumentShape shape = DocumentFile.Box("picture",
                Convert.ToSingle(left) + (anchored ? Selection.TEXT_LEFT : 0f),
                Convert.ToSingle(top) + (anchored ? Selection.TEXT_TOP : 0f),
                Convert.ToSingle(width), Convert.ToSingle(height));
            shape.File = fileName;
            shape.LinkToFile = (MsoTriState)linkToFile == MsoTriState.msoTrue;
            shape.SaveWithDocument = (MsoTriState)saveWithDocument == MsoTriState.msoTrue;
            return Add(shape, anchor);
        }
    }

    public class Shape
    {
        private DocumentShape shape;
        private TextFrame textFrame;

        internal Shape(DocumentShape shape)
        {
            this.shape = shape;
            textFrame = new TextFrame(shape);
        }

        public LineFormat Line
        {
            get { return shape.Line; }
        }

        public FillFormat Fill
        {
            get { return shape.Fill; }
        }

        public MsoTriState Visible
        {
            get { return shape.Visible; }
            set { shape.Visible = value; }
        }

        public TextFrame TextFrame
        {
            get { return textFrame; }
        }
    }

    public class TextFrame
    {
        private DocumentShape shape;

        /// <summary>
        /// These are plain fields that nothing reads here, so unlike Word, setting them changes
        /// neither the frame's size, its wrapping nor its margins.
        /// </summary>
        public int AutoSize;
        public int WordWrap;
        public float MarginLeft;
        public float MarginTop;
        public float MarginRight;
        public float MarginBottom;

        internal TextFrame(DocumentShape shape)
        {
            this.shape = shape;
        }

        public Range TextRange
        {
            get { return new Range(shape, 0); }
        }
    }

    public class Paragraphs
    {
        public WdParagraphAlignment Alignment;
        public WdLineSpacing LineSpacingRule;
        public float LineSpacing;
    }

    public class Font
    {
        public float Size;
        public WdColor Color;
        public string Name;
        public string NameFarEast;
        public string NameAscii;
        public int Italic;
        public int Bold;
    }

    /// <summary>
    /// A stretch of a text frame's text from Start to its end, or the start of the text on a page
    /// (the selection's range, used as an anchor).
    /// </summary>
    public class Range
    {
        private DocumentShape shape;
        /// <summary>
        /// Each range gets its own new Paragraphs and Font that are never stored with the shape, so
        /// settings made through them are lost, unlike Word, where they format the text.
        /// </summary>
        private Paragraphs paragraphs = new Paragraphs();
        private Font font = new Font();
        internal int Page;

        public int Start;

        internal Range(DocumentShape shape, int page)
        {
            this.shape = shape;
            Page = page;
        }

        public Paragraphs Paragraphs
        {
            get { return paragraphs; }
        }

        public Font Font
        {
            get { return font; }
        }

        public Range Duplicate
        {
            get
            {
                Range range = new Range(shape, Page);
                range.Start = Start;
                return range;
            }
        }

        public void InsertAfter(string text)
        {
            // Text is always appended to the end of the shape's whole text whatever Start is,
            // whereas Word inserts it right after this range's end.
            shape.Text.Append(text);
        }
    }
}
