using System.Collections.Generic;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	/// <summary>
	/// Description of Stroke.
	/// </summary>
	internal class Stroke : Figure
	{
		private float size;
		/// <summary>
		/// Alpha runs 0..255, with 255 opaque, as shown by the transparency mapping used when
		/// drawing.
		/// </summary>
		private int alpha;
		private int color;
		private List<Point> pointList;
		
		public Stroke()
		{
			size = 0;
			alpha = 0;
			color = 0;
			pointList = new List<Point>();
		}
		
		public float Size {
			get { return size; }
			set { size = value; }
		}
		
		public int Alpha {
			get { return alpha; }
			set { alpha = value; }
		}
		
		public int Color {
			get { return color; }
			set { color = value; }
		}
		
		public List<Point> PointList {
			get { return pointList; }
		}
	}
}
