/*
 * Builds a small window with an ImageToggleButton, using flat grey and green images, and a button
 * that opens ColorDialogEx through ModelessDialogControl. It writes the toggle state and the
 * chosen colour to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALTETIX.Softphone.DataMeeting.Common;

namespace ControlsExample
{
    /// <summary>
    /// Shows an ImageToggleButton and opens ColorDialogEx without blocking, through ModelessDialogControl.
    /// </summary>
    public class ControlsForm : Form
    {
        private ImageToggleButton toggleButton;
        private ModelessDialogControl colorDialogControl;

        public ControlsForm()
        {
            Text = "Controls example";
            StartPosition = FormStartPosition.Manual;
            Location = new Point(20, 20);
            ClientSize = new Size(240, 100);

            // Blank placeholder images: grey when not selected, green when selected.
            toggleButton = new ImageToggleButton();
            toggleButton.Location = new Point(20, 20);
            toggleButton.Size = new Size(60, 60);
            toggleButton.NormalImage = Placeholder(Color.Gray);
            toggleButton.SelectedNormalImage = Placeholder(Color.SeaGreen);
            // The handler reads Selected after the change, so it prints the new state.
            toggleButton.SelectedChanged += delegate(object sender, EventArgs e)
            {
                Console.WriteLine("Selected: " + toggleButton.Selected);
            };
            Controls.Add(toggleButton);

            Button colorButton = new Button();
            colorButton.Text = "Colour...";
            colorButton.Location = new Point(110, 37);
            colorButton.Size = new Size(100, 26);
            // colorDialogControl is still unset here; the handler reads the field only at click
            // time, after the constructor has assigned it below.
            colorButton.Click += delegate(object sender, EventArgs e) { colorDialogControl.Show(); };
            Controls.Add(colorButton);

            colorDialogControl = new ModelessDialogControl(this, new ColorDialogEx());
            colorDialogControl.DialogClosed += delegate(object sender, DialogClosedEventArgs e)
            {
                // e.Dialog is cast back to ColorDialogEx because that is the dialog handed to the
                // control.
                Console.WriteLine("Colour: " + ((ColorDialogEx)e.Dialog).Color);
            };
        }

        /// <summary>
        /// Makes a blank image of one colour.
        /// </summary>
        private static Image Placeholder(Color color)
        {
            // The bitmap is returned undisposed because the toggle button keeps drawing it; only
            // the Graphics is disposed.
            Bitmap image = new Bitmap(60, 60);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(color);
            }
            return image;
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new ControlsForm());
        }
    }
}
