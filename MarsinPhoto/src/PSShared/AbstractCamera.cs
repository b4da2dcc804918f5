/*
 * Serves as the base class for camera drivers. Subclasses supply the capture, parameter and
 * preview operations and raise the shared events through the protected Call helpers, because a C#
 * event can only be invoked from the class that declares it.
 */
namespace Mars.inPhoto.PSShared
{
	using System;
	using System.Drawing;

	using Mars.Common.Interfaces;
	using Mars.LiveController.Interfaces;

	public abstract class AbstractCamera : ICamera<AbstractCameraInfo, ImageInfo>, IDisposable
	{
		public abstract void Capture();
		public abstract string CameraName { get; }
		public abstract string CameraInternalName { get; }
		public abstract void Dispose();

		public abstract void UpdateAeAf();
		public abstract void SetParam(ParametersData.ParametersId id, object value);
		public abstract void FreezePreview(bool freeze);
		public abstract void GetCameraInfo(out string cam_model, out string firmware_ver, out string chdk_ver);

		public delegate void CaptureCompletedEventHandler(string fileName, Exception error);

		public event CaptureCompletedEventHandler CaptureCompleted;
		/// <summary>
		/// Each Call helper checks for subscribers first, so raising an event that has no handlers
		/// does nothing.
		/// </summary>
		protected void CallCaptureCompleted(string fileName, Exception error)
		{
			if (this.CaptureCompleted != null)
			{
				this.CaptureCompleted(fileName, error);
			}
		}

		public event EventHandler Disposed;
		protected void CallDisposed(object sender, EventArgs e)
		{
			if (this.Disposed != null)
			{
				this.Disposed(sender, e);
			}
		}

		public event EventHandler ShootButtonPressed;
		protected void CallShootPressed(object sender, EventArgs e)
		{
			if (this.ShootButtonPressed != null)
			{
				this.ShootButtonPressed(sender, e);
			}
		}

		public enum CAMERA_ERROR
		{
			/// <summary>
			/// VOID is zero, the enum default, so CameraError reads VOID until a subclass sets it.
			/// </summary>
			VOID = 0x00,
			FATAL_ERROR = 0x01,
			INCORRECT_MODE = 0x02,
			NOT_ENOUGH_DISK_SPACE = 0x03,
		}

		public CAMERA_ERROR CameraError { get; protected set; }
		public ParametersData parametersData { get; protected set; }

		#region ICamera Members

		public event NewFrameEventHandler<AbstractCameraInfo, ImageInfo> NewFrame;
		public event PlayingStartedEventHandler<AbstractCameraInfo, ImageInfo> PlayingStarted;
		public event PlayingFinishedEventHandler<AbstractCameraInfo, ImageInfo> PlayingFinished;

		/// <summary>
		/// Init, Start and Stop do nothing here and are not virtual, and none of them changes
		/// IsRunning, which only outside code or a subclass sets.
		/// </summary>
		public void Init(AbstractCameraInfo info)
		{
		}

		public void Start()
		{
        }
		public void Stop()
		{
        }

		public bool IsRunning { get; set; }
		public bool ControlRecPause { get; set; }

		/// <summary>
		/// NewFrame is the only ICamera event given a raise helper; PlayingStarted and
		/// PlayingFinished have none in this class.
		/// </summary>
		protected void CallNewFrame(ICamera<AbstractCameraInfo, ImageInfo> sender, Bitmap frame, ImageInfo imageInfo)
		{
			if (this.NewFrame != null)
			{
				this.NewFrame(sender, frame, imageInfo);
			}
		}
		#endregion
	}
}
