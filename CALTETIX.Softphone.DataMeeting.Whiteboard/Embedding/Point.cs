/*
 * Holds a mutable two-dimensional coordinate with float X and Y components, both starting at zero,
 * for the embedding code.
 */
namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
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
