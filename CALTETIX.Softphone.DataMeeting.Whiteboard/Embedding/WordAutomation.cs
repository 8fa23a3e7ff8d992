/*
 * Drives Word through COM interop to open a document, show it in print layout, step through its
 * pages and draw whiteboard items onto it as Word shapes. The constructor starts Word.
 * OpenDocument loads a file and caches the page width, height and paper size, and GoToFirstPage
 * and GoToNextPage move the selection and refresh that cache through SetDocumentSize. The Add
 * overrides turn strokes, rectangles, ovals, text boxes and pictures into polylines, autoshapes,
 * text frames and embedded pictures, with coordinates passed through the base class's Convert
 * helpers. OpenDocument must run before any Add call, SaveDocument or CountPage; CloseDocument
 * discards unsaved changes and Dispose quits Word.
 */
using System;
using System.IO;

using CALTETIX.Softphone.DataMeeting.Whiteboard;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	/// <summary>
	/// Description of WordAutomation.
	/// </summary>
	internal class WordAutomation : Automation, IDisposable
	{
		/// <summary>
		/// Word instance started by the constructor; if startup failed it stays null and every
		/// method that reaches it cannot work.
		/// </summary>
		private Microsoft.Office.Interop.Word._Application application;
		/// <summary>
		/// Set by OpenDocument and cleared by CloseDocument; the Add methods, SaveDocument and
		/// CountPage throw InvalidOperationException while it is null.
		/// </summary>
		private Microsoft.Office.Interop.Word._Document document;
		private float pageWidth;
		private float pageHeight;
		private Microsoft.Office.Interop.Word.WdPaperSize paperSize;
		/// <summary>
		/// Page-boundary view setting found at open time; OpenDocument forces boundaries on and
		/// SaveDocument writes this value back before saving.
		/// </summary>
		private bool bDisplayBoundaries;
		/// <summary>
		/// Passed by reference for each optional COM parameter left unset, so Word applies its own
		/// default.
		/// </summary>
		private object missing = System.Reflection.Missing.Value;
		
		public WordAutomation()
		{
			try
			{
				application = new Microsoft.Office.Interop.Word.ApplicationClass();
			}
			catch (System.Exception ex)
			{
				// Word could not be started: application stays null and Version reads null.
				log.Information("WordAutomation() Error : " + ex.ToString());
			}
			document = null;
			// Zero size and A4 are only starting values until a document is open; SetDocumentSize
			// overwrites all three.
			PageWidth = 0;
			PageHeight = 0;
			PaperSize = Microsoft.Office.Interop.Word.WdPaperSize.wdPaperA4;
		}
		
		public string Version
		{
			get { return application == null ? null : application.Version; }
		}
		
		public float PageWidth
		{
			get { return pageWidth; }
			set { pageWidth = value; }
		}
		
		public float PageHeight
		{
			get { return pageHeight; }
			set { pageHeight = value; }
		}
		
		public Microsoft.Office.Interop.Word.WdPaperSize PaperSize
		{
			get { return paperSize; }
			set { paperSize = value; }
		}
		
		public void OpenDocument(string fileName)
		{
			log.Debug("I_OpenDocument");
			if (String.IsNullOrEmpty(fileName))
			{
				// An empty string is rejected here as well as null.
				throw new ArgumentNullException("fileName");
			}
			log.Debug("fileName="+fileName);
			object file = fileName;
			// Only the file name is given; the fourteen other optional arguments are Missing, so
			// Word opens it with defaults. Word must have started in the constructor, since
			// application is dereferenced here.
			document = application.Documents.Open(
				ref file, // FileName
				ref missing, // ConfirmConversions
				ref missing, // ReadOnly
				ref missing, // AddToRecentFiles
				ref missing, // PasswordDocument
				ref missing, // PasswordTemplate
				ref missing, // Revert
				ref missing, // WritePasswordDocument
				ref missing, // WritePasswordTemplate
				ref missing, // Format
				ref missing, // Enconding
				ref missing, // Visible
				ref missing, // OpenAndRepair
				ref missing, // DocumentDirection
				ref missing // NoEncodingDialog
			);
			log.Information("Word document was opened !! : "+fileName);
			// Caches the page setup right after opening, so conversions see the real page size
			// before any page move.
			SetDocumentSize();
			// The original setting is kept before boundaries are forced on, so SaveDocument can
			// restore it and the saved file keeps its original view setting.
			bDisplayBoundaries = document.ActiveWindow.View.DisplayPageBoundaries; 
			if (!bDisplayBoundaries)
			{
				document.ActiveWindow.View.DisplayPageBoundaries = true;
			}
			document.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
			log.Debug("O_OpenDocument");
		}
		
		public void CloseDocument()
		{
			log.Debug("I_CloseDocument");
			if (document != null)
			{
				// Changes are discarded, so anything drawn must be saved with SaveDocument first.
				// Clearing the field afterwards makes a second call do nothing.
				Object saveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
				document.Close(ref saveChanges, ref missing, ref missing);
				log.Information("Word document was closed.");
				document = null;
			}
			log.Debug("O_CloseDocument");
		}
		
		public void SaveDocument()
		{
			log.Debug("I_SaveDocument");
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			// Puts back the view setting captured in OpenDocument before the file is written.
			document.ActiveWindow.View.DisplayPageBoundaries = bDisplayBoundaries; 
			document.Save();
			log.Information("Word document was saved !!");
			log.Debug("O_SaveDocument");
		}
		
		public int CountPage()
		{
			log.Debug("I_CountPage");
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			Object useAsync = false;
			// Word recomputes the page count on each call, with false as the second argument.
			int pageCount = document.ComputeStatistics(
				Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages, ref useAsync);
			log.Information("Word document pages is : "+pageCount.ToString());
			log.Debug("O_CountPage");
			return pageCount;
		}
		
		public void GoToFirstPage()
		{
			log.Debug("I_GoToFirstPage");
			Object what = Microsoft.Office.Interop.Word.WdGoToItem.wdGoToPage;
			Object which = Microsoft.Office.Interop.Word.WdGoToDirection.wdGoToFirst;
			// With wdGoToFirst and a count of 1, the selection lands on page one.
			Object count = 1;
			application.Selection.GoTo(ref what, ref which, ref count, ref missing);
			// Refreshes the cached page size after the move, as GoToNextPage also does.
			SetDocumentSize();
			log.Information("Word moved to first page.");
			log.Debug("O_GoToFirstPage");
		}
		
		public void GoToNextPage()
		{
			log.Debug("I_GoToNextPage");
			// Moves the selection to the next page; AddPicture later anchors new pictures to this
			// selection.
			application.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToPage);
			SetDocumentSize();
			log.Information("Word moved to next page.");
			log.Debug("O_GoToNextPage");
		}
		
		private void SetDocumentSize()
		{
			// Word reports these page setup sizes in points.
			PageWidth = document.PageSetup.PageWidth;
			PageHeight = document.PageSetup.PageHeight;
			PaperSize = document.PageSetup.PaperSize;
			log.Information(String.Format("PageSize({0},{1}):PaperSize({2})",PageWidth,PageHeight,PaperSize));
			ReleaseObject(document.PageSetup);
		}
		
		public override void InitLogging()
		{
			log.SetfunctionName(Define.FunctionName);
			log.SetfileName("WordAutomation.cs");
		}
		
		protected override void AddStroke(Stroke stroke)
		{
			log.Debug("I_AddStroke");
			if (stroke == null)
			{
				throw new ArgumentNullException("stroke");
			}
			log.Debug("stroke.PointList.Count="+stroke.PointList.Count);
			log.Debug("stroke.Size="+stroke.Size);
			log.Debug("stroke.Color="+stroke.Color);
			log.Debug("stroke.Alpha="+stroke.Alpha);
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			int length = stroke.PointList.Count;
			// Word takes a polyline as an N-by-2 array of x,y pairs; for example, points (0,0) and
			// (10,5) become rows {0,0} and {10,5} after conversion.
			float[,] points = new float[length,2];
			for (int i=0; i<length; i++)
			{
				points[i,0] = ConvertX(stroke.PointList[i].X);
				points[i,1] = ConvertY(stroke.PointList[i].Y);
			}
			object point = points;
			Microsoft.Office.Interop.Word.Shape polyline = document.Shapes.AddPolyline(
				ref point,
				ref missing
			);
			log.Information("Word document was added polyline.");
			polyline.Line.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
			polyline.Line.ForeColor.RGB = ConvertToRGB(stroke.Color);
			polyline.Line.Weight = stroke.Size;
			// Alpha runs from 0 to 255 and Word transparency from 0 to 1 in the opposite
			// direction: alpha 255 gives 0 (opaque), 0 gives 1, and 128 gives about 0.498. The
			// float cast keeps the division from truncating to zero.
			polyline.Line.Transparency = 1 - ((float)stroke.Alpha)/255;
			log.Debug("O_AddStroke");
		}
		
		protected override void AddRect(Rect rect)
		{
			log.Debug("I_AddRect");
			if (rect == null)
			{
				throw new ArgumentNullException("rect");
			}
			log.Debug("rect.Left="+rect.Left);
			log.Debug("rect.Top="+rect.Top);
			log.Debug("rect.Right="+rect.Right);
			log.Debug("rect.Bottom="+rect.Bottom);
			log.Debug("rect.Size="+rect.Size);
			log.Debug("rect.Color="+rect.Color);
			log.Debug("rect.Alpha="+rect.Alpha);
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			int type = (int)Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle;
			float left = ConvertX(rect.Left);
			float top = ConvertY(rect.Top);
			// The size comes from edge differences, so Left=10 and Right=50 give 40 before
			// ConvertSizeX.
			float width = ConvertSizeX(rect.Right - rect.Left);
			float height = ConvertSizeY(rect.Bottom - rect.Top);
			Microsoft.Office.Interop.Word.Shape shape = document.Shapes.AddShape(
				type, left, top, width, height,
				ref missing
			);
			log.Information("Word document was added rect.");
			shape.Line.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
			// Full fill transparency leaves only the outline visible.
			shape.Fill.Transparency = 1;
			shape.Line.ForeColor.RGB = ConvertToRGB(rect.Color);
			shape.Line.Weight = rect.Size;
			shape.Line.Transparency = 1 - ((float)rect.Alpha)/255;
			log.Debug("O_AddRect");
		}
		
		protected override void AddOval(Oval oval)
		{
			log.Debug("I_AddOval");
			if (oval == null)
			{
				throw new ArgumentNullException("oval");
			}
			log.Debug("oval.X="+oval.X);
			log.Debug("oval.Y="+oval.Y);
			log.Debug("oval.RedX="+oval.RedX);
			log.Debug("oval.RedY="+oval.RedY);
			log.Debug("oval.Size="+oval.Size);
			log.Debug("oval.Color="+oval.Color);
			log.Debug("oval.Alpha="+oval.Alpha);
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			int type = (int)Microsoft.Office.Core.MsoAutoShapeType.msoShapeOval;
			// X,Y is the centre and RedX, RedY are the half-widths, so X=100 and RedX=20 give a
			// box starting at 80 with width 40 before conversion.
			float left = ConvertX(oval.X - oval.RedX);
			float top = ConvertY(oval.Y - oval.RedY);
			float width = ConvertSizeX(oval.RedX * 2);
			float height = ConvertSizeY(oval.RedY * 2);
			Microsoft.Office.Interop.Word.Shape shape = document.Shapes.AddShape(
				type, left, top, width, height,
				ref missing
			);
			log.Information("Word document was added oval.");
			shape.Line.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
			shape.Fill.Transparency = 1;
			shape.Line.ForeColor.RGB = ConvertToRGB(oval.Color);
			shape.Line.Weight = oval.Size;
			shape.Line.Transparency = 1 - ((float)oval.Alpha)/255;
			log.Debug("O_AddOval");
		}
		
		protected override void AddTextBox(TextBox textBox)
		{
			log.Debug("I_AddTextBox");
			if (textBox == null)
			{
				throw new ArgumentNullException("textBox");
			}
			log.Debug("textBox.X="+textBox.X);
			log.Debug("textBox.Y="+textBox.Y);
			log.Debug("textBox.Width="+textBox.Width);
			log.Debug("textBox.Height="+textBox.Height);
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			Microsoft.Office.Core.MsoTextOrientation orientation =
				Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal;
			float left = ConvertX(textBox.X);
			float top = ConvertY(textBox.Y);
			float width = ConvertSizeX(textBox.Width);
			float height = ConvertSizeY(textBox.Height);
			Microsoft.Office.Interop.Word.Shape shape = document.Shapes.AddTextbox(
				orientation, left, top, width, height,
				ref missing
			);
			shape.Line.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
			// AutoSize on and word wrap off let the frame grow to fit the text instead of breaking
			// lines; zero margins place the text at the box's corner.
			shape.TextFrame.AutoSize = 1;
			shape.TextFrame.WordWrap = 0;
			shape.TextFrame.MarginLeft = 0;
			shape.TextFrame.MarginTop = 0;
			shape.TextFrame.MarginRight = 0;
			shape.TextFrame.MarginBottom = 0;
			shape.TextFrame.TextRange.Paragraphs.Alignment =
				Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft;
			shape.TextFrame.TextRange.Paragraphs.LineSpacingRule =
				Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceAtLeast;
			// At-least spacing sets only a floor of 0.8 points, so each line still takes its
			// font's height.
			shape.TextFrame.TextRange.Paragraphs.LineSpacing = 0.8f;
			log.Information("Word document was added text box.");
			shape.Fill.Transparency = 1;
			shape.Line.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
			// Character offset within the frame at which the next text run begins.
			int start = 0;
			foreach(TextBoxText text in textBox.Texts)
			{
				log.Debug("text.Text="+text.Text);
				log.Debug("text.Font.Type="+text.Font.Type);
				log.Debug("text.Font.Size="+text.Font.Size);
				log.Debug("text.Font.Bold="+text.Font.Bold);
				log.Debug("text.Font.Italic="+text.Font.Italic);
				log.Debug("text.Font.Color="+text.Font.Color);
				shape.TextFrame.TextRange.InsertAfter(text.Text);
				// A copy of the whole text range gets its Start moved to the run's offset, so the
				// formatting below covers only the run just appended. For runs "ab" then "cde",
				// the first is formatted from 0 and the second from 2.
				Microsoft.Office.Interop.Word.Range range = shape.TextFrame.TextRange.Duplicate;
				range.Start = start;
				range.Font.Size = text.Font.Size;
				range.Font.Color = (Microsoft.Office.Interop.Word.WdColor) ConvertToRGB(text.Font.Color);
				// Each font name is set in its own try, and a failure is ignored; if Word refuses
				// a name, that font stays unchanged while the size, colour, bold and italic
				// settings still apply.
				try
				{
					range.Font.Name = text.Font.Type;
				}
				catch
				{}
				try
				{
					range.Font.NameFarEast = text.Font.Type;
				}
				catch
				{}
				try
				{
					range.Font.NameAscii = text.Font.Type;
				}
				catch
				{}
				// Word's font flags use -1 for true and 0 for false.
				range.Font.Italic = text.Font.Italic ? -1 : 0;
				range.Font.Bold = text.Font.Bold ? -1 : 0;
				start += text.Text.Length;
			}
			log.Debug("O_AddTextBox");
		}
		
		protected override void AddPicture(Picture picture)
		{
			log.Debug("I_AddPicture");
			if (picture == null)
			{
				throw new ArgumentNullException("picture");
			}
			log.Debug("picture.X="+picture.X);
			log.Debug("picture.Y="+picture.Y);
			log.Debug("picture.Width="+picture.Width);
			log.Debug("picture.Height="+picture.Height);
			log.Debug("picture.File="+picture.File);
			if (document == null)
			{
				throw new InvalidOperationException("document is null.");
			}
			// The base class resolves the full path; a missing file is reported before anything is
			// added to the document.
			string fileName = GetCaptureFileFullPath(picture.File);
			if (!System.IO.File.Exists(fileName))
			{
				throw new FileNotFoundException(null, fileName);
			}
			// The image is embedded in the document rather than linked.
			object linkToFile = Microsoft.Office.Core.MsoTriState.msoFalse;
			object saveWithDocument = Microsoft.Office.Core.MsoTriState.msoTrue;
			// The picture is anchored to the selection's range, so the selection's position on the
			// page is subtracted to turn converted page coordinates into offsets from that anchor.
			object left = ConvertX(picture.X) - (float) application.Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage);
			object top = ConvertY(picture.Y) - (float) application.Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdVerticalPositionRelativeToPage);
			object width = ConvertSizeX(picture.Width);
			object height = ConvertSizeY(picture.Height);
			object range = application.Selection.Range;
			Microsoft.Office.Interop.Word.Shape shape = document.Shapes.AddPicture(
				fileName,
				ref linkToFile,
				ref saveWithDocument,
				ref left,
				ref top,
				ref width,
				ref height,
				ref range
			);
			shape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
			log.Information("Word document was added picture.");
			log.Debug("O_AddPicture");
		}
		
		public void Dispose()
		{
			// Quits Word with default options; the document is not closed here first.
			if (application != null) application.Quit(ref missing, ref missing, ref missing);
		}
	}
}
