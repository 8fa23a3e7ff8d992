/*
 * Drives PowerPoint through COM interop so that whiteboard figures can be written onto slides of a
 * new or existing presentation. The constructor starts the PowerPoint application. One of the
 * OpenDocument overloads then loads or creates a presentation and records its slide size. GoToPage
 * picks the target slide, and the Add methods place shapes on it using coordinates and colors
 * converted by base-class helpers. Every COM object touched is handed to ReleaseObject once it is
 * used, and Dispose closes down PowerPoint only when no presentation remains open.
 */
using System;
using System.Runtime;
using Microsoft.Office.Core;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	internal class PowerPointAutomation : Automation, IDisposable
	{
		/// <summary>
		/// Retry window for starting PowerPoint, in milliseconds (5 * 1000 = 5000), compared
		/// against Environment.TickCount.
		/// </summary>
		private const int CONSTRUCT_TIMEOUT = 5 * 1000;
		private Microsoft.Office.Interop.PowerPoint._Application application;
		private Microsoft.Office.Interop.PowerPoint.Presentations presentations;
		private Microsoft.Office.Interop.PowerPoint._Presentation presentation;
		/// <summary>
		/// Target of every Add method; stays null until GoToPage succeeds, and each Add method
		/// throws InvalidOperationException while it is null.
		/// </summary>
		private Microsoft.Office.Interop.PowerPoint._Slide slide;
		/// <summary>
		/// Slide size in points, read from PageSetup by either OpenDocument overload; both stay 0
		/// before a document is opened.
		/// </summary>
		private float slideWidth;
		private float slideHeight;

		public PowerPointAutomation()
		{
			// Deadline for the retry loop: if TickCount is 1000 on entry, attempts continue while
			// TickCount is below 6000.
			int end = Environment.TickCount + CONSTRUCT_TIMEOUT;

			do
			{
				try
				{
					application = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
					// Leaving on the first success keeps a single application instance; a failed
					// attempt falls through to the next pass until the deadline passes.
					break;
				}
				catch (System.Exception ex)
				{
                    // The failure is only logged. If every attempt fails, application stays null
                    // and Version reads null.
                    log.Information("PowerPointAutomation() Error : " + ex.ToString());
				}
			}
			while (end > Environment.TickCount);

			presentations = null;
			presentation = null;
			slide = null;
			slideWidth = 0f;
			slideHeight = 0f;
		}

		#region パブリック メソッド
		/// <summary>
		/// Null here means the constructor never obtained an application, and in that case the
		/// OpenDocument overloads cannot reach Presentations.
		/// </summary>
		public string Version
		{
			get
			{
				return application == null ? null : application.Version;
			}
		}

		public float SlideWidth
		{
			get
			{
				return slideWidth;
			}
		}

		public float SlideHeight
		{
			get
			{
				return slideHeight;
			}
		}

		/// <summary>
		/// The presentation opens read-write, keeps its own title and shows no window, so it can be
		/// edited and saved back without appearing on screen.
		/// </summary>
		public void OpenDocument(string fileName)
		{
			log.Debug("I_OpenDocument");

			// 引数チェック
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}

			// トレース
			log.Debug("fileName="+ fileName);

			// 開く
			MsoTriState readOnly = MsoTriState.msoFalse ;
			MsoTriState untitled = MsoTriState.msoFalse ;
			MsoTriState withWindow = MsoTriState.msoFalse ;
			presentations = application.Presentations;
			presentation = presentations.Open(fileName, readOnly, untitled, withWindow);

			// スライド幅と高さを設定
			slideWidth = presentation.PageSetup.SlideWidth;
			slideHeight = presentation.PageSetup.SlideHeight;
			// Presentation リリース
			ReleaseObject(presentation.PageSetup);
            log.Information("Power Point presentation was opened !! : " + fileName);

			log.Debug("O_OpenDocument");
		}

		/// <summary>
		/// Creates an empty, windowless presentation; it has no slides until AddPage is called.
		/// </summary>
		public void OpenDocument()
		{
			log.Debug("I_OpenDocument");

			// 普通に開く
			MsoTriState withWindow = MsoTriState.msoFalse ;
			presentations = application.Presentations;
			presentation = presentations.Add(withWindow);
			// スライド幅と高さを設定
			slideWidth = presentation.PageSetup.SlideWidth;
			slideHeight = presentation.PageSetup.SlideHeight;
			// Presentation リリース
			ReleaseObject(presentation.PageSetup);
            log.Information("New Power Point presentation was opened !!");

			log.Debug("O_OpenDocument");
		}

		/// <summary>
		/// The presentation field is not cleared after closing, so Dispose still releases that
		/// reference later.
		/// </summary>
		public void CloseDocument()
		{
			log.Debug("I_CloseDocument");

			// 存在している場合
			if (presentation != null)
			{
				// 閉じる
				presentation.Close();
                log.Information("Power Point presentation was closed.");
			}

			log.Debug("O_CloseDocument");
		}

		public void SaveDocument()
		{
			log.Debug("I_SaveDocument");

			// 存在していない場合
			if (presentation == null)
			{
				throw new InvalidOperationException("presentation is null.");
			}

			// 普通に保存
			presentation.Save();
            log.Information("Power Point presentation was saved !!");

			log.Debug("O_SaveDocument");
		}

		/// <summary>
		/// Saves in PowerPoint's default format without embedding TrueType fonts; an empty name is
		/// rejected before the presentation is checked.
		/// </summary>
		public void SaveDocument(string fileName)
		{
			log.Debug("I_SaveDocument");

			// 引数チェック
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}

			// トレース
			log.Debug("fileName="+ fileName);

			// 存在していない場合
			if (presentation == null)
			{
				throw new InvalidOperationException("presentation is null.");
			}

			// 名前を付けて保存
			Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType fileFormat = Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault;
			MsoTriState embedTrueTypeFonts = MsoTriState.msoFalse;
			presentation.SaveAs(fileName, fileFormat, embedTrueTypeFonts);
            log.Information("Power Point presentation was saved !! : " + fileName);

			log.Debug("O_SaveDocument");
		}

		public int CountPage()
		{
			log.Debug("I_CountPage");

			// 存在していない場合
			if (presentation == null)
			{
				throw new InvalidOperationException("presentation is null.");
			}

			// ページ数を返す
			int count = presentation.Slides.Count;
            log.Information("Power Point slides count is : " + count.ToString());

			log.Debug("O_CountPage");

			return count;
		}

		/// <summary>
		/// Valid pages run from 1 to the slide count; with 3 slides, 4 and 0 both throw
		/// ArgumentOutOfRangeException and 2 selects the second slide.
		/// </summary>
		public void GoToPage(int pageNo)
		{
			log.Debug("I_GoToPage");

			// 存在していない場合
			if (presentation == null)
			{
				throw new InvalidOperationException("presentation is null.");
			}

			// トレース
			log.Debug("pageNo=" + pageNo.ToString());

			// スライド数を超えている場合
			if (pageNo > presentation.Slides.Count)
			{
				// スライドリリース
				ReleaseObject(presentation.Slides);
				throw new ArgumentOutOfRangeException("pageNo");
			}

			// スライドリリース
			ReleaseObject(presentation.Slides);

			// 1 ページ前
			if (pageNo < 1)
			{
				throw new ArgumentOutOfRangeException("pageNo");
			}

			// ページ移動
			slide = presentation.Slides[pageNo];
			// スライドリリース
			ReleaseObject(presentation.Slides);

            log.Information("Power Point slide index is : " + pageNo.ToString());

			log.Debug("O_GoToPage");
		}

		/// <summary>
		/// Appends a blank slide after the last one, for example at position 4 when there are 3
		/// slides; slide is unchanged, so GoToPage must be called to draw on the new page.
		/// </summary>
		public void AddPage()
		{
			log.Debug("I_AddPage");

			// 存在していない場合
			if (presentation == null)
			{
				throw new InvalidOperationException("presentation is null.");
			}

			// 新規作成 (末尾に白紙スライドを追加)
			Microsoft.Office.Interop.PowerPoint.PpSlideLayout pSlideLayout = Microsoft.Office.Interop.PowerPoint.PpSlideLayout.ppLayoutBlank;
			int position = presentation.Slides.Count + 1;
			presentation.Slides.Add(position, pSlideLayout);
			// スライドリリース
			ReleaseObject(presentation.Slides);

            log.Information("Power Point slide was added.");

			log.Debug("O_AddPage");
		}
		#endregion

		#region プロテクト メソッド
		/// <summary>
		/// Tags log output with the shared function name and this file's name.
		/// </summary>
		public override void InitLogging()
		{
            log.SetfunctionName(Define.FunctionName);
            log.SetfileName("PowerPointAutomation.cs");
		}

		#region パブリック メソッド
		protected override void AddStroke(Stroke stroke)
		{
			log.Debug("I_AddStroke");

			// 引数チェック
			if (stroke == null)
			{
				throw new ArgumentNullException("stroke");
			}

			// トレース
			log.Debug("stroke.PointList.Count="+ stroke.PointList.Count);
			log.Debug("stroke.Size="+ stroke.Size);
			log.Debug("stroke.Color="+ stroke.Color);
			log.Debug("stroke.Alpha="+ stroke.Alpha);

			// 存在していない場合
			if (slide == null)
			{
				throw new InvalidOperationException("slide is null.");
			}

			// ポイントを float[, 2] に格納
			int count = stroke.PointList.Count;
			// Each row holds one converted point, with x in column 0 and y in column 1, which is
			// the shape AddPolyline takes.
			float[,] floatPoints = new float[count, 2];
			for (int i = 0; i < count; i++)
			{
				floatPoints[i, 0] = ConvertX(stroke.PointList[i].X);
				floatPoints[i, 1] = ConvertY(stroke.PointList[i].Y);
			}

			// 描画 (自由線)
			Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
			Microsoft.Office.Interop.PowerPoint.Shape shape = shapes.AddPolyline(floatPoints);
            log.Information("Power Point slide was added polyline.");
			// 線色
			shape.Line.Visible = MsoTriState.msoTrue;
			shape.Line.ForeColor.RGB = ConvertToRGB(stroke.Color);
			shape.Line.Weight = stroke.Size;
			// Maps the 0..255 alpha onto PowerPoint transparency: 255 gives 0 (opaque), 0 gives 1
			// (invisible), 128 gives about 0.498.
			shape.Line.Transparency = 1f - (stroke.Alpha / 255f);
			// Shape リリース
			ReleaseObject(shape.Line.ForeColor);
			ReleaseObject(shape.Line);
			ReleaseObject(shape); shape = null;
			ReleaseObject(shapes); shapes = null;

			log.Debug("O_AddStroke");
		}

		protected override void AddRect(Rect rect)
		{
			log.Debug("I_AddRect");

			// 引数チェック
			if (rect == null)
			{
				throw new ArgumentNullException("rect");
			}

			// トレース
			log.Debug("rect.Left="+ rect.Left);
			log.Debug("rect.Top="+ rect.Top);
			log.Debug("rect.Right="+ rect.Right);
			log.Debug("rect.Bottom="+ rect.Bottom);
			log.Debug("rect.Size="+ rect.Size);
			log.Debug("rect.Color="+ rect.Color);
			log.Debug("rect.Alpha="+ rect.Alpha);

			// 存在していない場合
			if (slide == null)
			{
				throw new InvalidOperationException("slide is null.");
			}

			// オートシェイプの種類
			Microsoft.Office.Core.MsoAutoShapeType autoShapeType = MsoAutoShapeType.msoShapeRectangle;
			// 絶対位置 x 座標 (左)
			float left = ConvertX(rect.Left);
			// 絶対位置 y 座標 (上)
			float top = ConvertY(rect.Top);
			// オートシェイプの横方向の長さ
			float width = ConvertSizeX(rect.Right - rect.Left);
			// オートシェイプの縦方向の長さ
			float height = ConvertSizeY(rect.Bottom - rect.Top);
			// 描画
			// Set the Shape's Fill property to transparent 
			Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
			Microsoft.Office.Interop.PowerPoint.Shape shape = shapes.AddShape(autoShapeType, left, top, width, height);
			log.Information("Power Point slide was added rect.");
			shape.Line.Visible = MsoTriState.msoTrue;
			// A fully transparent fill leaves only the outline visible, as the whiteboard figure
			// is drawn.
			shape.Fill.Transparency = 1f;
			shape.Line.ForeColor.RGB = ConvertToRGB(rect.Color);
			shape.Line.Weight = rect.Size;
			shape.Line.Transparency = 1f - (rect.Alpha / 255f);
			// Shape リリース
			ReleaseObject(shape.Fill);
			ReleaseObject(shape.Line.ForeColor);
			ReleaseObject(shape.Line);
			ReleaseObject(shape); shape = null;
			ReleaseObject(shapes); shapes = null;

			log.Debug("O_AddRect");
		}

		protected override void AddOval(Oval oval)
		{
			log.Debug("I_AddOval");

			// 引数チェック
			if (oval == null)
			{
				throw new ArgumentNullException("oval");
			}

			// トレース
			log.Debug("oval.X="+ oval.X);
			log.Debug("oval.Y="+ oval.Y);
			log.Debug("oval.RedX="+ oval.RedX);
			log.Debug("oval.RedY="+ oval.RedY);
			log.Debug("oval.Size="+ oval.Size);
			log.Debug("oval.Color="+ oval.Color);
			log.Debug("oval.Alpha="+ oval.Alpha);

			// 存在していない場合
			if (slide == null)
			{
				throw new InvalidOperationException("slide is null.");
			}

			// オートシェイプの種類
			Microsoft.Office.Core.MsoAutoShapeType autoShapeType = MsoAutoShapeType.msoShapeOval;
			// 絶対位置 x 座標 (左)
			float left = ConvertX(oval.X - oval.RedX);
			// 絶対位置 y 座標 (上)
			float top = ConvertY(oval.Y - oval.RedY);
			// オートシェイプの横方向の長さ
			float width = ConvertSizeX(oval.RedX * 2);
			// オートシェイプの縦方向の長さ
			float height = ConvertSizeY(oval.RedY * 2);
			// 描画
			// Set the Shape's Fill property to transparent 
			Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
			Microsoft.Office.Interop.PowerPoint.Shape shape = shapes.AddShape(autoShapeType, left, top, width, height);
			log.Information("Power Point slide was added oval.");
			shape.Line.Visible = MsoTriState.msoTrue;
			shape.Fill.Transparency = 1f;
			shape.Line.ForeColor.RGB = ConvertToRGB(oval.Color);
			shape.Line.Weight = oval.Size;
			shape.Line.Transparency = 1f - (oval.Alpha / 255f);
			// Shape リリース
			ReleaseObject(shape.Fill);
			ReleaseObject(shape.Line.ForeColor);
			ReleaseObject(shape.Line);
			ReleaseObject(shape); shape = null;
			ReleaseObject(shapes); shapes = null;

			log.Debug("O_AddOval");
		}

		protected override void AddTextBox(TextBox textBox)
		{
			log.Debug("I_AddTextBox");

			// 引数チェック
			if (textBox == null)
			{
				throw new ArgumentNullException("textBox");
			}

			// トレース
			log.Debug("textBox.X="+ textBox.X);
			log.Debug("textBox.Y="+ textBox.Y);
			log.Debug("textBox.Width="+ textBox.Width);
			log.Debug("textBox.Height="+ textBox.Height);

			// 存在していない場合
			if (slide == null)
			{
				throw new InvalidOperationException("slide is null.");
			}

			// テキストの方向
			MsoTextOrientation textOrientation = MsoTextOrientation.msoTextOrientationHorizontal;
			// 絶対位置 x 座標 (左)
			float left = ConvertX(textBox.X);
			// 絶対位置 y 座標 (上)
			float top = ConvertY(textBox.Y);
			// テキスト ボックスの横方向の長さ
			float width = ConvertSizeX(textBox.Width);
			// テキスト ボックスの縦方向の長さ
			float height = ConvertSizeY(textBox.Height);
			// 描画
			Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
			// Text flows horizontally, is left-aligned, does not wrap, and the box grows to fit
			// its text, so Width and Height only set its starting size.
			Microsoft.Office.Interop.PowerPoint.Shape shape = shapes.AddTextbox(textOrientation, left, top, width, height);
			log.Information("Power Point slide was added text box.");
			shape.Visible = MsoTriState.msoTrue;
			shape.Fill.Transparency = 1f;
			Microsoft.Office.Interop.PowerPoint.TextFrame textFrame = shape.TextFrame;
			Microsoft.Office.Interop.PowerPoint.TextRange textRange = textFrame.TextRange;
			Microsoft.Office.Interop.PowerPoint.ParagraphFormat paragraphFormat = textRange.ParagraphFormat;
			paragraphFormat.Alignment = Microsoft.Office.Interop.PowerPoint.PpParagraphAlignment.ppAlignLeft;
			textFrame.AutoSize = Microsoft.Office.Interop.PowerPoint.PpAutoSize.ppAutoSizeShapeToFitText;
			textFrame.WordWrap = MsoTriState.msoFalse;

			// テキストの挿入位置を制御するためのカウンタ
			int textPos = 1;

			foreach (TextBoxText text in textBox.Texts)
			{
				log.Debug("text.Text="+ text.Text);
				log.Debug("text.Font.Type="+ text.Font.Type);
				log.Debug("text.Font.Size="+ text.Font.Size);
				log.Debug("text.Font.Bold="+ text.Font.Bold);
				log.Debug("text.Font.Italic="+ text.Font.Italic);
				log.Debug("text.Font.Color="+ text.Font.Color);

				// 描画
				Microsoft.Office.Interop.PowerPoint.TextRange insertedRange = textRange.InsertAfter(text.Text);
				Microsoft.Office.Interop.PowerPoint.TextRange runRange = textRange.Characters(textPos, text.Text.Length);
				runRange.Font.Size = text.Font.Size;
				runRange.Font.Color.RGB = ConvertToRGB(text.Font.Color);
				// Each font-name setter is tried on its own, so a name one of them rejects still
				// leaves the others and the later italic and bold settings applied.
				try { runRange.Font.Name = text.Font.Type; }
				catch { }	// 読み飛ばし
				try { runRange.Font.NameFarEast = text.Font.Type; }
				catch { }	// 読み飛ばし
				try { runRange.Font.NameAscii = text.Font.Type; }
				catch { }	// 読み飛ばし
				runRange.Font.Italic = text.Font.Italic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
				runRange.Font.Bold = text.Font.Bold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
				textPos += text.Text.Length;

				// リリース
				ReleaseObject(runRange.Font.Color);
				ReleaseObject(runRange.Font);
				ReleaseObject(runRange);
				ReleaseObject(insertedRange);
			}
			ReleaseObject(paragraphFormat);
			ReleaseObject(textRange);
			ReleaseObject(textFrame);
			ReleaseObject(shape.Fill);
			ReleaseObject(shape); shape = null;
			ReleaseObject(shapes); shapes = null;

			log.Debug("O_AddTextBox");
		}

		protected override void AddPicture(Picture picture)
		{
			log.Debug("I_AddPicture");

			// 引数チェック
			if (picture == null)
			{
				throw new ArgumentNullException("picture");
			}

			// トレース
			log.Debug("picture.X="+ picture.X);
			log.Debug("picture.Y="+ picture.Y);
			log.Debug("picture.Width="+ picture.Width);
			log.Debug("picture.Height="+ picture.Height);
			log.Debug("picture.File="+ picture.File);
	
			// 存在していない場合
			if (slide == null)
			{
				throw new InvalidOperationException("slide is null.");
			}

			// 秘匿領域の add
			string src = GetCaptureFileFullPath(picture.File);

			// ファイルチェック
			if (!System.IO.File.Exists(src))
			{
				throw new System.IO.FileNotFoundException(null, src);
			}

			// 挿入オプション
			MsoTriState savewithdocument = MsoTriState.msoFalse;
			// 図の表示オプション
			MsoTriState linktofile = MsoTriState.msoTrue;
			// x 座標
			float left = ConvertX(picture.X);
			// Y 座標
			float top = ConvertY(picture.Y);
			// 幅
			float width = ConvertSizeX(picture.Width);
			// 高さ
			float height = ConvertSizeY(picture.Height);
			// 描画
			Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
			Microsoft.Office.Interop.PowerPoint.Shape shape = shapes.AddPicture(src, linktofile, savewithdocument, left, top, width, height);
			shape.Visible = MsoTriState.msoTrue;
			// Shape リリース
			ReleaseObject(shape); shape = null;
			ReleaseObject(shapes); shapes = null;

			log.Information("Power Point slide was added picture.");

			log.Debug("O_AddPicture");
		}
		#endregion
		#endregion

		#region IDisposable メンバ
		/// <summary>
		/// PowerPoint is quit only when no presentations are open; if CloseDocument was skipped,
		/// only the references below are released.
		/// </summary>
		public void Dispose()
		{
			if (application != null && application.Presentations.Count == 0)
			{
				application.Quit();
			}

			// References are released from slide up to application, children before the object
			// that holds them.
			try
			{
				if (slide != null)
				{
					ReleaseObject(slide);
				}
				if (presentation != null)
				{
					ReleaseObject(presentation);
				}
				if (presentations != null)
				{
					ReleaseObject(presentations);
				}
				if (application != null)
				{
					ReleaseObject(application);
				}
			}
			finally
			{
				// Clearing the fields in finally means a second Dispose skips both Quit and the
				// releases.
				slide = null;
				presentation = null;
				presentations = null;
				application = null;
			}
		}
		#endregion
	}
}
