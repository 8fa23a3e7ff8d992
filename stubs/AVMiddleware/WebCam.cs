// Stand-in for the camera of the AV middleware (namespace CALTETIX.Rtc.Softphone.Video): one
// capture device that draws a moving test pattern with System.Drawing, at the frame rate asked
// for, on a thread of its own. Each picture carries the capturing process's ID and a frame count,
// so that the frames of two users can be told apart on the screen.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;

namespace CALTETIX.Rtc.Softphone.Video
{
    /// <summary>
    /// Carries one captured picture; the handler owns it.
    /// </summary>
    public class FrameCapturedEventArgs : EventArgs
    {
        private Bitmap _frame;

        public Bitmap Frame
        {
            get { return _frame; }
        }

        public FrameCapturedEventArgs(Bitmap frame)
        {
            _frame = frame;
        }
    }

    public delegate void FrameCapturedEventHandler(object sender, FrameCapturedEventArgs e);

    /// <summary>
    /// A capture device.
    /// </summary>
    public class WebCam : IDisposable
    {
        public const int Width = 176;
        public const int Height = 144;

        private static readonly Color[] Bars = { Color.White, Color.Yellow, Color.Cyan, Color.Lime, Color.Magenta, Color.Red, Color.Blue };

        private Guid _guid;
        private string _name;
        private ushort _frameRate = 15;
        private Thread _thread;
        private volatile bool _running;

        private WebCam(Guid guid, string name)
        {
            _guid = guid;
            _name = name;
        }

        /// <summary>
        /// The capture devices of this machine: the test pattern camera.
        /// </summary>
        public static WebCam[] GetAvailableWebCams()
        {
            return new WebCam[] { new WebCam(new Guid("5f1c2d3e-0000-4000-8000-000000000001"), "Test pattern camera") };
        }

        public Guid Guid
        {
            get { return _guid; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Pictures per second; may change while capturing.
        /// </summary>
        public ushort FrameRate
        {
            get { return _frameRate; }
            set { _frameRate = value; }
        }

        /// <summary>
        /// Raised on the capture thread for each picture.
        /// </summary>
        public event FrameCapturedEventHandler FrameCaptured;

        public void Start()
        {
            if (_running)
            {
                return;
            }
            _running = true;
            _thread = new Thread(Capture);
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// Stops capturing; returns once no more pictures are raised.
        /// </summary>
        public void Stop()
        {
            _running = false;
            if (_thread != null && _thread != Thread.CurrentThread)
            {
                _thread.Join();
            }
            _thread = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Capture()
        {
            int pid = Process.GetCurrentProcess().Id;
            Stopwatch clock = Stopwatch.StartNew();
            for (int count = 0; _running; count++)
            {
                long due = clock.ElapsedMilliseconds + 1000 / Math.Max(1, (int)_frameRate);
                Bitmap frame = Draw(pid, count);
                FrameCapturedEventHandler handler = FrameCaptured;
                if (handler != null)
                {
                    handler(this, new FrameCapturedEventArgs(frame));
                }
                else
                {
                    frame.Dispose();
                }
                long wait = due - clock.ElapsedMilliseconds;
                if (wait > 0)
                {
                    Thread.Sleep((int)wait);
                }
            }
        }

        /// <summary>
        /// Colour bars, a ball bouncing across them and a caption with the process and the frame.
        /// </summary>
        private static Bitmap Draw(int pid, int count)
        {
            Bitmap frame = new Bitmap(Width, Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(frame))
            {
                int barWidth = (Width + Bars.Length - 1) / Bars.Length;
                for (int i = 0; i < Bars.Length; i++)
                {
                    using (Brush brush = new SolidBrush(Bars[i]))
                    {
                        g.FillRectangle(brush, i * barWidth, 0, barWidth, Height);
                    }
                }
                int x = Bounce(count * 4, Width - 40);
                int y = Bounce(count * 3, Height - 70);
                g.FillEllipse(Brushes.Black, x, y + 20, 40, 40);
                g.FillRectangle(Brushes.Black, 0, Height - 20, Width, 20);
                using (Font font = new Font(FontFamily.GenericSansSerif, 9))
                {
                    g.DrawString(string.Format("pid {0} frame {1}", pid, count), font, Brushes.White, 2, Height - 18);
                }
            }
            return frame;
        }

        private static int Bounce(int position, int range)
        {
            position %= 2 * range;
            return position < range ? position : 2 * range - position;
        }
    }
}
