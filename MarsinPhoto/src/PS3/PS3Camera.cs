/*
 * Wraps one model driver, picked by CamBase.makeCamera from the camera info, and starts a
 * background worker once the driver's versions and settings are loaded. Each pass of the worker
 * runs any requested capture, polls settings and the shoot button, and sends a preview frame
 * unless frozen. Capture and FreezePreview only set volatile flags that the worker reads;
 * UpdateAeAf and SetParam call the driver under cameraLock, as the worker does. Dispose stops the
 * loop once, and a worker failure sets a fatal error and disposes from the worker itself.
 */
namespace Mars.inPhoto.PS3
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Threading;

	using Mars.Common.Logging;
	using Mars.inPhoto.PSShared;

	/// <summary>
	/// The camera that CameraController.GetCamera hands out: one model driver behind
	/// AbstractCamera. A background worker runs captures, polls the camera and sends the frames.
	/// There is one link to the camera, so every driver call is made under one lock.
	/// </summary>
	public class PS3Camera : AbstractCamera
	{
		private readonly CameraInfo info;
		private readonly CamBase camera;
		private readonly object cameraLock = new object();
		private readonly Thread worker;
		private volatile bool isStopping;
		private volatile bool isFrozen;
		private volatile bool isCaptureRequested;
		/// <summary>
		/// An int rather than a bool so that Interlocked.Exchange can switch it from 0 to 1
		/// atomically; only the first Dispose call gets past the check.
		/// </summary>
		private int isDisposed;

		public PS3Camera(AbstractCameraInfo cameraInfo)
		{
			this.info = (CameraInfo)cameraInfo;
			this.parametersData = CamBase.initParams(this.info.CameraType);
			// The driver gets the same ParametersData, so the values SetParam stores are the ones
			// the driver's setParam reads.
			this.camera = CamBase.makeCamera(this.info, this.parametersData);
			// These driver calls need no lock because the worker has not started yet.
			this.camera.loadCameraVersionsInfo();
			this.camera.loadParams();
			this.worker = new Thread(new ThreadStart(this.work));
			// A background thread does not keep the process alive if Dispose is never called.
			this.worker.IsBackground = true;
			this.worker.Start();
		}

		public override string CameraName
		{
			get { return this.info.DisplayName; }
		}

		public override string CameraInternalName
		{
			get { return this.info.InternalName; }
		}

		public override void GetCameraInfo(out string cam_model, out string firmware_ver, out string chdk_ver)
		{
			cam_model = this.info.CameraType.ToString();
			firmware_ver = this.camera.camFirmwareVersion;
			chdk_ver = this.camera.camPSmVersion;
		}

		/// <summary>
		/// The worker takes the picture; CaptureCompleted tells the result.
		/// </summary>
		public override void Capture()
		{
			this.isCaptureRequested = true;
		}

		public override void UpdateAeAf()
		{
			lock (this.cameraLock)
			{
				this.camera.updateAeAf();
			}
		}

		public override void FreezePreview(bool freeze)
		{
			this.isFrozen = freeze;
		}

		/// <summary>
		/// Stores the value, a label as its list's code and the zoom as the position, then sends it.
		/// </summary>
		public override void SetParam(ParametersData.ParametersId id, object value)
		{
			ParametersData pd = this.parametersData;
			lock (this.cameraLock)
			{
				switch (id)
				{
					case ParametersData.ParametersId.Zoom_id:
						pd.Zoom_Camera = Convert.ToInt32(value);
						break;
					case ParametersData.ParametersId.FlashMode_id:
						pd.FlashMode_Camera = pd.FlashModeList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.FocusingZone_id:
						pd.FocusingZone_Camera = pd.FocusingZoneList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.ImageQuality_id:
						pd.ImageQuality_Camera = pd.ImageQualityList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.ISOSpeed_id:
						pd.ISOSpeed_Camera = pd.ISOSpeedList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.MeteringType_id:
						pd.MeteringType_Camera = pd.MeteringTypeList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.Resolution_id:
						pd.Resolution_Camera = pd.ResolutionList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.WhiteBalance_id:
						pd.WhiteBalance_Camera = pd.WhiteBalanceList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.RedEyeComp_id:
						pd.RedEyeCorr_Camera = pd.RedEyeCorrList.GetCode((string)value);
						break;
					case ParametersData.ParametersId.RedEyeLamp_id:
						pd.RedEyeLamp_Camera = pd.RedEyeLampList.GetCode((string)value);
						break;
				}
				// Runs in the same lock as the store, so a poll on the worker cannot replace the
				// stored value with updateParams before it is sent.
				this.camera.setParam(id);
			}
		}

		/// <summary>
		/// Stops the worker and raises Disposed, once. The camera stays open for a later opening.
		/// </summary>
		public override void Dispose()
		{
			if (Interlocked.Exchange(ref this.isDisposed, 1) != 0)
			{
				return;
			}
			this.isStopping = true;
			// Dispose is also called from the worker's catch block, and a thread joining itself
			// would block forever.
			if (Thread.CurrentThread != this.worker)
			{
				this.worker.Join();
			}
			this.CallDisposed(this, EventArgs.Empty);
		}

		/// <summary>
		/// One pass every PreviewFrameTimeout. A failure ends the worker: the camera is then lost.
		/// </summary>
		private void work()
		{
			try
			{
				while (!this.isStopping)
				{
					// The deadline is taken before the pass, so the work counts toward the period.
					// With a 100 ms timeout and a 30 ms pass, it sleeps 70 ms; if the pass runs
					// longer, it does not sleep.
					DateTime next = DateTime.Now + this.camera.PreviewFrameTimeout;
					if (this.isCaptureRequested)
					{
						// Cleared before the capture runs, so a Capture call made during it queues
						// one more.
						this.isCaptureRequested = false;
						this.capture();
					}
					this.poll();
					if (!this.isFrozen)
					{
						Bitmap frame;
						lock (this.cameraLock)
						{
							frame = this.camera.convertRawLivePreview(this.camera.getRawLivePreview(), 1f);
						}
						// Raised outside the lock, so handlers do not hold up other threads'
						// driver calls.
						this.CallNewFrame(this, frame, null);
					}
					TimeSpan rest = next - DateTime.Now;
					if (rest > TimeSpan.Zero)
					{
						Thread.Sleep(rest);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Info(string.Format("Camera {0} lost: {1}", this.CameraName, ex.Message));
				this.CameraError = CAMERA_ERROR.FATAL_ERROR;
				this.Dispose();
			}
		}

		private void poll()
		{
			bool isZoomChanged;
			bool isShootPressed;
			lock (this.cameraLock)
			{
				// The zoom is taken before updateParams, so a change made on the camera itself
				// shows up as a difference.
				int zoom = this.parametersData.Zoom_Camera;
				this.camera.updateParams();
				isZoomChanged = zoom != this.parametersData.Zoom_Camera;
				isShootPressed = this.camera.IsShootPressed();
			}
			if (isZoomChanged)
			{
				this.parametersData.CallPropertyChangedByCamera(this, EventArgs.Empty);
			}
			if (isShootPressed)
			{
				this.CallShootPressed(this, EventArgs.Empty);
			}
		}

		private void capture()
		{
			string fileName = null;
			try
			{
				lock (this.cameraLock)
				{
					// The temp folder is passed as the target, and the callback saves the name it
					// receives. If the callback is never called, CaptureCompleted gets a null name
					// with no error.
					CamBase.runContFunc(this.camera.shootAllActions(Path.GetTempPath(),
						delegate(string name) { fileName = name; }));
				}
			}
			catch (Exception ex)
			{
				// The failure is reported through the event rather than thrown, so the worker loop
				// keeps running.
				this.CallCaptureCompleted(null, ex);
				return;
			}
			this.CallCaptureCompleted(fileName, null);
		}
	}
}
