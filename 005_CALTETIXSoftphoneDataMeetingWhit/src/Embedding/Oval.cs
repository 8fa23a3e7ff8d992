namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	/// <summary>
	/// Description of Oval.
	/// </summary>
	internal class Oval : Figure
	{
		private float size;
		private int alpha;
		private int color;
		private float redX;
		private float redY;
		private float x;
		private float y;
		
		public Oval()
		{
			size = 0;
			alpha = 0;
			color = 0;
			redX = 0;
			redY = 0;
			x = 0;
			y = 0;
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
		
		/// <summary>
		/// Half the width; the drawn width is twice this value.
		/// </summary>
		public float RedX {
			get { return redX; }
			set { redX = value; }
		}
		
		public float RedY {
			get { return redY; }
			set { redY = value; }
		}
		
		public float X {
			get { return x; }
			set { x = value; }
		}
		
		public float Y {
			get { return y; }
			set { y = value; }
		}
	}
}
