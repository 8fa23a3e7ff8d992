/*
 * Turns a whiteboard drawing XML document, whose root element must be named "collaboard", into
 * drawing objects and hands each one to an abstract Add method that a subclass implements against
 * its own target document. Embed walks the root's child elements in document order and sends each
 * one to a private parser, chosen by element name and, for strokes, by the mode attribute. Each
 * parser reads attributes and skips elements whose action is not enabled. Where it applies, it
 * maps coordinates through the element's own origin, scale and translation attributes, then builds
 * a Stroke, Rect, Oval, TextBox or Picture. The offsets, alpha sizes and capture folder are set
 * through properties and are not used by the parsers. Subclasses reach them through the protected
 * Convert and GetCaptureFileFullPath helpers, and ReleaseObject is the protected helper for
 * dropping COM references.
 */
#region  Using Directives
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Rtc.RtcLoggingNet;

using System;
using System.IO;
using System.Web;
using System.Xml;
#endregion

namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding {
    /// <summary>
    /// Provides function supporting automation of Microsoft Word\PowerPoint.
    /// </summary>
    abstract class Automation {
        #region Constants for XML
        /// <summary>
        /// Element and attribute names are matched exactly as written, because both the switch
        /// statements and XmlElement.GetAttribute compare case-sensitively. A differently cased
        /// name in the XML falls to the unsupported branch, or reads as a missing attribute.
        /// </summary>
        const string ELEMENT_NAME_ROOT = "collaboard";
        const string ELEMENT_NAME_STROKE = "stroke";
        const string ELEMENT_NAME_CURVETO = "curveto";
        const string ELEMENT_NAME_TEXTBOX = "textbox";
        const string ELEMENT_NAME_CAPTURE = "capture";
        const string ELEMENT_NAME_MOVETO = "moveto";
        const string ELEMENT_NAME_LINETO = "lineto";
        const string ELEMENT_NAME_FONT = "font";
        const string ATTRIBUTE_NAME_ACTION = "action";
        const string ATTRIBUTE_NAME_MODE = "mode";
        const string ATTRIBUTE_NAME_COLOR = "color";
        const string ATTRIBUTE_NAME_ALPHA = "alpha";
        const string ATTRIBUTE_NAME_SIZE = "size";
        const string ATTRIBUTE_NAME_X = "x";
        const string ATTRIBUTE_NAME_Y = "y";
        const string ATTRIBUTE_NAME_WIDTH = "width";
        const string ATTRIBUTE_NAME_HEIGHT = "height";
        const string ATTRIBUTE_NAME_REDX = "redX";
        const string ATTRIBUTE_NAME_REDY = "redY";
        const string ATTRIBUTE_NAME_FILE = "file";
        const string ATTRIBUTE_NAME_TYPE = "type";
        const string ATTRIBUTE_NAME_ITALIC = "italic";
        const string ATTRIBUTE_NAME_BOLD = "bold";
        const string ATTRIBUTE_NAME_XTRANS = "xtrans";
        const string ATTRIBUTE_NAME_YTRANS = "ytrans";
        const string ATTRIBUTE_NAME_XSCALE = "xscale";
        const string ATTRIBUTE_NAME_YSCALE = "yscale";
        const string ATTRIBUTE_NAME_ORIGIN_X = "origin_x";
        const string ATTRIBUTE_NAME_ORIGIN_Y = "origin_y";
        /// <summary>
        /// Defaults used when a resize attribute is missing or cannot be parsed. With these values
        /// the mapping x' = origin + (x - origin) * scale - trans gives 0 + (x - 0) * 1 - 0 = x, so
        /// points stay unchanged.
        /// </summary>
        const float ATTRIBUTE_DEF_XTRANS = 0.0F;
        const float ATTRIBUTE_DEF_YTRANS = 0.0F;
        const float ATTRIBUTE_DEF_XSCALE = 1.0F;
        const float ATTRIBUTE_DEF_YSCALE = 1.0F;
        const float ATTRIBUTE_DEF_ORIGIN_X = 0.0F;
        const float ATTRIBUTE_DEF_ORIGIN_Y = 0.0F;
        /// <summary>
        /// Action values checked by IsEnabledAction. Create and modify are drawn and remove is
        /// skipped. An empty action, which is what a missing attribute reads as, is also drawn.
        /// </summary>
        const string ACTION_CREATE = "create";
        const string ACTION_MODIFY = "modify";
        const string ACTION_REMOVE = "remove";
        /// <summary>
        /// Stroke modes: "rect" is parsed as a rectangle. "line", and any other or missing mode, is
        /// parsed as a path of points by EmbedStroke.
        /// </summary>
        const string STROKE_MODE_RECT = "rect";
        const string STROKE_MODE_LINE = "line";
        #endregion

        /// <summary>
        /// Created in the constructor and protected, so subclasses log to the same instance.
        /// </summary>
        protected LoggingNet log;

        /// <summary>
        /// Display conversion state. ConvertX and ConvertY divide by the per-axis alpha sizes and
        /// then subtract these offsets. _alphaSize is only stored, exposed and logged; no
        /// conversion here divides by it.
        /// </summary>
        float _offsetX;
        float _offsetY;
        float _alphaSize;
        float _alphaSizeX;
        float _alphaSizeY;
        /// <summary>
        /// Base folder that GetCaptureFileFullPath joins file names to and confines them under. An
        /// empty value means the current working directory.
        /// </summary>
        string _captureFilePath;

        /// <summary>
        /// Initialize logging.
        /// </summary>
        public abstract void InitLogging();

        /// <summary>
        /// Add stroke (stroke of pen) to document.
        /// </summary>
        /// <param name="stroke">Stroke to add.</param>
        protected abstract void AddStroke(Stroke stroke);

        /// <summary>
        /// Add rect (circumscribed rect) to document.
        /// </summary>
        /// <param name="rect">Circumscribed rect</param>
        protected abstract void AddRect(Rect rect);

        /// <summary>
        /// Add oval (oval of oval tool) to document.
        /// </summary>
        /// <param name="oval">Oval</param>
        protected abstract void AddOval(Oval oval);

        /// <summary>
        /// Add text box to document.
        /// </summary>
        /// <param name="textBox">Text box</param>
        protected abstract void AddTextBox(TextBox textBox);

        /// <summary>
        /// Add picture to document.
        /// </summary>
        /// <param name="picture">Picture</param>
        protected abstract void AddPicture(Picture picture);

        /// <summary>
        /// Constructor of instance.
        /// </summary>
        public Automation() {
            // Divisors start at 1 and offsets at 0, so ConvertX and ConvertY return their input
            // unchanged until the properties are set.
            _offsetX = 0.0F;
            _offsetY = 0.0F;
            _alphaSize = 1.0F;
            _alphaSizeX = 1.0F;
            _alphaSizeY = 1.0F;
            _captureFilePath = string.Empty;
            // The base constructor runs before any subclass constructor body, so the log already
            // exists when subclass construction code runs.
            log = LogUtil.CreateGuiLogInstance(Define.LogFileName);
        }

        /// <summary>
        /// X coordinate of offset
        /// </summary>
        public float OffsetX {
            get { return _offsetX; }
            set { _offsetX = value; }
        }

        /// <summary>
        /// Y coordinate of offset
        /// </summary>
        public float OffsetY {
            get { return _offsetY; }
            set { _offsetY = value; }
        }

        /// <summary>
        /// Alpha size.
        /// </summary>
        public float AlphaSize {
            // Not used by ConvertX, ConvertY, ConvertSizeX or ConvertSizeY. Those divide by
            // AlphaSizeX and AlphaSizeY.
            get { return _alphaSize; }
            set { _alphaSize = value; }
        }

        /// <summary>
        /// Alpha size of X.
        /// </summary>
        public float AlphaSizeX {
            // Any value is accepted, but zero makes ConvertX and ConvertSizeX throw
            // InvalidOperationException instead of dividing by zero.
            get { return _alphaSizeX; }
            set { _alphaSizeX = value; }
        }

        /// <summary>
        /// Alpha size of Y.
        /// </summary>
        public float AlphaSizeY {
            // Any value is accepted, but zero makes ConvertY and ConvertSizeY throw
            // InvalidOperationException.
            get { return _alphaSizeY; }
            set { _alphaSizeY = value; }
        }

        /// <summary>
        /// Path of capture file.
        /// </summary>
        public string CaptureFilePath {
            get { return _captureFilePath; }
            set { _captureFilePath = value; }
        }

        /// <summary>
        /// Embed drawing objects to the document.
        /// </summary>
        /// <param name="drawingXmlDocument">
        /// Drawing XML to extract drawing object.
        /// </param>
        public void Embed(XmlDocument drawingXmlDocument) {
            log.Debug("I_Embed");

            // A null document throws. A document with no root element is not an error: nothing is
            // embedded and the completion message is still logged.
            if (drawingXmlDocument == null) {
                throw new ArgumentNullException("drawingXmlDocument");
            }

            log.Debug("offsetX=" + _offsetX);
            log.Debug("offsetY=" + _offsetY);
            log.Debug("alphaSize=" + _alphaSize);
            log.Debug("captureFilePath=" + _captureFilePath);
            log.Information("Drawing XML is parsing...");

            //  Get root element of XML.
            XmlElement root = drawingXmlDocument.DocumentElement;
            if (root != null) {
                log.Debug("root.Name=" + root.Name);
                // Only a root named "collaboard" is processed. Any other root is logged as a
                // warning and nothing is embedded.
                if (root.Name == ELEMENT_NAME_ROOT) {
                    // Children are cast directly to XmlElement, so the root must contain only
                    // element children; a comment or text node among them throws
                    // InvalidCastException. Objects reach the Add methods in document order. An
                    // exception from any parser leaves the loop, so elements after it are not
                    // embedded.
                    for (XmlElement element = (XmlElement)root.FirstChild; element != null; element = (XmlElement)element.NextSibling) {
                        log.Debug("element.Name=" + element.Name);

                        #region Embed object

                        switch (element.Name) {
                            case ELEMENT_NAME_STROKE:
                                #region
                                {
                                    // GetAttribute returns an empty string for a missing
                                    // attribute, so an element without a mode reaches the default
                                    // branch and is treated as a freehand stroke.
                                    string mode = element.GetAttribute(ATTRIBUTE_NAME_MODE);
                                    if (mode != null) {
                                        log.Debug("mode=" + mode);

                                        switch (mode) {
                                            case STROKE_MODE_RECT:
                                                log.Information("Rect object was found.");
                                                EmbedRect(element);
                                                break;

                                            case STROKE_MODE_LINE:
                                                log.Information("Line object was found.");
                                                // A line is stored as an ordinary point path. Its
                                                // moveto and lineto children become the stroke's
                                                // points, just as for a freehand stroke.
                                                EmbedStroke(element);
                                                break;

                                            default:
                                                log.Information("Stroke object was found.");
                                                EmbedStroke(element);
                                                break;
                                        }
                                    }
                                }
                                #endregion
                                break;

                            // "curveto" elements carry their geometry in their own attributes and
                            // are parsed as ovals.
                            case ELEMENT_NAME_CURVETO:
                                log.Information("Oval object was found.");
                                EmbedOval(element);
                                break;

                            case ELEMENT_NAME_TEXTBOX:
                                log.Information("Text box object was found.");
                                EmbedTextBox(element);
                                break;

                            case ELEMENT_NAME_CAPTURE:
                                log.Information("Picture object was found.");
                                EmbedPicture(element);
                                break;

                            // Unknown elements are only logged; the loop continues with the next
                            // sibling.
                            default:
                                log.Warning("Not supported draw object !! : " + element.Name);
                                break;
                        }
                        #endregion
                    }
                } else {
                    log.Warning("Not supported root element !! : " + root.Name);
                }
            }

            log.Information("Drawing XML parsing is done !!");

            log.Debug("O_Embed");
        }

        /// <summary>
        /// Release COM object completely.
        /// </summary>
        /// <param name="releaseObject">This object will release.</param>
        protected void ReleaseObject(Object releaseObject) {
            // Objects that are not COM objects are left alone. For a COM object, ReleaseComObject
            // is called until the wrapper's reference count reaches zero, so the underlying object
            // is released even if the wrapper was obtained several times. The wrapper must not be
            // used after this call.
            if (!System.Runtime.InteropServices.Marshal.IsComObject(releaseObject)) return;
            int i = 0;
            do {
                i = System.Runtime.InteropServices.Marshal.ReleaseComObject(releaseObject);
            } while (i > 0);
        }

        /// <summary>
        /// Convert x coordinate to display.
        /// </summary>
        /// <param name="x">x coordinate which uses converting.</param>
        /// <returns>Converted x coordinate.</returns>
        protected float ConvertX(float x) {
            // The check keeps a zero divisor from producing infinity or NaN. Example: x = 300,
            // AlphaSizeX = 1.5 and OffsetX = 20 give 300 / 1.5 - 20 = 180.
            if (_alphaSizeX == 0.0F) {
                throw new InvalidOperationException("flashAlphaSize is zere.");
            }

            return (x / _alphaSizeX) - _offsetX;
        }

        /// <summary>
        /// Convert y coordinate to display.
        /// </summary>
        /// <param name="y">y coordinate which uses converting.</param>
        /// <returns>Converted y coordinate.</returns>
        protected float ConvertY(float y) {
            // Same mapping on the Y axis. Example: y = 90, AlphaSizeY = 0.5 and OffsetY = 10 give
            // 90 / 0.5 - 10 = 170.
            if (_alphaSizeY == 0.0F) {
                throw new InvalidOperationException("flashAlphaSize is zero.");
            }

            return (y / _alphaSizeY) - _offsetY;
        }

        /// <summary>
        /// Convert size to display.
        /// </summary>
        /// <param name="size">Size which is used converting.</param>
        /// <returns>Converted size.</returns>
        protected float ConvertSizeX(float size) {
            // Sizes are lengths, not positions, so they are only scaled and the offset is not
            // subtracted. Example: 90 / 1.5 = 60.
            if (_alphaSizeX == 0.0F) {
                throw new InvalidOperationException("flashAlphaSize is zero.");
            }

            return size / _alphaSizeX;
        }

        /// <summary>
        /// Convert size to display.
        /// </summary>
        /// <param name="size">Size which is used converting.</param>
        /// <returns>Converted size.</returns>
        protected float ConvertSizeY(float size) {
            // Y-axis counterpart of ConvertSizeX. Example: 40 with AlphaSizeY = 2 gives 20.
            if (_alphaSizeY == 0.0F) {
                throw new InvalidOperationException("flashAlphaSize is zero.");
            }

            return size / _alphaSizeY;
        }

        /// <summary>
        /// Swaps the lowest and third bytes and keeps the middle byte; anything above the low 24
        /// bits is dropped. Example: 0x112233 becomes 0x332211, since 0x33 moves up 16 bits, 0x22
        /// stays, and 0x11 moves down 16 bits.
        /// </summary>
        protected int ConvertToRGB(int color) {
            return ((color & 0x000000FF) << 16)
                | (color & 0x0000FF00)
                | ((color & 0x00FF0000) >> 16);
        }

        /// <summary>
        /// Get file name of capture picture.
        /// </summary>
        protected string GetCaptureFileFullPath(string fileName) {
            // Combines the capture folder with fileName. If fileName is rooted, Path.Combine
            // returns it alone, and the containment check below then decides whether it is
            // accepted.
            string combined = Path.Combine(_captureFilePath, fileName);

            // An empty folder resolves to the current working directory. The trailing separator is
            // added so that a sibling folder sharing a prefix does not pass the check. Example:
            // with base "C:\cap", the file "C:\cap2\a.png" is rejected because it does not start
            // with "C:\cap\".
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(_captureFilePath) ? "." : _captureFilePath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(combined);
            // The check uses the fully resolved path, so ".." segments are collapsed first.
            // Example: folder "C:\cap" and file "..\x.png" resolve to "C:\x.png", which throws
            // ArgumentException. The comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
                throw new ArgumentException("Capture file is outside of capture folder.", "fileName");
            }

            // Returns the combined path, not the resolved one. If the capture folder is relative,
            // the result is still relative to the current directory.
            return combined;
        }

        /// <summary>
        /// Confirm disabled or enabled drawing by action attribute.
        /// </summary>
        /// <param name="action">Action attribute of element.</param>
        /// <returns>True is enabled, false is disbled.</returns>
        private bool IsEnabledAction(string action) {
            // The match is exact and case-sensitive. An empty action, "create" or "modify" is
            // drawn. "remove", and any other value such as "Create", is skipped.
            bool ret = false;
            switch (action) {
                case "":
                case ACTION_CREATE:
                case ACTION_MODIFY:
                    ret = true;
                    break;
                case ACTION_REMOVE:
                    ret = false;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Get resize attribute.
        /// </summary>
        private void GetResizeAttribute(XmlElement element, string attribute_name, float attribute_default, out float value) {
            // A missing attribute reads as an empty string, so Convert.ToSingle throws and the
            // default is used. Any other parse failure also falls back silently to the default.
            try {
                string strValue;
                strValue = element.GetAttribute(attribute_name);
                value = Convert.ToSingle(strValue);
            } catch {
                value = attribute_default;
            }
        }

        /// <summary>
        /// Get resize attributes.
        /// </summary>
        private void GetResizeAttribute(XmlElement element, out float xtrans, out float ytrans, out float xscale, out float yscale, out float origin_x, out float origin_y) {
            // Each of the six values falls back to its own default independently. Example: if only
            // xscale="2" is present, the result is xtrans 0, ytrans 0, xscale 2, yscale 1, origin
            // 0 and 0.
            GetResizeAttribute(element, ATTRIBUTE_NAME_XTRANS, ATTRIBUTE_DEF_XTRANS, out xtrans);
            GetResizeAttribute(element, ATTRIBUTE_NAME_YTRANS, ATTRIBUTE_DEF_YTRANS, out ytrans);
            GetResizeAttribute(element, ATTRIBUTE_NAME_XSCALE, ATTRIBUTE_DEF_XSCALE, out xscale);
            GetResizeAttribute(element, ATTRIBUTE_NAME_YSCALE, ATTRIBUTE_DEF_YSCALE, out yscale);
            GetResizeAttribute(element, ATTRIBUTE_NAME_ORIGIN_X, ATTRIBUTE_DEF_ORIGIN_X, out origin_x);
            GetResizeAttribute(element, ATTRIBUTE_NAME_ORIGIN_Y, ATTRIBUTE_DEF_ORIGIN_Y, out origin_y);
        }

        /// <summary>
        /// Parse "stroke element" from drawing XML (Supported tag is writing).
        /// </summary>
        /// <param name="element">Stroke element.</param>
        private void EmbedStroke(XmlElement element) {
            log.Debug("I_EmbedStroke");

            #region Getting element attribute.
            // Attributes are read and logged before the action check, so removed elements still
            // appear in the debug log.
            string action = element.GetAttribute(ATTRIBUTE_NAME_ACTION);
            string color = element.GetAttribute(ATTRIBUTE_NAME_COLOR);
            string size = element.GetAttribute(ATTRIBUTE_NAME_SIZE);
            string alpha = element.GetAttribute(ATTRIBUTE_NAME_ALPHA);
            #endregion

            #region Getting other element attribute.
            float xtrans, ytrans, xscale, yscale, origin_x, origin_y;
            GetResizeAttribute(element, out xtrans, out ytrans, out xscale, out yscale, out origin_x, out origin_y);
            #endregion

            #region Debug output
            log.Debug("action=" + action);
            log.Debug("color=" + color);
            log.Debug("size=" + size);
            log.Debug("alpha=" + alpha);
            #endregion

            //  Confirm enabled or disabled action of element.
            if (!IsEnabledAction(action)) {
                log.Debug("Action attribete of element is disabled !!");
                return;
            }

            // Reached only for enabled actions. A removed element returns before any number is
            // parsed, so its attribute values are never checked.
            Stroke stroke = new Stroke();

            #region Getting pen attribute.
            // Color and alpha are hexadecimal and size is decimal, e.g. color "FF0000" gives
            // 16711680 and alpha "80" gives 128. A missing or malformed value throws, which is not
            // caught here and ends the whole Embed loop.
            stroke.Color = Convert.ToInt32(color, 16);
            stroke.Size = Convert.ToSingle(size);
            stroke.Alpha = Convert.ToInt32(alpha, 16);
            #endregion

            // Only element children are expected, because each one is cast to XmlElement. moveto
            // and lineto both append a point in document order, and any other child name is
            // ignored.
            XmlElement child = (XmlElement)element.FirstChild;
            bool firstElement = true;
            while (child != null) {
                switch (child.Name) {
                    case ELEMENT_NAME_MOVETO:
                        {
                            #region Getting point of path.
                            string x = child.GetAttribute(ATTRIBUTE_NAME_X);
                            string y = child.GetAttribute(ATTRIBUTE_NAME_Y);
                            log.Debug("child.Name=" + child.Name);
                            log.Debug("x=" + x);
                            log.Debug("y=" + y);

                            Point point = new Point();
                            // Scales the point about the origin, then subtracts the translation.
                            // Example: origin_x 100, x 150, xscale 2 and xtrans 10 give 100 + (150
                            // - 100) * 2 - 10 = 190.
                            point.X = origin_x + (Convert.ToSingle(x) - origin_x) * xscale - xtrans;
                            point.Y = origin_y + (Convert.ToSingle(y) - origin_y) * yscale - ytrans;
                            stroke.AddPoint(point);
                            #endregion
                            break;
                        }
                    case ELEMENT_NAME_LINETO:
                        {
                            #region Getting point of path.
                            string x = child.GetAttribute(ATTRIBUTE_NAME_X);
                            string y = child.GetAttribute(ATTRIBUTE_NAME_Y);
                            // Only the first lineto's coordinates are logged. Later points are
                            // added without logging.
                            if (firstElement) {
                                log.Debug("child.Name=" + child.Name);
                                log.Debug("x=" + x);
                                log.Debug("y=" + y);
                                firstElement = false;
                            }

                            Point point = new Point();
                            point.X = origin_x + (Convert.ToSingle(x) - origin_x) * xscale - xtrans;
                            point.Y = origin_y + (Convert.ToSingle(y) - origin_y) * yscale - ytrans;
                            stroke.AddPoint(point);
                            #endregion
                            break;
                        }
                }

                child = (XmlElement)child.NextSibling;
            }

            // The stroke is passed on even if it collected no points, for example when the element
            // has no moveto or lineto children.
            AddStroke(stroke);

            log.Debug("O_EmbedStroke");
        }

        /// <summary>
        /// Embed rect into document.
        /// </summary>
        /// <param name="element">"Rect element" of drawing XML.</param>
        private void EmbedRect(XmlElement element) {
            log.Debug("I_EmbedRect");

            #region Getting element attribute.
            string action = element.GetAttribute(ATTRIBUTE_NAME_ACTION);
            string color = element.GetAttribute(ATTRIBUTE_NAME_COLOR);
            string size = element.GetAttribute(ATTRIBUTE_NAME_SIZE);
            string alpha = element.GetAttribute(ATTRIBUTE_NAME_ALPHA);
            #endregion

            #region Getting other element attribute.
            float xtrans, ytrans, xscale, yscale, origin_x, origin_y;
            GetResizeAttribute(element, out xtrans, out ytrans, out xscale, out yscale, out origin_x, out origin_y);
            #endregion

            #region Debug output
            log.Debug("action=" + action);
            log.Debug("color=" + color);
            log.Debug("size=" + size);
            log.Debug("alpha=" + alpha);
            #endregion

            //  Confirm enabled or disabled action of element.
            if (!IsEnabledAction(action)) {
                log.Debug("Action attribete of element is disabled !!");
                return;
            }

            Rect rect = new Rect();

            #region Getting drawing pen attribute.
            rect.Color = Convert.ToInt32(color, 16);
            rect.Size = Convert.ToSingle(size);
            rect.Alpha = Convert.ToInt32(alpha, 16);
            #endregion

            #region Getting points of drawing rect.
            XmlElement child;
            // moveto sets the Left/Top corner and lineto sets the Right/Bottom corner. If either
            // appears more than once, the last occurrence wins.
            for (child = (XmlElement)element.FirstChild; child != null; child = (XmlElement)child.NextSibling) {
                log.Debug("child.Name=" + child.Name);
                switch (child.Name) {
                    case ELEMENT_NAME_MOVETO:
                        {
                            string x = child.GetAttribute(ATTRIBUTE_NAME_X);
                            string y = child.GetAttribute(ATTRIBUTE_NAME_Y);
                            log.Debug("x=" + x);
                            log.Debug("y=" + y);

                            // Uses the same origin, scale and translation mapping as stroke
                            // points, so a negative scale can swap the corners. The correction
                            // below handles that.
                            rect.Left = origin_x + (Convert.ToSingle(x) - origin_x) * xscale - xtrans;
                            rect.Top = origin_y + (Convert.ToSingle(y) - origin_y) * yscale - ytrans;
                            break;
                        }
                    case ELEMENT_NAME_LINETO:
                        {
                            string x = child.GetAttribute(ATTRIBUTE_NAME_X);
                            string y = child.GetAttribute(ATTRIBUTE_NAME_Y);
                            log.Debug("x=" + x);
                            log.Debug("y=" + y);

                            rect.Right = origin_x + (Convert.ToSingle(x) - origin_x) * xscale - xtrans;
                            rect.Bottom = origin_y + (Convert.ToSingle(y) - origin_y) * yscale - ytrans;
                            break;
                        }
                }
            }
            #endregion

            #region Size correcting
            // Normalizes the rectangle so that Left is at most Right and Top is at most Bottom,
            // whatever direction it was drawn in. Example: moveto (200, 50) and lineto (80, 120)
            // become Left 80, Right 200, Top 50, Bottom 120.
            if (rect.Left > rect.Right) {
                float xsw = rect.Left;
                rect.Left = rect.Right;
                rect.Right = xsw;
            }
            if (rect.Top > rect.Bottom) {
                float xsw = rect.Top;
                rect.Top = rect.Bottom;
                rect.Bottom = xsw;
            }
            #endregion

            AddRect(rect);

            log.Debug("O_EmbedRect");
        }

        /// <summary>
        /// Embed oval into document.
        /// </summary>
        /// <param name="element">"Oval element" of drawing XML.</param>
        private void EmbedOval(XmlElement element) {
            log.Debug("I_EmbedOval");

            #region Getting element attribute.
            string action = element.GetAttribute(ATTRIBUTE_NAME_ACTION);
            string color = element.GetAttribute(ATTRIBUTE_NAME_COLOR);
            string size = element.GetAttribute(ATTRIBUTE_NAME_SIZE);
            string alpha = element.GetAttribute(ATTRIBUTE_NAME_ALPHA);
            // Unlike strokes and rects, an oval's geometry is read from attributes on the element
            // itself, not from child elements.
            string x = element.GetAttribute(ATTRIBUTE_NAME_X);
            string y = element.GetAttribute(ATTRIBUTE_NAME_Y);
            string redX = element.GetAttribute(ATTRIBUTE_NAME_REDX);
            string redY = element.GetAttribute(ATTRIBUTE_NAME_REDY);
            #endregion

            #region Getting other element attribute.
            float xtrans, ytrans, xscale, yscale, origin_x, origin_y;
            GetResizeAttribute(element, out xtrans, out ytrans, out xscale, out yscale, out origin_x, out origin_y);
            #endregion

            #region Debug output
            log.Debug("action=" + action);
            log.Debug("color=" + color);
            log.Debug("size=" + size);
            log.Debug("alpha=" + alpha);
            log.Debug("x=" + x);
            log.Debug("y=" + y);
            log.Debug("redX=" + redX);
            log.Debug("redY=" + redY);
            #endregion

            //  Confirm enabled or disabled action of element.
            if (!IsEnabledAction(action)) {
                log.Debug("Action attribete of element is disabled !!");
                return;
            }

            Oval oval = new Oval();

            #region Getting drawing pen attribute.
            oval.Color = Convert.ToInt32(color, 16);
            oval.Size = Convert.ToSingle(size);
            oval.Alpha = Convert.ToInt32(alpha, 16);
            #endregion

            #region Getting points of drawing oval.
            // x and y go through the same origin, scale and translation mapping as points. redX
            // and redY are lengths, so they are only multiplied by the scale.
            oval.X = origin_x + (Convert.ToSingle(x) - origin_x) * xscale - xtrans;
            oval.Y = origin_y + (Convert.ToSingle(y) - origin_y) * yscale - ytrans;
            oval.RedX = Convert.ToSingle(redX) * xscale;
            oval.RedY = Convert.ToSingle(redY) * yscale;
            // Taking the absolute value keeps a negative scale from producing a negative length.
            // Example: redX 30 with xscale -2 gives -60, stored as 60.
            oval.RedX = Math.Abs(oval.RedX);
            oval.RedY = Math.Abs(oval.RedY);
            #endregion

            AddOval(oval);

            log.Debug("O_EmbedOval");
        }

        /// <summary>
        /// Embed text box into document.
        /// </summary>
        /// <param name="element">"Text box element" of drawing XML.</param>
        private void EmbedTextBox(XmlElement element) {
            log.Debug("I_EmbedTextBox");

            #region Getting element attribute.
            string action = element.GetAttribute(ATTRIBUTE_NAME_ACTION);
            // Text boxes read no resize attributes. Their x, y, width and height are used exactly
            // as given in the XML.
            string x = element.GetAttribute(ATTRIBUTE_NAME_X);
            string y = element.GetAttribute(ATTRIBUTE_NAME_Y);
            string width = element.GetAttribute(ATTRIBUTE_NAME_WIDTH);
            string height = element.GetAttribute(ATTRIBUTE_NAME_HEIGHT);
            #endregion

            #region Debug output
            log.Debug("action=" + action);
            log.Debug("x=" + x);
            log.Debug("y=" + y);
            log.Debug("width=" + width);
            log.Debug("height=" + height);
            #endregion

            //  Confirm enabled or disabled action of element.
            if (!IsEnabledAction(action)) {
                log.Debug("Action attribete of element is disabled !!");
                return;
            }

            TextBox textBox = new TextBox();

            #region Getting text box parameter.
            textBox.X = Convert.ToSingle(x);
            textBox.Y = Convert.ToSingle(y);
            textBox.Width = Convert.ToSingle(width);
            textBox.Height = Convert.ToSingle(height);
            #endregion

            #region Getting text box parameter.
            // The XPath "font" selects only direct child elements named font. Each one becomes one
            // text run, added in document order.
            XmlNodeList fonts = element.SelectNodes(ELEMENT_NAME_FONT);
            foreach (XmlNode font in fonts) {
                XmlElement child = (XmlElement)font;
                if (child != null) {
                    log.Debug("child.Name=" + child.Name);
                    if (child.Name == ELEMENT_NAME_FONT) {
                        TextBoxText text = new TextBoxText();

                        string type = child.GetAttribute(ATTRIBUTE_NAME_TYPE);
                        string color = child.GetAttribute(ATTRIBUTE_NAME_COLOR);
                        string size = child.GetAttribute(ATTRIBUTE_NAME_SIZE);
                        string italic = child.GetAttribute(ATTRIBUTE_NAME_ITALIC);
                        string bold = child.GetAttribute(ATTRIBUTE_NAME_BOLD);
                        string innerText = child.InnerText;
                        log.Debug("type=" + type);
                        log.Debug("color=" + color);
                        log.Debug("size=" + size);
                        log.Debug("italic=" + italic);
                        log.Debug("bold=" + bold);
                        log.Debug("text=" + innerText);

                        text.Font.Type = type;
                        // Color is hexadecimal and size is decimal, as for strokes.
                        text.Font.Color = Convert.ToInt32(color, 16);
                        text.Font.Size = Convert.ToSingle(size);
                        // Convert.ToBoolean accepts only "true" or "false" in any case. A missing
                        // attribute reads as an empty string and throws FormatException.
                        text.Font.Italic = Convert.ToBoolean(italic);
                        text.Font.Bold = Convert.ToBoolean(bold);
                        // The run text is URL-encoded in the XML. Example: "Hello+World%21"
                        // decodes to "Hello World!".
                        text.Text = HttpUtility.UrlDecode(innerText);
                        textBox.AddText(text);
                    }
                }
            }
            #endregion

            AddTextBox(textBox);

            log.Debug("O_EmbedTextBox");
        }

        /// <summary>
        /// Embed picture into document.
        /// </summary>
        /// <param name="element">"Picture element" of drawing XML.</param>
        private void EmbedPicture(XmlElement element) {
            log.Debug("I_EmbedPicture");

            #region Getting element attribute.
            string action = element.GetAttribute(ATTRIBUTE_NAME_ACTION);
            string x = element.GetAttribute(ATTRIBUTE_NAME_X);
            string y = element.GetAttribute(ATTRIBUTE_NAME_Y);
            string width = element.GetAttribute(ATTRIBUTE_NAME_WIDTH);
            string height = element.GetAttribute(ATTRIBUTE_NAME_HEIGHT);
            // The file name is stored unchanged. GetCaptureFileFullPath is the helper here that
            // joins such a name to the capture folder and confines it there.
            string file = element.GetAttribute(ATTRIBUTE_NAME_FILE);
            #endregion

            #region Debug output
            log.Debug("action=" + action);
            log.Debug("x=" + x);
            log.Debug("y=" + y);
            log.Debug("width=" + width);
            log.Debug("height=" + height);
            log.Debug("file=" + file);
            #endregion

            //  Confirm enabled or disabled action of element.
            if (!IsEnabledAction(action)) {
                log.Debug("Action attribete of element is disabled !!");
                return;
            }

            Picture picture = new Picture();

            #region Getting picture parameter.
            // Like text boxes, pictures read no resize attributes, so their position and size are
            // used exactly as given in the XML.
            picture.X = Convert.ToSingle(x);
            picture.Y = Convert.ToSingle(y);
            picture.Width = Convert.ToSingle(width);
            picture.Height = Convert.ToSingle(height);
            picture.File = file;
            #endregion

            // The picture is handed to the subclass. Only enabled elements get this far.
            AddPicture(picture);

            log.Debug("O_EmbedPicture");
        }
    }
}
