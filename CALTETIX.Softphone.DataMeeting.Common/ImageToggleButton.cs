using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    /// <summary>
    /// Represents a toggle button whose display image is defined
    /// </summary>
    /// <remarks>Mode of selected and normal is available</remarks>
    public class ImageToggleButton : ImageButton
    {
        #region Protected Member Variables

        /// <summary>
        /// Image used when the Selected is TRUE and the mouse is not over the control and the button is not pressed and enable.
        /// </summary>
        protected Image selectedNormalImage;

        // <summary>
        /// Image used when the Selected is TRUE and the button is pressed.
        /// </summary>
        protected Image selectedClickedImage;

        /// <summary>
        /// Image used when the Selected is TRUE and the mouse is over the control but the ButtonState is not Active, Disabled, or Pushed.
        /// </summary>
        protected Image selectedFocusedImage;

        /// <summary>
        /// Image used when the Selected is TRUE and the control is disabled.
        /// </summary>
        protected Image selectedDisabledImage;

        /// <summary>
        /// Selected of the button control.
        /// </summary>
        protected bool isSelected = false;

        #endregion

        #region Public Events
        
        /// <summary>
        /// Raised after every assignment to Selected, including one that does not change the value,
        /// and after the image has been refreshed.
        /// </summary>
        public event EventHandler SelectedChanged;

        #endregion

        #region Constructors
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Set or Get the normal image(when isSelected==true)
        /// </summary>
        public Image SelectedNormalImage
        {
            get { return selectedNormalImage; }
            set
            {
                // Setting the selected normal image repaints at once, so a button that is already
                // selected shows the new image without waiting for a mouse or state event.
                SetImage(value, ref selectedNormalImage);
                SetNormalImage();
            }
        }

        // <summary>
        /// Set or Get the clicked image(when isSelected==true)
        /// </summary>
        public Image SelectedClickedImage
        {
            get { return selectedClickedImage; }
            set { SetImage(value, ref selectedClickedImage); }
        }

        /// <summary>
        /// Set or Get the focused image (when isSelected==true)
        /// </summary>
        public Image SelectedFocusedImage
        {
            get { return selectedFocusedImage; }
            set { SetImage(value, ref selectedFocusedImage); }
        }

        /// <summary>
        /// Set or Get the disabled image (when isSelected==true)
        /// </summary>
        public Image SelectedDisabledImage
        {
            get { return selectedDisabledImage; }
            set { SetImage(value, ref selectedDisabledImage); }
        }

        /// <summary>
        /// Setting this always repaints for the current state (disabled, focused/hovered or normal)
        /// and then raises SelectedChanged, even if the value is unchanged.
        /// </summary>
        public bool Selected
        {
            get { return isSelected; }
            set {
                isSelected = value;
                OnSelectChanged();
            }
        }


        /// <summary>
        /// Decides whether the selected normal image or the selected focused image wins when a
        /// selected button has focus or is hovered.
        /// </summary>
        private PrimaryStatus privaryStatus;

        public PrimaryStatus PrimaryStatus
        {
            get { return privaryStatus; }
            set { privaryStatus = value; }
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// This sets the normal image of the button
        /// </summary>
        protected override void SetNormalImage()
        {
            // An unselected button keeps the base class images; the selected set applies only
            // while Selected is true.
            if (!isSelected)
            {
                base.SetNormalImage();
                return;
            }

            // The shown image is always a Bitmap copy owned by this control, so it is disposed
            // before being replaced; the source images set through the properties stay untouched.
            if (buttonImage.Image != null)
            {
                buttonImage.Image.Dispose();
                buttonImage.Image = null;
            }

            try
            {
                if (privaryStatus == PrimaryStatus.Selected)
                {
                    if (selectedNormalImage != null)
                    {
                        buttonImage.Image = new Bitmap(selectedNormalImage);
                    }
                }
                else
                {
                    if (selectedNormalImage != null)
                    {
                        buttonImage.Image = new Bitmap(selectedNormalImage);
                    }
                }




                // With no selected normal image, fall back to the unselected normal look rather
                // than leaving the button blank.
                if (buttonImage.Image == null)
                {
                    base.SetNormalImage();
                }


                SetAutoSize();
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// This sets the clicked image of the button.
        /// </summary>
        protected override void SetClickedImage()
        {
            if (!isSelected)
            {
                base.SetClickedImage();
                return;
            }

            if (buttonImage.Image != null)
            {
                buttonImage.Image.Dispose();
                buttonImage.Image = null;
            }

            if (selectedClickedImage != null)
            {
                buttonImage.Image = new Bitmap(selectedClickedImage);
            }
            else
            {
                base.SetClickedImage();
            }

            SetAutoSize();
        }

        /// <summary>
        /// This sets the focused image of the button.
        /// </summary>
        protected override void SetFocusedImage()
        {
            if (!isSelected)
            {
                base.SetFocusedImage();
                return;
            }

            if (buttonImage.Image != null)
            {
                buttonImage.Image.Dispose();
                buttonImage.Image = null;
            }

            // With Selected priority, a selected normal image is shown even under focus or hover,
            // and the focused image is used only when no normal image exists; with Focused
            // priority the order is reversed.
            if (privaryStatus == PrimaryStatus.Selected)
            {
                if (isSelected && selectedNormalImage != null)
                {
                    SetNormalImage();
                }
                else if (selectedFocusedImage != null)
                {
                    buttonImage.Image = new Bitmap(selectedFocusedImage);
                }
            }
            else
            {
                if (selectedFocusedImage != null)
                {
                    buttonImage.Image = new Bitmap(selectedFocusedImage);
                }
                else if (isSelected && selectedNormalImage != null)
                {
                    SetNormalImage();
                }
            }


            // Neither selected image was available, so the unselected focused look is used.
            if (buttonImage.Image == null)
            {
                base.SetFocusedImage();
            }

            SetAutoSize();
        }

        /// <summary>
        /// This sets the disabled image for the button.
        /// </summary>
        protected override void SetDisabledImage()
        {
            if (!isSelected)
            {
                base.SetDisabledImage();
                return;
            }

            if (buttonImage.Image != null)
            {
                buttonImage.Image.Dispose();
                buttonImage.Image = null;
            }

            if (selectedDisabledImage != null)
            {
                buttonImage.Image = new Bitmap(selectedDisabledImage);
            }
            else
            {
                base.SetDisabledImage();
            }

            SetAutoSize();
        }

        /// <summary>
        /// This function controls the image state of the button based on
        ///     the member variables set in the class.
        /// </summary>
        private void OnSelectChanged()
        {
            if (!Enabled)
            {
                SetDisabledImage();
            }
            else if (Focused || ((ClientRectangle.Contains(PointToClient(MousePosition)))
                && useOnMouseFocus))
            {
                SetFocusedImage();
            }
            else
            {
                SetNormalImage();
            }

            if (SelectedChanged != null)
            {
                SelectedChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// ClickイベントをOverrideする。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
            // Toggle before base.OnClick so Click handlers already see the new Selected value.
            Selected = !isSelected;
            base.OnClick(e);
        }

        #endregion
    }
}
