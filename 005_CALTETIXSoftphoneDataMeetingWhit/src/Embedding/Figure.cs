namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
    internal class Figure
    {
    }

    internal class Rect : Figure
    {
        /// <summary>
        /// Edges are stored as four independent floats; nothing here keeps Left below Right or Top
        /// below Bottom.
        /// </summary>
        private float left;
        private float top;
        private float right;
        private float bottom;
        private float size;
        /// <summary>
        /// Alpha and Color are raw integers with no range check, so any packing or clamping is left
        /// to whoever reads them.
        /// </summary>
        private int alpha;
        private int color;

        /// <summary>
        /// Every field starts at zero, so an unset Rect is an empty figure at the origin with zero
        /// size.
        /// </summary>
        public Rect()
        {
            this.left = 0.0f;
            this.top = 0.0f;
            this.right = 0.0f;
            this.bottom = 0.0f;
            this.size = 0.0f;
            this.alpha = 0;
            this.color = 0;
        }

        // left
        public float Left
        {
            get { return this.left; }
            set { this.left = value; }
        }
        // top
        public float Top
        {
            get { return this.top; }
            set { this.top = value; }
        }
        // right
        public float Right
        {
            get { return this.right; }
            set { this.right = value; }
        }
        // bottom
        public float Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }
        // size
        public float Size
        {
            get { return this.size; }
            set { this.size = value; }
        }
        // alpha
        public int Alpha
        {
            get { return this.alpha; }
            set { this.alpha = value; }
        }
        // color
        public int Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
    }

    /// <summary>
    /// Plain mutable coordinate pair that starts at the origin; setters accept any float, including
    /// negative values.
    /// </summary>
    internal class Point
    {
        private float x;
        private float y;

        public Point()
        {
            this.x = 0.0f;
            this.y = 0.0f;
        }
        // x
        public float X
        {
            get { return this.x; }
            set { this.x = value; }
        }
        // y
        public float Y
        {
            get { return this.y; }
            set { this.y = value; }
        }
    }
}
