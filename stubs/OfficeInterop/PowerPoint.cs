// Stand-in for PowerPoint, reached through Microsoft.Office.Interop.PowerPoint (see Core.cs).
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }

    public enum PpSlideLayout
    {
        ppLayoutBlank = 12
    }

    public enum PpParagraphAlignment
    {
        ppAlignLeft = 1
    }

    public enum PpAutoSize
    {
        ppAutoSizeShapeToFitText = 1
    }

    /// <summary>
    /// The PowerPoint program; its documents are presentations.
    /// </summary>
    public class _Application
    {
        private Presentations presentations = new Presentations();

        public string Version
        {
            // Always gives 12.0 here whatever is installed, unlike PowerPoint, which reports its
            // own version.
            get { return "12.0"; }
        }

        public Presentations Presentations
        {
            get { return presentations; }
        }

        public void Quit()
        {
            // This stub only empties the list of open presentations, unlike PowerPoint, which
            // exits so that its application object can no longer be used.
            presentations.Items.Clear();
        }
    }

    public class ApplicationClass : _Application
    {
    }

    /// <summary>
    /// The open presentations.
    /// </summary>
    public class Presentations
    {
        /// <summary>
        /// Size of the slides of a new presentation (4:3, in points).
        /// </summary>
        private const float NEW_SLIDE_WIDTH = 720f;
        private const float NEW_SLIDE_HEIGHT = 540f;

        internal List<_Presentation> Items = new List<_Presentation>();

        public int Count
        {
            get { return Items.Count; }
        }

        public _Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            // The readOnly, untitled and withWindow arguments are ignored in this stub, whereas
            // PowerPoint honours them when it opens the presentation.
            _Presentation presentation = new _Presentation(this, fileName, DocumentFile.Load(fileName));
            Items.Add(presentation);
            return presentation;
        }

        public _Presentation Add(MsoTriState withWindow)
        {
            _Presentation presentation = new _Presentation(this, null, new List<DocumentPage>());
            presentation.PageSetup.SlideWidth = NEW_SLIDE_WIDTH;
            presentation.PageSetup.SlideHeight = NEW_SLIDE_HEIGHT;
            Items.Add(presentation);
            return presentation;
        }
    }

    public class PageSetup
    {
        public float SlideWidth;
        public float SlideHeight;
    }

    public class _Presentation
    {
        private Presentations owner;
        private string fileName;
        private PageSetup pageSetup = new PageSetup();
        private Slides slides;

        internal _Presentation(Presentations owner, string fileName, List<DocumentPage> pages)
        {
            this.owner = owner;
            this.fileName = fileName;
            slides = new Slides(this, pages);
            // All slides of a presentation share the size of its first one.
            if (pages.Count > 0)
            {
                pageSetup.SlideWidth = pages[0].Width;
                pageSetup.SlideHeight = pages[0].Height;
            }
        }

        public PageSetup PageSetup
        {
            get { return pageSetup; }
        }

        public Slides Slides
        {
            get { return slides; }
        }

        public void Save()
        {
            if (fileName == null)
            {
                throw new InvalidOperationException("The presentation has no file name yet.");
            }
            DocumentFile.Save(fileName, slides.Pages);
        }

        public void SaveAs(string fileName, PpSaveAsFileType fileFormat, MsoTriState embedTrueTypeFonts)
        {
            this.fileName = fileName;
            Save();
        }

        /// <summary>
        /// Closes without saving.
        /// </summary>
        public void Close()
        {
            owner.Items.Remove(this);
        }
    }

    /// <summary>
    /// The slides of a presentation, numbered from 1.
    /// </summary>
    public class Slides
    {
        private _Presentation presentation;
        internal List<DocumentPage> Pages;

        internal Slides(_Presentation presentation, List<DocumentPage> pages)
        {
            this.presentation = presentation;
            Pages = pages;
        }

        public int Count
        {
            get { return Pages.Count; }
        }

        public _Slide this[int index]
        {
            get
            {
                if (index < 1 || index > Pages.Count)
                {
                    // This stub throws ArgumentOutOfRangeException here, unlike PowerPoint, which
                    // reports a bad slide index as a COM error.
                    throw new ArgumentOutOfRangeException("index");
                }
                return new _Slide(Pages[index - 1]);
            }
        }

        public _Slide Add(int index, PpSlideLayout layout)
        {
            // The layout argument is ignored, so every slide added here is empty, unlike
            // PowerPoint, which adds the placeholders of the chosen layout.
            DocumentPage page = new DocumentPage();
            page.Width = presentation.PageSetup.SlideWidth;
            page.Height = presentation.PageSetup.SlideHeight;
            Pages.Insert(index - 1, page);
            return new _Slide(page);
        }
    }

    public class _Slide
    {
        private Shapes shapes;

        internal _Slide(DocumentPage page)
        {
            shapes = new Shapes(page);
        }

        public Shapes Shapes
        {
            get { return shapes; }
        }
    }

    /// <summary>
    /// The shapes of a slide; positions and sizes are in points from the slide's top left corner.
    /// </summary>
    public class Shapes
    {
        private DocumentPage page;

        internal Shapes(DocumentPage page)
        {
            this.page = page;
        }

        private Shape Add(DocumentShape shape)
        {
            page.Shapes.Add(shape);
            return new Shape(shape);
        }

        public Shape AddPolyline(float[,] safeArrayOfPoints)
        {
            return Add(DocumentFile.Polyline(safeArrayOfPoints));
        }

        public Shape AddShape(MsoAutoShapeType type, float left, float top, float width, float height)
        {
            return Add(DocumentFile.Box(DocumentFile.ShapeKind(type), left, top, width, height));
        }

        public Shape AddTextbox(MsoTextOrientation orientation, float left, float top, float width, float height)
        {
            // The orientation argument is ignored in this stub, unlike PowerPoint, which sets the
            // direction of the text box's text from it.
            return Add(DocumentFile.Box("textbox", left, top, width, height));
        }

        public Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height)
        {
            DocumentShape shape = DocumentFile.Box("picture", left, top, width, height);
            shape.File = fileName;
            shape.LinkToFile = linkToFile == MsoTriState.msoTrue;
            shape.SaveWithDocument = saveWithDocument == MsoTriState.msoTrue;
            return Add(shape);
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
        private TextRange textRange;

        /// <summary>
        /// In this stub AutoSize and WordWrap are plain fields that nothing reads, so setting them
        /// changes neither the shape's size nor how its text wraps, as they would in PowerPoint.
        /// </summary>
        public PpAutoSize AutoSize;
        public MsoTriState WordWrap;

        internal TextFrame(DocumentShape shape)
        {
            textRange = new TextRange(shape, 0, -1);
        }

        public TextRange TextRange
        {
            get { return textRange; }
        }
    }

    public class ParagraphFormat
    {
        public PpParagraphAlignment Alignment;
    }

    public class Font
    {
        public float Size;
        public ColorFormat Color = new ColorFormat();
        public string Name;
        public string NameFarEast;
        public string NameAscii;
        public MsoTriState Italic;
        public MsoTriState Bold;
    }

    /// <summary>
    /// A run of a shape's text: characters from start (0-based) for length, or to the end when
    /// length is -1.
    /// </summary>
    public class TextRange
    {
        private DocumentShape shape;
        private int start;
        private int length;
        /// <summary>
        /// Each range gets its own new ParagraphFormat and Font that are never stored with the
        /// shape, so settings made through them are lost, unlike PowerPoint, where they format the
        /// text.
        /// </summary>
        private ParagraphFormat paragraphFormat = new ParagraphFormat();
        private Font font = new Font();

        internal TextRange(DocumentShape shape, int start, int length)
        {
            this.shape = shape;
            this.start = start;
            this.length = length;
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return paragraphFormat; }
        }

        public Font Font
        {
            get { return font; }
        }

        /// <summary>
        /// Appends text after this range and returns the appended run.
        /// </summary>
        public TextRange InsertAfter(string newText)
        {
            int at = length < 0 ? shape.Text.Length : start + length;
            shape.Text.Insert(at, newText);
            return new TextRange(shape, at, newText.Length);
        }

        /// <summary>
        /// The run of length characters from the start'th (1-based) of this range.
        /// </summary>
        public TextRange Characters(int start, int length)
        {
            return new TextRange(shape, this.start + start - 1, length);
        }
    }
}
