// Stand-in for the renderer of the AV middleware (namespace CALTETIX.Rtc.Softphone.Graphics):
// shows the last picture given, scaled to the control, whenever the control paints.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALTETIX.Rtc.Softphone.Graphics
{
    /// <summary>
    /// Draws pictures into one control; call it on the control's thread.
    /// </summary>
    public class Renderer : IDisposable
    {
        private Control _control;
        private Bitmap _picture;

        public Renderer(Control control)
        {
            _control = control;
            _control.Paint += Control_Paint;
        }

        /// <summary>
        /// Shows the picture; the renderer owns it from now on.
        /// </summary>
        public void Draw(Bitmap picture)
        {
            Bitmap old = _picture;
            _picture = picture;
            if (old != null)
            {
                old.Dispose();
            }
            _control.Invalidate();
        }

        /// <summary>
        /// Shows no picture.
        /// </summary>
        public void Clear()
        {
            Draw(null);
        }

        /// <summary>
        /// Clears the control and leaves it.
        /// </summary>
        public void Dispose()
        {
            Clear();
            _control.Paint -= Control_Paint;
        }

        private void Control_Paint(object sender, PaintEventArgs e)
        {
            if (_picture != null)
            {
                e.Graphics.DrawImage(_picture, _control.ClientRectangle);
            }
        }
    }
}
