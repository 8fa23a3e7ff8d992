using System;
using System.Collections.Generic;
using System.Drawing;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	/// <summary>
	/// 図形の基底クラス
	/// </summary>
	internal abstract class Figure
	{
	}

	/// <summary>
	/// ストロークを表すクラスです。
	/// フリーラインはストロークのひとつです。フリーハンドで描かれた曲線をこの概念で扱います。
	/// </summary>
	internal class Stroke : Figure
	{
		#region メンバ

		/// <summary>
		/// ストロークを構成する座標のリストです。
		/// </summary>
		private List<Point> pointList = new List<Point>();

		/// <summary>
		/// 線色
		/// </summary>
		private int color;

		/// <summary>
		/// 線幅
		/// </summary>
		private float size;

		/// <summary>
		/// 透明度 (0..255, 255 is opaque, as the transparency mapping used when drawing shows)
		/// </summary>
		private int alpha;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public Stroke()
		{
			// A new stroke is black, zero width and fully transparent (alpha 0) until these values
			// are set.
			color = 0;
			size = 0;
			alpha = 0;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// ストロークを構成する座標のリストを取得します。取得したリストに対する操作は、当オブジェクトへ反映されません。
		/// </summary>
		public List<Point> PointList
		{
			get
			{
				return new List<Point>(pointList);
			}
		}

		/// <summary>
		/// 線色を取得または設定します。
		/// </summary>
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// 線幅を取得または設定します。
		/// </summary>
		public float Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// 透明度を取得または設定します。
		/// </summary>
		public int Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				alpha = value;
			}
		}
		#endregion

		#region メソッド

		/// <summary>
		/// 座標を追加します。
		/// </summary>
		/// <param name="point"></param>
		public void AddPoint(Point point)
		{
			pointList.Add(point);
		}
		#endregion
	}

	/// <summary>
	/// 四角形を表すクラスです。
	/// </summary>
	internal class Rect : Figure
	{
		#region メンバ
		/// <summary>
		/// 座標 x1(左上)
		/// </summary>
		private float left;

		/// <summary>
		/// 座標 y1(左上)
		/// </summary>
		private float top;

		/// <summary>
		/// 座標 x2(右下)
		/// </summary>
		private float right;

		/// <summary>
		/// 座標 y2(右下)
		/// </summary>
		private float bottom;

		/// <summary>
		/// 線色
		/// </summary>
		private int color;

		/// <summary>
		/// 線幅
		/// </summary>
		private float size;

		/// <summary>
		/// 透明度
		/// </summary>
		private int alpha;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public Rect()
		{
			// Nothing requires Left ≤ Right or Top ≤ Bottom, and reversed corners give a negative
			// size when drawn.
			left = 0;
			top = 0;
			right = 0;
			bottom = 0;
			color = 0;
			size = 0;
			alpha = 0;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 座標 x1(左上) を取得または設定します。
		/// </summary>
		public float Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}

		/// <summary>
		/// 座標 y1(左上) を取得または設定します。
		/// </summary>
		public float Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		/// <summary>
		/// 座標 x2(右下) を取得または設定します。
		/// </summary>
		public float Right
		{
			get
			{
				return right;
			}
			set
			{
				right = value;
			}
		}

		/// <summary>
		/// 座標 y2(右下) を取得または設定します。
		/// </summary>
		public float Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
			}
		}

		/// <summary>
		/// 線色を取得または設定します。
		/// </summary>
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// 線幅を取得または設定します。
		/// </summary>
		public float Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// 透明度を取得または設定します。
		/// </summary>
		public int Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				alpha = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// 楕円を表すクラスです。
	/// </summary>
	internal class Oval : Figure
	{
		#region メンバ
		/// <summary>
		/// 座標 x(中心)
		/// </summary>
		private float x;

		/// <summary>
		/// 座標 y(中心)
		/// </summary>
		private float y;

		/// <summary>
		/// x 軸半径
		/// </summary>
		private float redX;

		/// <summary>
		/// y 軸半径
		/// </summary>
		private float redY;

		/// <summary>
		/// 線色
		/// </summary>
		private int color;

		/// <summary>
		/// 線幅
		/// </summary>
		private float size;

		/// <summary>
		/// 透明度
		/// </summary>
		private int alpha;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public Oval()
		{
			x = 0;
			y = 0;
			redX = 0;
			redY = 0;
			color = 0;
			size = 0;
			alpha = 0;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 座標 x(中心) を取得または設定します。
		/// </summary>
		public float X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		/// <summary>
		/// 座標 y(中心) を取得または設定します。
		/// </summary>
		public float Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		/// <summary>
		/// x 軸半径を取得または設定します。
		/// </summary>
		public float RedX
		{
			get
			{
				return redX;
			}
			set
			{
				redX = value;
			}
		}

		/// <summary>
		/// y 軸半径を取得または設定します。
		/// </summary>
		public float RedY
		{
			get
			{
				return redY;
			}
			set
			{
				redY = value;
			}
		}

		/// <summary>
		/// 線色を取得または設定します。
		/// </summary>
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// 線幅を取得または設定します。
		/// </summary>
		public float Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// 透明度を取得または設定します。
		/// </summary>
		public int Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				alpha = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// テキストボックスに表示する文字列の書式を表すクラスです。
	/// </summary>
	internal class Font
	{
		#region メンバ
		/// <summary>
		/// 文字サイズ
		/// </summary>
		private float size;

		/// <summary>
		/// フォント名
		/// </summary>
		private string type;

		/// <summary>
		/// フォント色
		/// </summary>
		private int color;

		/// <summary>
		/// 斜体かどうか
		/// </summary>
		private bool italic;

		/// <summary>
		/// 太字かどうか
		/// </summary>
		private bool bold;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public Font()
		{
			size = 0;
			type = string.Empty;
			color = 0;
			italic = false;
			bold = false;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 文字サイズを取得または設定します。
		/// </summary>
		public float Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// フォント名を取得または設定します。
		/// </summary>
		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		/// <summary>
		/// フォント色を取得または設定します。
		/// </summary>
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// 斜体かどうかを取得または設定します。
		/// </summary>
		public bool Italic
		{
			get
			{
				return italic;
			}
			set
			{
				italic = value;
			}
		}
		
		/// <summary>
		/// 太字かどうかを取得または設定します。
		/// </summary>
		public bool Bold
		{
			get
			{
				return bold;
			}
			set
			{
				bold = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// テキストボックスを表すクラスです。
	/// </summary>
	internal class TextBox : Figure
	{
		#region メンバ

		/// <summary>
		/// 横幅
		/// </summary>
		private float width;

		/// <summary>
		/// 縦幅
		/// </summary>
		private float height;

		/// <summary>
		/// 表示位置(左座標)
		/// </summary>
		private float x;

		/// <summary>
		/// 表示位置(上座標)
		/// </summary>
		private float y;

		/// <summary>
		/// テキストボックスの文字列データ
		/// </summary>
		private List<TextBoxText> texts = new List<TextBoxText>();

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public TextBox()
		{
			width = 0;
			height = 0;
			x = 0;
			y = 0;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 横幅を取得または設定します。
		/// </summary>
		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		/// 縦幅を取得または設定します。
		/// </summary>
		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		/// <summary>
		/// 表示位置(左座標)を取得または設定します。
		/// </summary>
		public float X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		/// <summary>
		/// 表示位置(上座標)を取得または設定します。
		/// </summary>
		public float Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		/// <summary>
		/// テキストボックスの文字列データを取得します。取得したリストに対する操作は、当オブジェクトへ反映されません。
		/// </summary>
		public TextBoxText[] Texts
		{
			// A new array is returned on each access, so runs can only be added through AddText.
			get
			{
				return texts.ToArray();
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// テキストボックスの文字列データを追加します。
		/// </summary>
		/// <param name="text"></param>
		public void AddText(TextBoxText text)
		{
			texts.Add(text);
		}
		#endregion
	}

	/// <summary>
	/// テキストボックスで表示する文字列を表すクラスです。
	/// </summary>
	internal class TextBoxText
	{
		#region メンバ
		/// <summary>
		/// 表示する文字列
		/// </summary>
		private string text;

		/// <summary>
		/// 書式
		/// </summary>
		private Font font;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public TextBoxText()
		{
			// Text starts empty rather than null, because its Length is used to compute character
			// positions when it is drawn.
			text = string.Empty;
			font = new Font();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 表示する文字列を取得または設定します。
		/// </summary>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		/// <summary>
		/// 書式を取得します。
		/// </summary>
		public Font Font
		{
			get
			{
				return font;
			}
		}
		#endregion
	}

	/// <summary>
	/// 画像を表すクラスです。
	/// </summary>
	internal class Picture : Figure
	{
		#region メンバ
		/// <summary>
		/// 画像ファイルのあるフルパス
		/// </summary>
		private string file;

		/// <summary>
		/// 横幅
		/// </summary>
		private float width;

		/// <summary>
		/// 縦幅
		/// </summary>
		private float height;

		/// <summary>
		/// 表示位置(左座標)
		/// </summary>
		private float x;

		/// <summary>
		/// 表示位置(上座標)
		/// </summary>
		private float y;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public Picture()
		{
			file = string.Empty;
			width = 0;
			height = 0;
			x = 0;
			y = 0;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 画像ファイルのあるフルパスを取得または設定します。
		/// </summary>
		public string File
		{
			get
			{
				return file;
			}
			set
			{
				file = value;
			}
		}

		/// <summary>
		/// 横幅を取得または設定します。
		/// </summary>
		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		/// 縦幅を取得または設定します。
		/// </summary>
		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		/// <summary>
		/// 表示位置(左座標)を取得または設定します。
		/// </summary>
		public float X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		/// <summary>
		/// 表示位置(上座標)を取得または設定します。
		/// </summary>
		public float Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}
		#endregion
	}
}
