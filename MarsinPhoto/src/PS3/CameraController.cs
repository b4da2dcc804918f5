/*
 * Polls the PTP device manager on a timer and keeps the latest list of supported cameras for
 * CameraList. It compares the device IDs from each poll with those from the previous poll to spot
 * new devices. A new supported model raises NewCameraInit and then, after a pause,
 * NewCameraConnected. A new device whose name contains an older model string raises
 * NewOldCameraConnected, and unknown devices are logged once each.
 */
namespace Mars.inPhoto.PS3
{
	using System;
	using System.Collections.Generic;
	using Mars.Common;

	using Mars.Common.Interfaces;
	using Mars.Common.Logging;
	using System.Threading;
	using System.Timers;

	public class CameraController : ICameraController<ICameraInfo>
	{

		public event EventHandler NewCameraConnected;
		public event EventHandler NewOldCameraConnected;
		public event EventHandler NewCameraInit;

		/// <summary>
		/// Holds the device IDs of both supported and older models from the last poll, and is
		/// swapped for a fresh set at the end of each poll rather than updated.
		/// </summary>
		private System.Collections.Generic.HashSet<string> prevConnectedCamera = new HashSet<string>();

		List<ICameraInfo> currentCameras = new List<ICameraInfo>();

		/// <summary>
		/// This set is never cleared, so each unknown device ID is logged at most once for the
		/// controller's lifetime.
		/// </summary>
		private HashSet<string> unknownDevices = new HashSet<string>();

		public CameraController()
		{
            // The 2000 ms System.Timers.Timer runs cameraList_Timer on a thread-pool thread, so
            // all three events are raised there and not on the constructing thread.
            System.Timers.Timer timer = new System.Timers.Timer(2000);
            timer.Elapsed += new ElapsedEventHandler(cameraList_Timer);
            timer.Enabled = true;
        }

        
		void cameraList_Timer(object sender, ElapsedEventArgs e)
		{
			IntPtr mgrptr = PtpDll.MgrGetDeviceMgr();
			int cnt = PtpDll.MgrGetDevListLength(mgrptr);

			bool needToInit = false;
            bool newOldCamera = false;
            HashSet<string> currentDevicesWithEvent = new HashSet<string>();

			// Rebuilt on every poll and handed out only once filled, so CameraList hands out a
			// snapshot that later polls replace rather than change.
			List<ICameraInfo> cameras = new List<ICameraInfo>();

			for (int i = 0; i < cnt; ++i)
			{
				DeviceInfo di;
				PtpDll.MgrGetDevInfo(mgrptr, i, out di);

                // These names are matched by substring, so "Canon PowerShot SX210 IS" counts as an
                // older model; such names are not in CameraInfo's list, so the device also lands
                // in the catch below, yet its ID still enters the new set.
                string[] oldCameras = { "A480", "SX200", "SX210"};
                
                foreach (string cameraName in oldCameras)
                {
                    if (di.deviceName.Contains(cameraName))
                    {
                        newOldCamera |= !prevConnectedCamera.Contains(di.deviceID);
                        currentDevicesWithEvent.Add(di.deviceID);
                    }
                }

                {

                    CameraInfo cInfo;
                    try
                    {
                        cInfo = new CameraInfo(di);
                        // Need to init if it is a new camera
                        // or device id changed
                        if (!this.prevConnectedCamera.Contains(di.deviceID))
                        {
                            needToInit = true;
                        }
                        currentDevicesWithEvent.Add(di.deviceID);

                        cameras.Add(cInfo);
                    }
                    catch (CameraInfo.UnknownDevice)
                    {
                        if (!this.unknownDevices.Contains(di.deviceID))
                        {
                            this.unknownDevices.Add(di.deviceID);
                            Log.Info(string.Format("Found unknown device: {0}", di.deviceName));
                        }
                    }

                }
            }

			this.prevConnectedCamera = currentDevicesWithEvent;
			this.currentCameras = cameras;

			if (needToInit)
			{
				if (NewCameraInit != null)
					NewCameraInit(this, EventArgs.Empty);
				
				if (NewCameraConnected != null)
                {
                    // Waits five seconds on the timer thread before NewCameraConnected, which
                    // therefore always follows NewCameraInit.
                    Thread.Sleep(5000);
                    NewCameraConnected(this, EventArgs.Empty);
                }
            }

            if (newOldCamera)
            {
                if (NewOldCameraConnected != null)
                {
                    NewOldCameraConnected(this, EventArgs.Empty);
                }
            }
            
			return;
		}

		/// <summary>
		/// Does a one-off scan with the same matching rule, but it touches no controller state,
		/// raises no events and silently skips unknown devices.
		/// </summary>
		public static List<ICameraInfo> getConnectedCameras()
		{
			IntPtr mgrptr = PtpDll.MgrGetDeviceMgr();
			int cnt = PtpDll.MgrGetDevListLength(mgrptr);

			List<ICameraInfo> res = new List<ICameraInfo>();
			for (int i = 0; i < cnt; ++i)
			{

				DeviceInfo di;
				PtpDll.MgrGetDevInfo(mgrptr, i, out di);

				try
				{
					CameraInfo cInfo = new CameraInfo(di);

					res.Add(cInfo);
				}
				catch (CameraInfo.UnknownDevice)
				{

				}

			}
			return res;

		}

		public List<ICameraInfo> CameraList
		{
			get
			{
				return currentCameras;
			}
		}

		/// <summary>
		/// Builds a new PS3Camera on every call; nothing is cached.
		/// </summary>
		public static PS3Camera GetCamera(inPhoto.PSShared.AbstractCameraInfo cameraInfo)
		{
			return new PS3Camera(cameraInfo);
		}
	}
}
