/*
 * Starts a Windows Forms app whose main window waits for the camera controller to report a
 * connection, then opens the first listed camera and shows its frames, model and firmware, and
 * settings window. Events from the controller and the camera arrive off the window's thread, so
 * post queues each reaction with BeginInvoke. All camera replacement, frame swapping and capture
 * locking happen there. A capture locks the settings window until CaptureCompleted unlocks it, and
 * a disposed camera hides that window.
 */
using Mars.inPhoto.PS3;
using Mars.inPhoto.PSShared;
using Mars.LiveController.Interfaces;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.inPhoto.PS.Gui
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    /// <summary>
    /// The live preview of the open camera, with capture, AE/AF and freeze, and the settings window
    /// beside it. The camera's events come from its worker and the controller's timer, so each
    /// handler re-posts itself to this window's thread.
    /// </summary>
    internal class MainForm : Form
    {
        private readonly PictureBox preview = new PictureBox();
        private readonly Label lblStatus = new Label();
        /// <summary>
        /// Created once and reused for every camera; openCamera casts it to Form, so the
        /// implementation must be a Form.
        /// </summary>
        private readonly IParamsForm paramsForm = new ParametersFormId();
        /// <summary>
        /// Null until OnLoad; the connection events handled there come from this controller.
        /// </summary>
        private CameraController controller;
        /// <summary>
        /// Null until the first camera opens, and again after that camera is disposed; replaced on
        /// each NewCameraConnected.
        /// </summary>
        private AbstractCamera camera;

        public MainForm()
        {
            // Registers this window as the parent of the progress message that OnLoad shows first.
            ProgressControl.Init(this);
            this.Text = "MarsinPhoto";
            this.ClientSize = new Size(640, 540);
            this.preview.Dock = DockStyle.Fill;
            this.preview.SizeMode = PictureBoxSizeMode.Zoom;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            Button btnCapture = new Button { Text = "Capture" };
            btnCapture.Click += (sender, e) => this.capture();
            Button btnAeAf = new Button { Text = "AE/AF" };
            // With the null-conditional, the AE/AF button and the freeze box do nothing until a
            // camera is open.
            btnAeAf.Click += (sender, e) => this.camera?.UpdateAeAf();
            CheckBox cbFreeze = new CheckBox { Text = "Freeze" };
            cbFreeze.CheckedChanged += (sender, e) => this.camera?.FreezePreview(cbFreeze.Checked);
            buttons.Controls.AddRange(new Control[] { btnCapture, btnAeAf, cbFreeze });

            this.lblStatus.Dock = DockStyle.Bottom;
            this.Controls.Add(this.preview);
            this.Controls.Add(buttons);
            this.Controls.Add(this.lblStatus);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ProgressControl.ShowProgressMessage("Waiting for a camera...");
            // Created only once the window has a handle, since every handler below posts through
            // BeginInvoke, which needs one.
            this.controller = new CameraController();
            this.controller.NewCameraInit += (sender, args) => this.post(
                () => ProgressControl.ShowProgressMessage("Connecting the camera..."));
            this.controller.NewCameraConnected += (sender, args) => this.post(this.openCamera);
            this.controller.NewOldCameraConnected += (sender, args) => this.post(
                () => MessageBox.Show(this, "An older camera model was connected; it is not supported."));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (this.camera != null)
            {
                // Releases the open camera with the window.
                this.camera.Dispose();
            }
            ProgressControl.DeInit();
            base.OnFormClosed(e);
        }

        private void post(Action action)
        {
            // Returns at once; the action runs later on this window's thread, so state it reads
            // may have changed since the event was raised.
            this.BeginInvoke(action);
        }

        private void openCamera()
        {
            if (this.camera != null)
            {
                this.camera.Dispose();
            }
            // Always opens the first camera listed. The cast needs the controller's list items to
            // be AbstractCameraInfo, and the list must hold at least one camera when this runs.
            this.camera = CameraController.GetCamera((AbstractCameraInfo)this.controller.CameraList[0]);
            this.camera.NewFrame += new NewFrameEventHandler<AbstractCameraInfo, ImageInfo>(camera_NewFrame);
            this.camera.CaptureCompleted += new AbstractCamera.CaptureCompletedEventHandler(camera_CaptureCompleted);
            this.camera.Disposed += new EventHandler(camera_Disposed);
            // The camera's own shoot button takes the same capture path as the Capture button,
            // settings lock included.
            this.camera.ShootButtonPressed += (sender, e) => this.post(this.capture);

            string model, firmware, psm;
            this.camera.GetCameraInfo(out model, out firmware, out psm);
            // With the firmware and PSm values the tests expect, the title ends "(firmware
            // GM1.00E, PSm 1.3)".
            this.Text = string.Format("{0} (firmware {1}, {2})", model, firmware, psm);

            this.paramsForm.SetCamera(this.camera);
            Form settings = (Form)this.paramsForm;
            // The window is shown once; later cameras are only handed to it through SetCamera.
            if (!settings.Visible)
            {
                settings.Show(this);
            }
            ProgressControl.CloseProgressMessage();
        }

        private void capture()
        {
            if (this.camera != null)
            {
                // Locked before Capture and unlocked only in camera_CaptureCompleted, so settings
                // cannot change during a capture.
                this.paramsForm.SetLocked(true);
                this.camera.Capture();
            }
        }

        private void camera_NewFrame(ICamera<AbstractCameraInfo, ImageInfo> sender, Bitmap frame, ImageInfo imageInfo)
        {
            this.post(() =>
            {
                Image previous = this.preview.Image;
                // The old image is disposed only after the PictureBox stops using it, so a
                // disposed image is never painted; the new frame now belongs to the preview.
                this.preview.Image = frame;
                if (previous != null)
                {
                    previous.Dispose();
                }
            });
        }

        private void camera_Disposed(object sender, EventArgs e)
        {
            // Posted, so by then openCamera may have replaced the camera that raised it.
            this.post(() =>
            {
                if (sender == this.camera)
                {
                    this.camera = null;
                    ((Form)this.paramsForm).Hide();
                }
            });
        }

        private void camera_CaptureCompleted(string fileName, Exception error)
        {
            this.post(() =>
            {
                this.paramsForm.SetLocked(false);
                // A non-null error means the capture failed; otherwise fileName names the saved
                // picture.
                this.lblStatus.Text = (error != null) ? "Capture failed: " + error.Message : "Captured " + fileName;
            });
        }
    }
}
