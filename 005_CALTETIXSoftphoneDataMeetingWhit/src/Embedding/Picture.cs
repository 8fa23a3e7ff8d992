namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	/// <summary>
	/// Description of Picture.
	/// </summary>
	internal class Picture : Figure
	{
		private float width;
		private float height;
		private float x;
		private float y;
		private string file;
		
		public Picture()
		{
			width = 0;
			height = 0;
			x = 0;
			y = 0;
			file = string.Empty;
		}
		
		public float Width {
			get { return width; }
			set { width = value; }
		}
		
		public float Height {
			get { return height; }
			set { height = value; }
		}
		
		public float X {
			get { return x; }
			set { x = value; }
		}
		
		public float Y {
			get { return y; }
			set { y = value; }
		}
		
		public string File {
			get { return file; }
			set { file = value; }
		}
	}
}
