/*
 * Checks ImageToggleButton against real clicks delivered through the X server. Run puts a toggle
 * with four solid-colour images on a shown form and counts SelectedChanged. Click sends a press
 * and a release to the image's window and then pumps messages, and ShownToggle's Shown reads one
 * pixel to tell which image is showing. XOpenDisplay with a null name opens the display named by
 * DISPLAY, so these tests need a running X server.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CALTETIX.Softphone.DataMeeting.Common;
using Xunit;

namespace Common.Tests
{
    public class ImageToggleButtonTests
    {
        /// <summary>
        /// Toggle whose shown image can be read.
        /// </summary>
        private class ShownToggle : ImageToggleButton
        {
            /// <summary>
            /// Every image from Blank is one colour, so the ARGB of the top-left pixel identifies
            /// which of the four is showing.
            /// </summary>
            public int Shown { get { return ((Bitmap)buttonImage.Image).GetPixel(0, 0).ToArgb(); } }
            public IntPtr ImageHandle { get { return buttonImage.Handle; } }
        }

        /// <summary>
        /// Xlib's button event, padded to the size of XEvent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct XButtonEvent
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            /// <summary>
            /// Xlib declares these as C longs; IntPtr matches their 8-byte width on 64-bit Linux,
            /// which keeps the later fields at the right offsets.
            /// </summary>
            public IntPtr display, window, root, subwindow, time;
            public int x, y, x_root, y_root;
            public uint state, button;
            public int same_screen;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XButtonEvent e);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// The field is static, so press and release times keep rising across clicks and across
        /// tests; each event adds 2000 to it.
        /// </summary>
        private static int clickTime = 100000;

        /// <summary>
        /// Clicks the left button on the shown image through the X server, as a user would, and lets the form handle it;
        /// the platform hands a disabled control's clicks to its enabled parent.
        /// </summary>
        private static void Click(ShownToggle toggle)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XButtonEvent e = new XButtonEvent();
            e.window = toggle.ImageHandle;
            e.x = e.y = 5;
            e.button = 1;
            e.same_screen = 1;
            // 4 and 5 are Xlib's ButtonPress and ButtonRelease, so the loop makes one full left
            // click at (5, 5).
            foreach (int type in new int[] { 4, 5 })
            {
                e.type = type;
                e.time = (IntPtr)(clickTime += 2000);
                // With propagate false and an empty event mask, the event goes to the client that
                // created the window.
                XSendEvent(display, e.window, false, IntPtr.Zero, ref e);
            }
            XCloseDisplay(display);
            // Sent events arrive asynchronously, so messages are pumped for about 25 × 20 ms = 0.5
            // s before the caller asserts.
            for (int i = 0; i < 25; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static Image Blank(Color color)
        {
            Bitmap image = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(color);
            }
            return image;
        }

        private static void Run(Action<ShownToggle, Func<int>> test)
        {
            using (Form form = new Form())
            {
                ShownToggle toggle = new ShownToggle();
                toggle.NormalImage = Blank(Color.Gray);
                toggle.SelectedNormalImage = Blank(Color.Green);
                toggle.DisabledImage = Blank(Color.Silver);
                toggle.SelectedDisabledImage = Blank(Color.Olive);
                int changes = 0;
                toggle.SelectedChanged += delegate(object sender, EventArgs e) { changes++; };
                form.Controls.Add(toggle);
                form.Show();
                Application.DoEvents();
                // changes is passed as a delegate so that each assertion reads the count at that
                // moment.
                test(toggle, delegate { return changes; });
            }
        }

        [Fact]
        public void ClickTogglesSelectedOnceAndTheImageFollows()
        {
            Run(delegate(ShownToggle toggle, Func<int> changes)
            {
                Assert.Equal(Color.Gray.ToArgb(), toggle.Shown);
                Click(toggle);
                Assert.True(toggle.Selected);
                Assert.Equal(1, changes());
                Assert.Equal(Color.Green.ToArgb(), toggle.Shown);
                Click(toggle);
                Assert.False(toggle.Selected);
                Assert.Equal(2, changes());
                Assert.Equal(Color.Gray.ToArgb(), toggle.Shown);
            });
        }

        [Fact]
        public void DisabledShowsItsImageAndDoesNotToggle()
        {
            Run(delegate(ShownToggle toggle, Func<int> changes)
            {
                // Disabled and not selected must show DisabledImage (Silver), and a click then
                // changes nothing. Setting Selected in code must pick SelectedDisabledImage, and
                // enabling again must switch to SelectedNormalImage.
                toggle.Enabled = false;
                Assert.Equal(Color.Silver.ToArgb(), toggle.Shown);
                Click(toggle);
                Assert.False(toggle.Selected);
                Assert.Equal(0, changes());
                toggle.Selected = true;
                Assert.Equal(Color.Olive.ToArgb(), toggle.Shown);
                toggle.Enabled = true;
                Assert.Equal(Color.Green.ToArgb(), toggle.Shown);
            });
        }
    }
}
