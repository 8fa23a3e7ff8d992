using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    /// <summary>
    /// Represents a button whose display image is defined for each state
    /// </summary>
    /// <remarks>The shown image is a copy held by buttonImage; it is replaced on mouse and enabled changes.</remarks>
    public class ImageButton : UserControl
    {
        #region Protected Member Variables

        /// <summary>
        /// Shows the image of the current state.
        /// </summary>
        protected PictureBox buttonImage;

        /// <summary>
        /// Image used when the mouse is not over the control and the button is not pressed and enable.
        /// </summary>
        protected Image normalImage;

        /// <summary>
        /// Image used when the button is pressed.
        /// </summary>
        protected Image clickedImage;

        /// <summary>
        /// Image used when the mouse is over the control.
        /// </summary>
        protected Image focusedImage;

        /// <summary>
        /// Image used when the control is disabled.
        /// </summary>
        protected Image disabledImage;

        /// <summary>
        /// Whether the focused image is shown while the mouse is over the control.
        /// </summary>
        protected bool useOnMouseFocus = true;

        #endregion

        #region Constructors

        public ImageButton()
        {
            buttonImage = new PictureBox();
            buttonImage.Dock = DockStyle.Fill;
            buttonImage.SizeMode = PictureBoxSizeMode.StretchImage;
            buttonImage.Click += delegate(object sender, EventArgs e) { OnClick(e); };
            buttonImage.MouseEnter += delegate(object sender, EventArgs e) { OnMouseEnter(e); };
            buttonImage.MouseLeave += delegate(object sender, EventArgs e) { OnMouseLeave(e); };
            buttonImage.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(e); };
            buttonImage.MouseUp += delegate(object sender, MouseEventArgs e) { OnMouseUp(e); };
            Controls.Add(buttonImage);
        }

        #endregion

        #region Public Properties

        public Image NormalImage
        {
            get { return normalImage; }
            set
            {
                SetImage(value, ref normalImage);
                SetNormalImage();
            }
        }

        public Image ClickedImage
        {
            get { return clickedImage; }
            set { SetImage(value, ref clickedImage); }
        }

        public Image FocusedImage
        {
            get { return focusedImage; }
            set { SetImage(value, ref focusedImage); }
        }

        public Image DisabledImage
        {
            get { return disabledImage; }
            set { SetImage(value, ref disabledImage); }
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// Stores the image for one state.
        /// </summary>
        protected void SetImage(Image value, ref Image image)
        {
            image = value;
        }

        /// <summary>
        /// Sizes the control to the shown image when AutoSize is set.
        /// </summary>
        protected void SetAutoSize()
        {
            if (AutoSize && buttonImage.Image != null)
            {
                Size = buttonImage.Image.Size;
            }
        }

        /// <summary>
        /// Shows a copy of the given image, or of the normal image when it is null.
        /// </summary>
        private void ShowImage(Image image)
        {
            if (buttonImage.Image != null)
            {
                buttonImage.Image.Dispose();
                buttonImage.Image = null;
            }
            image = image ?? normalImage;
            if (image != null)
            {
                buttonImage.Image = new Bitmap(image);
            }
            SetAutoSize();
        }

        protected virtual void SetNormalImage() { ShowImage(normalImage); }
        protected virtual void SetClickedImage() { ShowImage(clickedImage); }
        protected virtual void SetFocusedImage() { ShowImage(focusedImage); }
        protected virtual void SetDisabledImage() { ShowImage(disabledImage); }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Enabled && useOnMouseFocus)
            {
                SetFocusedImage();
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Enabled)
            {
                SetNormalImage();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && e.Button == MouseButtons.Left)
            {
                SetClickedImage();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled)
            {
                if (useOnMouseFocus && ClientRectangle.Contains(e.Location))
                {
                    SetFocusedImage();
                }
                else
                {
                    SetNormalImage();
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Enabled)
            {
                SetNormalImage();
            }
            else
            {
                SetDisabledImage();
            }
            base.OnEnabledChanged(e);
        }

        #endregion
    }
}
