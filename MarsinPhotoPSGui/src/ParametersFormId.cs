/*
 * Shows a camera's shooting parameters (zoom, resolution, image quality, white balance, flash,
 * red-eye) in a tool window and sends each user change back through SetParam. SetCamera links the
 * form to a camera: it fills the value lists with InitializeValues, then selects the current
 * values with LoadProperty. It reloads whenever the camera reports a change, moving that work onto
 * the UI thread first. The shared isAcceptUserInput flag stops selections made by code from being
 * sent back to the camera. A static helper, ProgressControl, shows a progress form centered over a
 * parent control and must be given that parent with Init before use.
 */
using Mars.inPhoto.PSShared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mars.inPhoto.PS.Gui
{
    public partial class ParametersFormId : Form, IParamsForm
    {
        /// <summary>
        /// Source of every value shown; set to null by SetCamera(null) when the camera is disposed.
        /// </summary>
        private AbstractCamera theCamera;
        /// <summary>
        /// Checked by every change handler. It is false while code fills or selects values, so the
        /// SelectedIndexChanged events this raises don't call SetParam, and true only once
        /// LoadProperty has finished.
        /// </summary>
        private bool isAcceptUserInput;

        public ParametersFormId()
        {
            InitializeComponent();
        }

        private void ParametersForm_Load(object sender, EventArgs e)
        {
        }

        public void SetCamera(AbstractCamera camera)
        {
            // With no camera the handlers send nothing; LoadProperty lets input in again.
            isAcceptUserInput = false;
            // Detaches from the previous camera so its events no longer reach this form. Removing
            // a new delegate works because delegates compare equal by target and method.
            if (this.theCamera != null)
            {
                this.theCamera.parametersData.PropertyChangedByCamera -= new
                        EventHandler(parametersData_PropertyChangedByCamera);
                this.theCamera.Disposed -= new EventHandler(theCamera_Disposed);
            }
            this.theCamera = camera;
            if (this.theCamera != null)
            {
                this.theCamera.Disposed += new EventHandler(theCamera_Disposed);
                this.theCamera.parametersData.PropertyChangedByCamera += new
                        EventHandler(parametersData_PropertyChangedByCamera);
                // Order matters: InitializeValues sets the zoom Maximum and fills the lists before
                // LoadProperty selects values, since a TrackBar rejects a Value above its Maximum.
                InitializeValues();
                LoadProperty();
            }
        }

        private void theCamera_Disposed(object sender, EventArgs e)
        {
            // Disposed may be raised off the UI thread; BeginInvoke queues this same handler on
            // the form's thread before the controls are touched.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(theCamera_Disposed), sender, e);
                return;
            }
            SetCamera(null);
        }

        // MUST be invoked once at start with real camera params
        private void InitializeValues()
        {
            tbZoom.Maximum = theCamera.parametersData.MaxZoom;
            // LargeChange is a fifth of the zoom range with a floor of 1, e.g. MaxZoom 12 gives 2
            // and MaxZoom 4 gives 0, raised to 1.
            int largeChange = theCamera.parametersData.MaxZoom / 5;
            tbZoom.LargeChange = (largeChange > 0) ? largeChange : 1;
            // Below 10 steps every step gets a tick; MaxZoom 12 gives a tick every 2 steps.
            tbZoom.TickFrequency = (tbZoom.Maximum < 10) ? 1 : (tbZoom.Maximum / 5);

            // Clearing first replaces the designer's items or a previous camera's items instead of
            // appending to them.
            cbResolution.Items.Clear();
            cbResolution.Items.AddRange(theCamera.parametersData.ResolutionList.AllParameters.ToArray());

            cbImageQuality.Items.Clear();
            cbImageQuality.Items.AddRange(theCamera.parametersData.
                    ImageQualityList.AllParameters.ToArray());

            cbWhiteBalance.Items.Clear();
            cbWhiteBalance.Items.AddRange(theCamera.parametersData.WhiteBalanceList.AllParameters.ToArray());

            cbFlashMode.Items.Clear();
            cbFlashMode.Items.AddRange(theCamera.parametersData.FlashModeList.AllParameters.ToArray());

            cbRedEyeCorr.Items.Clear();
            cbRedEyeCorr.Items.AddRange(theCamera.parametersData.RedEyeLampList.AllParameters.ToArray());
        }

        private void parametersData_PropertyChangedByCamera(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Same thread hand-off as theCamera_Disposed, then a full reload of the shown
                // values.
                BeginInvoke(new EventHandler(parametersData_PropertyChangedByCamera), sender, e);
                return;
            }
            LoadProperty();
        }

        /// <summary>
        /// Rebuilds the full list because an earlier RealizeImageQuality call may have removed
        /// items, and selects the camera's quality by its text, which the trimmed list may have
        /// lacked. When the camera's quality has no label, the list is left as it is.
        /// </summary>
        private void ResetImageQualityList()
        {
            string tempImageQuality = theCamera.parametersData.ImageQuality_Gui;

            if (tempImageQuality != null)
            {
                cbImageQuality.Items.Clear();
                cbImageQuality.Items.AddRange(theCamera.parametersData.ImageQualityList.AllParameters.ToArray());
                cbImageQuality.SelectedItem = tempImageQuality;
            }
        }


        /// <summary>
        /// Trims the quality list by resolution index. If the camera name contains "A800", index 0
        /// drops Superfine and Fine, and index 1 drops Superfine. For other names, index 0 or 1
        /// drops Superfine. Any other index keeps the full list.
        /// </summary>
        private void RealizeImageQuality() 
        {
            ResetImageQualityList();

            // camera which can shoot with Super fine picture quality 
            if (theCamera.CameraName.Contains("A800"))
            {

                if (theCamera.parametersData.Resolution_Camera == 0)
                {
                    // Example: A800 name, resolution 0, quality "Fine": "Normal" is selected and
                    // sent with SetParam, then both higher entries are removed.
                    if (theCamera.parametersData.ImageQuality_Gui == "Superfine"
                        || theCamera.parametersData.ImageQuality_Gui == "Fine")
                    {
                        // set normal image quality before we remove them from the list
                        cbImageQuality.SelectedItem = "Normal";
                        // Sent explicitly because LoadProperty, the only caller, has
                        // isAcceptUserInput false, so the selection change alone sends nothing.
                        theCamera.SetParam(ParametersData.ParametersId.ImageQuality_id,
                            cbImageQuality.SelectedItem.ToString());
                    }
                    // remove them from the list
                    cbImageQuality.Items.Remove("Superfine");
                    // Removing an item that is not in the list leaves the list unchanged.
                    cbImageQuality.Items.Remove("Fine");
                }
                else if (theCamera.parametersData.Resolution_Camera == 1)
                {

                    if (theCamera.parametersData.ImageQuality_Gui == "Superfine")
                    {
                        // set fine image quality before we remove it from the list
                        cbImageQuality.SelectedItem = "Fine";
                        theCamera.SetParam(ParametersData.ParametersId.ImageQuality_id,
                            cbImageQuality.SelectedItem.ToString());
                    }
                    // remove it from the list
                    cbImageQuality.Items.Remove("Superfine");
                }
            }

            // camera which CAN'T shoot with Super fine picture quality 
            else
            {
                if (theCamera.parametersData.Resolution_Camera == 0
                    || theCamera.parametersData.Resolution_Camera == 1)
                {
                    if (theCamera.parametersData.ImageQuality_Gui == "Superfine")
                    {
                        // set fine image quality before we remove it from the list
                        cbImageQuality.SelectedItem = "Fine";
                        theCamera.SetParam(ParametersData.ParametersId.ImageQuality_id,
                            cbImageQuality.SelectedItem.ToString());
                    }
                    // remove it from the list
                    cbImageQuality.Items.Remove("Superfine");
                }

            }
        }


        // MUST be invoked once at start with real camera params
        private void LoadProperty()
        {
            // Blocks the change handlers while the selections below are set by code.
            isAcceptUserInput = false;

            // Zoom_Gui must lie between 0 and the Maximum set in InitializeValues, or the TrackBar
            // throws.
            tbZoom.Value = this.theCamera.parametersData.Zoom_Gui;

            cbImageQuality.SelectedItem = this.theCamera.parametersData.ImageQuality_Gui;
            cbWhiteBalance.SelectedItem = this.theCamera.parametersData.WhiteBalance_Gui;
            cbFlashMode.SelectedItem = this.theCamera.parametersData.FlashMode_Gui;

            try
            {
                // Any exception from selecting the resolution is swallowed so that the remaining
                // values still load.
                cbResolution.SelectedItem = this.theCamera.parametersData.Resolution_Gui;
            }
            catch { }

            // ResetImageQualityList selects the camera's quality again in the full list, as an
            // earlier pass may have removed it and then the selection above fails.
            RealizeImageQuality();

            // The Scroll handler runs only for user moves, so the label is refreshed here after
            // Value is set by code.
            UpdateZoomLabel();

            cbRedEyeCorr.SelectedItem=this.theCamera.parametersData.RedEyeLamp_Gui;

            // From here on, user selections reach the camera through the handlers below.
            isAcceptUserInput = true;
        }

        private void cbResolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isAcceptUserInput)
            {
                // Sends the selected entry's text; the other combo box handlers follow the same
                // pattern with their own parameter id.
                theCamera.SetParam(ParametersData.ParametersId.Resolution_id, cbResolution.SelectedItem.ToString());
            }
        }

        private void cbImageQuality_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isAcceptUserInput)
            {
                theCamera.SetParam(ParametersData.ParametersId.ImageQuality_id, cbImageQuality.SelectedItem.ToString());
            }
        }

        private void cbWhiteBalance_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isAcceptUserInput)
            {
                theCamera.SetParam(ParametersData.ParametersId.WhiteBalance_id, cbWhiteBalance.SelectedItem.ToString());
            }
        }

        private void cbFlashMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isAcceptUserInput)
            {
                theCamera.SetParam(ParametersData.ParametersId.FlashMode_id, cbFlashMode.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Sends zoom only when the mouse or key is released, so a drag produces one SetParam while
        /// Scroll keeps the label current.
        /// </summary>
        private void LoadZoom()
        {
            if (isAcceptUserInput)
            {
                theCamera.SetParam(ParametersData.ParametersId.Zoom_id, tbZoom.Value);
                UpdateZoomLabel();
            }
        }

        private void tbZoom_MouseUp(object sender, MouseEventArgs e)
        {
            LoadZoom();
        }

        private void tbZoom_KeyUp(object sender, KeyEventArgs e)
        {
            LoadZoom();
        }

        private void tbZoom_Scroll(object sender, EventArgs e)
        {
            UpdateZoomLabel();
        }

        private void UpdateZoomLabel()
        {
            lblZoom.Text = tbZoom.Value.ToString();
        }

        /// <summary>
        /// Enables or disables the six value controls together; the labels are left as they are.
        /// </summary>
        public void SetLocked(bool locked)
        {
            Control[] lockableControls = { tbZoom, cbFlashMode,
                                           cbImageQuality, cbResolution,
                                           cbWhiteBalance, cbRedEyeCorr, };
            foreach (Control control in lockableControls)
            {
                control.Enabled = !locked;
            }
        }

        private void cbRedEyeCorr_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isAcceptUserInput)
            {
                // One red-eye selection sends the same text under two parameter ids, RedEyeLamp_id
                // and then RedEyeComp_id.
                theCamera.SetParam(ParametersData.ParametersId.RedEyeLamp_id, cbRedEyeCorr.SelectedItem.ToString());
                theCamera.SetParam(ParametersData.ParametersId.RedEyeComp_id, cbRedEyeCorr.SelectedItem.ToString());
            }
        }
    }

    /// <summary>
    /// Holds one progress form for the whole process in static fields. ShowProgressMessage and
    /// CloseProgressMessage use that form, so Init must run first.
    /// </summary>
    internal static class ProgressControl
    {
        static Controls.ProgressForm form;
        static Control parent;

        internal static void Init(Control parentForm)
        {
            if (parentForm == null)
            {
                throw new ArgumentNullException("parentForm");
            }
            // Created as a child control of parentForm and hidden until a message is shown.
            form = new Controls.ProgressForm
            {
                Parent = parentForm,
                Text = string.Empty,
                TabStop = false,
            };
            form.Hide();
            form.SizeChanged += new EventHandler(OnSizeChanged);
            // Both size events re-center the form, so it stays in the middle when its text changes
            // its size or the parent is resized.
            parentForm.SizeChanged += new EventHandler(OnSizeChanged);
            parent = parentForm;
        }

        internal static void DeInit()
        {
            // Each field is checked before use, so a second DeInit, or one without Init, finds
            // null fields and does nothing.
            if (parent != null)
            {
                parent.SizeChanged -= new EventHandler(OnSizeChanged);
                parent = null;
            }
            if (form == null)
            {
                return;
            }
            form.SizeChanged -= new EventHandler(OnSizeChanged);
            form.Dispose();
            form = null;
        }

        static void OnSizeChanged(object sender, EventArgs e)
        {
            // Centers the form in the parent, e.g. parent 800×600 and form 200×100 give location
            // (300, 250).
            form.Location = new Point((parent.Width - form.Width) / 2, (parent.Height - form.Height) / 2);
        }

        public static void ShowProgressMessage(string message)
        {
            form.Text = message;
            form.BringToFront();
            form.Show();
            // DoEvents processes pending messages so the form is painted before the caller
            // continues its work on the UI thread.
            Application.DoEvents();
        }

        public static void CloseProgressMessage()
        {
            form.Hide();
            // Clears the text and sends the form to the back so a later show starts empty and does
            // not sit above the parent's other controls.
            form.Text = string.Empty;
            form.SendToBack();
            Application.DoEvents();
        }
    }
}
