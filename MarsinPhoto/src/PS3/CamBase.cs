/*
 * Drives a camera over PTP through the native PtpDll wrapper. It uses both standard PTP operations
 * and a vendor command channel (PSmCommad) whose first parameter is a sub-command. Most methods
 * follow one pattern: allocate a 20-byte response-parameter buffer and, when reading, a data
 * buffer; call DevPtpAction; copy out what is needed; free the buffers; then throw CamException if
 * the status was 0. Slow operations (shoot, setZoom) are iterators that send a command and then
 * poll loadEvents, which sets shared finished flags; each yielded time tells runContFunc how long
 * to sleep before the next poll. Live preview takes two steps: getRawLivePreview fetches a frame
 * and caches the video settings that convertRawLivePreview later relies on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Mars.inPhoto.PSShared;

namespace Mars.inPhoto.PS3
{
    public class CamBase
    {
        /// <summary>
        /// Native handle from DevOpenDevice, opened in the constructor and passed to each native
        /// call below.
        /// </summary>
        protected IntPtr ptpDevice;
        /// <summary>
        /// videoSettings is a cache refreshed by getRawLivePreview when it is missing or older than
        /// three seconds; prevVideoSettingsUpdate records when it was last fetched.
        /// </summary>
        protected DateTime prevVideoSettingsUpdate;
        protected VideoSettings videoSettings;
        /// <summary>
        /// Flags set only by loadEvents. The two finished flags are cleared at the start of shoot
        /// and setZoom, and isShootPressed is cleared when read by IsShootPressed.
        /// </summary>
        protected bool isShootFinished;
        protected bool isZoomFinished;
        protected bool isShootPressed;

        public ParametersData parameters { get; protected set; }
        public string camPSmVersion { get; protected set; }
        public string camFirmwareVersion { get; protected set; }

        /// <summary>
        /// Fixed at 80 ms regardless of model.
        /// </summary>
        public TimeSpan PreviewFrameTimeout
        {
            get { return TimeSpan.FromMilliseconds(80); }
        }

        /// <summary>
        /// Maximum number of event polls in setZoom. At about 100 ms per poll, 100 polls allow
        /// roughly ten seconds.
        /// </summary>
        protected int zoomTimeout = 100;

        /// <summary>
        /// Opens the device immediately, passing the device info by ref through a local copy.
        /// </summary>
        protected CamBase(CameraInfo info, ParametersData pd)
        {
            DeviceInfo devInfo = info.DeviceInf;
            ptpDevice = PtpDll.DevOpenDevice(ref devInfo);
            parameters = pd;
        }

        /// <summary>
        /// This factory and initParams switch on the same camera types, so both must be extended
        /// together when a model is added. An unknown type throws CamException.
        /// </summary>
        public static CamBase makeCamera(CameraInfo info, ParametersData pd)
        {
            switch (info.CameraType)
            {
                case CameraInfo.CameraTypes.A495:
                    return new A495(info, pd);
                case CameraInfo.CameraTypes.SX130:
                    return new SX130(info, pd);
                case CameraInfo.CameraTypes.A800:
                    return new A800(info, pd);
                case CameraInfo.CameraTypes.SX150:
                    return new SX150(info, pd);
                case CameraInfo.CameraTypes.A2200:
                    return new A2200(info, pd);
                default:
                    throw new CamException("Unknown camera type");
            }
        }

        public static ParametersData initParams(CameraInfo.CameraTypes camType)
        {
            switch (camType)
            {
                case CameraInfo.CameraTypes.A495:
                    return A495.initLocParams();
                case CameraInfo.CameraTypes.SX130:
                    return SX130.initLocParams();
                case CameraInfo.CameraTypes.A800:
                    return A800.initLocParams();
                case CameraInfo.CameraTypes.SX150:
                    return SX150.initLocParams();
                case CameraInfo.CameraTypes.A2200:
                    return A2200.initLocParams();
                default:
                    throw new CamException("Unknown camera type");
            }
        }

        /// <summary>
        /// Returns the first storage id. A PTP array begins with a 32-bit element count, so ids[0]
        /// is the count and ids[1] is the first id. Data is copied out before the status is
        /// checked, but a failed call still throws.
        /// </summary>
        protected uint getStorageIds()
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 256;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PTP_OC_GetStorageIDs, null, 0, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            int[] ids = new int[2];
            Marshal.Copy(data_buf, ids, 0, 2);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("getStorageIds failed: code - {0}", resp));
            }
            return (uint)ids[1];
        }

        /// <summary>
        /// Lists object handles on the first storage. The reply is a count followed by the handles,
        /// read into a 5120-word buffer. A count of 5120 or more throws, because the count plus the
        /// handles would not fit. Example: raw {3, 10, 11, 12, ...} yields {10, 11, 12}.
        /// getStorageIds runs first and can throw on its own.
        /// </summary>
        protected uint[] getObjectHandles()
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int maxCount = 5120;
            int dataSize = 4 * maxCount;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { getStorageIds(), 0, 0 };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PTP_OC_GetObjectHandles, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            int[] raw = new int[maxCount];
            Marshal.Copy(data_buf, raw, 0, maxCount);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("getObjectHandles failed: code - {0}", resp));
            }
            if (raw[0] >= maxCount)
            {
                throw new CamException("getObjectHandles failed: to many objects");
            }
            uint[] handles = new uint[raw[0]];
            for (int i = 0; i < raw[0]; i++)
            {
                handles[i] = (uint)raw[i + 1];
            }
            return handles;
        }

        /// <summary>
        /// Reads a PTP string: one byte holding the character count, including the terminating
        /// null, followed by 16-bit characters. Only the low byte of each character is kept, so
        /// text outside ASCII is not preserved. Example: count 4 with A, B, C, null gives "ABC".
        /// len returns the count so callers can step past the string.
        /// </summary>
        protected string decodeString(IntPtr data, int offset, out int len)
        {
            len = Marshal.ReadByte(data, offset);
            if (len > 255)
            {
                len = 255;
            }
            byte[] chars = new byte[len + 1];
            chars[len] = 0;
            for (int i = 0; i < len; i++)
            {
                chars[i] = Marshal.ReadByte(data, offset + 1 + i * 2);
            }
            string str = System.Text.Encoding.ASCII.GetString(chars);
            // new char[1] holds a single '\0', so this strips the null characters from both ends.
            str = str.Trim(new char[1]);
            return str;
        }

        /// <summary>
        /// Reads size, file name and capture date from the PTP ObjectInfo dataset. Offset 8 holds
        /// the compressed object size and offset 52 the file name. The capture date string follows
        /// the name at 52 + 1 + 2 × nameLen; for example, a name count of 13 puts it at 79. On
        /// failure the data buffer is freed before throwing.
        /// </summary>
        protected FileInfo getObjectInfo(uint objHandle)
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 524288;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { objHandle };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PTP_OC_GetObjectInfo, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            if (status == 0)
            {
                Marshal.FreeHGlobal(data_buf);
                throw new CamException(string.Format("getObjectInfo failed: code - {0}", resp));
            }
            int sizeOffset = 8;
            int fileSize = Marshal.ReadInt32(data_buf, sizeOffset);
            int nameOffset = 52;
            int nameLen = 0;
            string fileName = decodeString(data_buf, nameOffset, out nameLen);
            int dateLen;
            string captureDate = decodeString(data_buf, nameOffset + nameLen * 2 + 1, out dateLen);
            Marshal.FreeHGlobal(data_buf);
            FileInfo fi;
            fi.handle = objHandle;
            fi.fileName = fileName;
            fi.fileSize = fileSize;
            fi.captureDate = captureDate;
            return fi;
        }

        /// <summary>
        /// Hands both the download and the removal to a single native call; a return of 0 throws.
        /// </summary>
        public void DownloadAndRemoveLatestFileWIA(string outputFileName)
        {
            Mars.Common.Logging.Log.Info("Download and remove latest file with WIA");
            if (PtpDll.DevDownloadAndRemoveLatestFile(ptpDevice, outputFileName) == 0)
            {
                throw new CamException("downloadAndRemoveLatestFileWIA failed");
            }
        }

        /// <summary>
        /// Sends PTP DeleteObject for one handle with no data phase. The second parameter, 0, is
        /// the object format code.
        /// </summary>
        private void removeFile(uint handle)
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            UInt32[] inpars = { handle, 0 };
            int status = PtpDll.DevPtpAction(ptpDevice, 2, Const.PTP_OC_DeleteObject, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, IntPtr.Zero, 0);
            Marshal.FreeHGlobal(param_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("removeFile failed: code - {0}", resp));
            }
        }

        /// <summary>
        /// Iterator, so nothing is sent until enumeration starts. The shoot command goes out on the
        /// first MoveNext. Each later step polls events and yields a time 100 ms ahead, so
        /// runContFunc waits about 100 ms between polls. The loop ends only when loadEvents sees
        /// the shoot-finished bit; there is no poll limit.
        /// </summary>
        public IEnumerable<DateTime> shoot()
        {
            // Cleared before sending so that a flag left true by an earlier shot does not end this
            // loop at once.
            isShootFinished = false;
            int[] pars;
            psmNoDataCommand(Const.PSmCmd.PTP_PSM_Shoot, out pars);
            while (true)
            {
                loadEvents();
                if (isShootFinished)
                {
                    break;
                }
                yield return DateTime.Now + new TimeSpan(0, 0, 0, 0, 100);
            }
        }

        /// <summary>
        /// Shoots, then downloads the result to a new GUID-named path inside imgDirPath, with no
        /// extension added, and hands that path to setFileName. The callback runs only after the
        /// download succeeds, because a failed download throws first.
        /// </summary>
        public virtual IEnumerable<DateTime> shootAllActions(string imgDirPath, Action<string> setFileName)
        {
            Mars.Common.Logging.Log.Debug("Shoot start...");
            foreach (DateTime dt in shoot())
            {
                yield return dt;
            }
            Mars.Common.Logging.Log.Debug("Shoot on camera complite. Begin download...");
            string fileName = System.IO.Path.Combine(imgDirPath, Guid.NewGuid().ToString());
            DownloadAndRemoveLatestFileWIA(fileName);
            setFileName(fileName);
        }

        /// <summary>
        /// Uses the same iterator pattern as shoot, but polling stops after zoomTimeout attempts.
        /// If the finish flag is seen on a poll, the loop breaks with i below zoomTimeout. Only
        /// running out of polls leaves i equal to zoomTimeout, which throws. The command-status
        /// exception also surfaces on the first MoveNext.
        /// </summary>
        public virtual IEnumerable<DateTime> setZoom(uint pos)
        {
            isZoomFinished = false;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            UInt32[] inpars = { (uint)Const.PSmCmd.PTP_PSM_SetZoom, pos };
            UInt16 resp;
            int status = PtpDll.DevPtpAction(ptpDevice, 2, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, IntPtr.Zero, 0);
            Marshal.FreeHGlobal(param_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("setZoom failed: code - {0}", resp));
            }
            int i = 0;
            while (i < zoomTimeout)
            {
                loadEvents();
                if (isZoomFinished)
                {
                    break;
                }
                yield return DateTime.Now + new TimeSpan(0, 0, 0, 0, 100);
                i++;
            }
            if (i == zoomTimeout)
            {
                throw new CamException("setZoom timeout");
            }
        }

        /// <summary>
        /// Reads Zoom_Camera when enumeration starts, not when this method is called.
        /// </summary>
        public IEnumerable<DateTime> setZoomFromParam()
        {
            uint pos = (uint)parameters.Zoom_Camera;
            foreach (DateTime d in setZoom(pos))
            {
                yield return d;
            }
        }

        /// <summary>
        /// Default property numbers are written inline here; models whose numbers differ override
        /// this method. The value comes from the matching *_Camera field. Zoom is driven
        /// synchronously through runContFunc and returns without a property write. Any id not
        /// listed sends property 0 with value 0.
        /// </summary>
        public virtual void setParam(ParametersData.ParametersId id)
        {
            uint param_id = 0;
            int val = 0;
            switch (id)
            {
                case ParametersData.ParametersId.FlashMode_id:
                    param_id = 143;
                    val = parameters.FlashMode_Camera;
                    break;
                case ParametersData.ParametersId.FocusingZone_id:
                    param_id = 6;
                    val = parameters.FocusingZone_Camera;
                    break;
                case ParametersData.ParametersId.ImageQuality_id:
                    param_id = 57;
                    val = parameters.ImageQuality_Camera;
                    break;
                case ParametersData.ParametersId.ISOSpeed_id:
                    param_id = 149;
                    val = parameters.ISOSpeed_Camera;
                    break;
                case ParametersData.ParametersId.MeteringType_id:
                    param_id = 155;
                    val = parameters.MeteringType_Camera;
                    break;
                case ParametersData.ParametersId.Resolution_id:
                    param_id = 220;
                    val = parameters.Resolution_Camera;
                    break;
                case ParametersData.ParametersId.WhiteBalance_id:
                    param_id = 270;
                    val = parameters.WhiteBalance_Camera;
                    break;
                case ParametersData.ParametersId.Zoom_id:
                    runContFunc(setZoomFromParam());
                    return;
                case ParametersData.ParametersId.RedEyeComp_id:
                    param_id = 218;
                    val = parameters.RedEyeCorr_Camera;
                    break;
                case ParametersData.ParametersId.RedEyeLamp_id:
                    param_id = 215;
                    val = parameters.RedEyeLamp_Camera;
                    break;
            }
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            // Sub-command, property number and value, sent with no data phase.
            UInt32[] inpars = { (uint)Const.PSmCmd.PTP_PSM_SetPropCase, param_id, (uint)val };
            int status = PtpDll.DevPtpAction(ptpDevice, 2, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, IntPtr.Zero, 0);
            Marshal.FreeHGlobal(param_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("setParam failed: code - {0}", resp));
            }
        }

        /// <summary>
        /// Reads each property into its *_Camera field, then the zoom position. A failing read
        /// throws and leaves the remaining fields as they were.
        /// </summary>
        public virtual void loadParams()
        {
            parameters.FlashMode_Camera = readPropety(143);
            parameters.FocusingZone_Camera = readPropety(6);
            parameters.ImageQuality_Camera = readPropety(57);
            parameters.ISOSpeed_Camera = readPropety(149);
            parameters.MeteringType_Camera = readPropety(155);
            parameters.Resolution_Camera = readPropety(220);
            parameters.WhiteBalance_Camera = readPropety(270);
            parameters.RedEyeCorr_Camera = readPropety(218);
            parameters.RedEyeLamp_Camera = readPropety(215);
            parameters.Zoom_Camera = getZoom();
        }

        public virtual void waitForRec()
        {
            Mars.Common.Logging.Log.Info("rec waiting not implemented");
        }

        /// <summary>
        /// Both strings come from vendor sub-commands through loadStringCmd. A failure on the first
        /// throws and leaves the second unset.
        /// </summary>
        public void loadCameraVersionsInfo()
        {
            camPSmVersion = loadStringCmd(Const.PSmCmd.PTP_PSM_GetPSmVersion);
            camFirmwareVersion = loadStringCmd(Const.PSmCmd.PTP_PSM_GetCamVersion);
        }

        /// <summary>
        /// Sends a vendor sub-command that returns a null-terminated ANSI string in its data phase,
        /// read from a 1024-byte buffer.
        /// </summary>
        protected string loadStringCmd(Const.PSmCmd cmd)
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 1024;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { (uint)cmd };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            string str = Marshal.PtrToStringAnsi(data_buf);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("loadStringCmd failed: code - {0}", resp));
            }
            return str;
        }

        /// <summary>
        /// Returns the first 32-bit word of the GetZoom reply as the zoom position.
        /// </summary>
        public virtual int getZoom()
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 256;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { (uint)Const.PSmCmd.PTP_PSM_GetZoom };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            int[] zoom = new int[1];
            Marshal.Copy(data_buf, zoom, 0, 1);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("getZoom failed: code - {0}", resp));
            }
            return zoom[0];
        }

        /// <summary>
        /// Polls pending camera events. The reply holds two 32-bit words: word 0 is a bitmask of
        /// event types, and word 1 is a bitmask of buttons, consulted only when the keys-changed
        /// bit is set. The shoot and zoom finish bits set their flags, and a full shutter press
        /// sets isShootPressed. Other buttons are only logged. This method only sets flags and
        /// never clears them.
        /// </summary>
        protected void loadEvents()
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 256;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { (uint)Const.PSmCmd.PTP_PSM_GetEvents };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            int[] events = new int[2];
            Marshal.Copy(data_buf, events, 0, 2);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("loadEvents failed: code - {0}", resp));
            }
            if ((events[0] & (int)Const.PSmEvent.EVENT_SHOOT_FINISHED) > 0)
            {
                isShootFinished = true;
            }
            if ((events[0] & (int)Const.PSmEvent.EVENT_ZOOM_FINISHED) > 0)
            {
                isZoomFinished = true;
            }
            if ((events[0] & (int)Const.PSmEvent.EVENT_KEYS_CHANGED) > 0)
            {
                if ((events[1] & (int)Const.PSmButtons.LEFT) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: LEFT");
                }
                if ((events[1] & (int)Const.PSmButtons.RIGHT) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: RIGHT");
                }
                if ((events[1] & (int)Const.PSmButtons.UP) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: UP");
                }
                if ((events[1] & (int)Const.PSmButtons.DOWN) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: DOWN");
                }
                if ((events[1] & (int)Const.PSmButtons.SHOOT_HALF) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: SHOOT_HALF");
                }
                if ((events[1] & (int)Const.PSmButtons.SHOOT_FULL) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: SHOOT_FULL");
                    isShootPressed = true;
                }
                if ((events[1] & (int)Const.PSmButtons.ZOOM_IN) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: ZOOM_IN");
                }
                if ((events[1] & (int)Const.PSmButtons.ZOOM_OUT) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: ZOOM_OUT");
                }
                if ((events[1] & (int)Const.PSmButtons.SET) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: SET");
                }
                if ((events[1] & (int)Const.PSmButtons.VIDEO) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: VIDEO");
                }
                if ((events[1] & (int)Const.PSmButtons.MENU) > 0)
                {
                    Mars.Common.Logging.Log.Info("Camera button: MENU");
                }
            }
        }

        /// <summary>
        /// Read-and-clear, so each press recorded by loadEvents is reported once. Presses are only
        /// recorded while something keeps calling loadEvents, such as updateParams.
        /// </summary>
        public bool IsShootPressed()
        {
            bool pressed = isShootPressed;
            isShootPressed = false;
            return pressed;
        }

        public void updateAeAf()
        {
            int[] pars;
            psmNoDataCommand(Const.PSmCmd.PTP_PSM_UpdateAEAF, out pars);
        }

        /// <summary>
        /// Polling events here is what records button presses for IsShootPressed; the zoom field is
        /// then refreshed from the camera.
        /// </summary>
        public virtual void updateParams()
        {
            loadEvents();
            parameters.Zoom_Camera = getZoom();
        }

        /// <summary>
        /// Sends a vendor sub-command with no data phase and returns the five 32-bit response
        /// parameters that fill the 20-byte buffer. They are copied before the status check, so
        /// pars is already set when a failure throws.
        /// </summary>
        protected void psmNoDataCommand(Const.PSmCmd cmd, out int[] pars)
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            UInt32[] inpars = { (uint)cmd };
            int status = PtpDll.DevPtpAction(ptpDevice, 2, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, IntPtr.Zero, 0);
            pars = new int[5];
            Marshal.Copy(param_buf, pars, 0, 5);
            Marshal.FreeHGlobal(param_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("psmNoDataCommand action failed: cmd - {0}, code - {1}", cmd, resp));
            }
        }

        /// <summary>
        /// Reads one property through the vendor GetPropCase sub-command and returns the first
        /// 32-bit word of the reply. The third parameter is passed as 1.
        /// </summary>
        public int readPropety(uint propId)
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 256;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { (uint)Const.PSmCmd.PTP_PSM_GetPropCase, propId, 1 };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            int[] value = new int[1];
            Marshal.Copy(data_buf, value, 0, 1);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("readPropety failed: propId - {0}, code - {1}", propId, resp));
            }
            return value[0];
        }

        /// <summary>
        /// Runs an iterator to completion on the calling thread. Each yielded time is a deadline,
        /// and the loop sleeps in 50 ms steps until it passes. A 100 ms deadline therefore costs
        /// two or three sleeps, and a past deadline costs none. Exceptions from the iterator, such
        /// as a zoom timeout, propagate to the caller.
        /// </summary>
        public static void runContFunc(IEnumerable<DateTime> f)
        {
            IEnumerator<DateTime> en = f.GetEnumerator();
            while (en.MoveNext())
            {
                DateTime until = en.Current;
                while (DateTime.Now < until)
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Reads the video settings block and maps it onto VideoSettings with PtrToStructure, so
        /// the struct layout must match the bytes the camera sends.
        /// </summary>
        protected VideoSettings getVideoSettings()
        {
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            int dataSize = 2048;
            IntPtr data_buf = Marshal.AllocHGlobal(dataSize);
            UInt32[] inpars = { Const.PTP_CHDK_GetVideoSettings };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, (UInt32)dataSize);
            Marshal.FreeHGlobal(param_buf);
            VideoSettings vs = (VideoSettings)Marshal.PtrToStructure(data_buf, typeof(VideoSettings));
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("getVideoSettings failed: code - {0}", resp));
            }
            return vs;
        }

        /// <summary>
        /// Returns one raw preview frame. Each group of 4 pixels takes 6 bytes, so the size is
        /// buffer width × height × 6 / 4; for example, 720 × 240 gives 259200 bytes. The data
        /// buffer has 256 bytes of headroom beyond that, and only imageSize bytes are copied out.
        /// </summary>
        public byte[] getRawLivePreview()
        {
            // Refresh the cached settings when absent or older than three seconds.
            // convertRawLivePreview reads this cache, so this method must run before it.
            if (videoSettings == null || DateTime.Now - prevVideoSettingsUpdate > TimeSpan.FromSeconds(3))
            {
                videoSettings = getVideoSettings();
                prevVideoSettingsUpdate = DateTime.Now;
            }
            UInt16 resp;
            IntPtr param_buf = Marshal.AllocHGlobal(20);
            uint imageSize = videoSettings.live_image_buffer_width * videoSettings.live_image_height * 6 / 4;
            uint dataSize = imageSize + 256;
            IntPtr data_buf = Marshal.AllocHGlobal((int)dataSize);
            UInt32[] inpars = { Const.PTP_CHDK_GetMemory, 0, imageSize };
            int status = PtpDll.DevPtpAction(ptpDevice, 1, Const.PSmCommad, inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, data_buf, dataSize);
            Marshal.FreeHGlobal(param_buf);
            byte[] image = new byte[imageSize];
            Marshal.Copy(data_buf, image, 0, (int)imageSize);
            Marshal.FreeHGlobal(data_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("getRawLivePreview failed: code - {0}", resp));
            }
            return image;
        }

        /// <summary>
        /// Clamps an int into 0..255; for example, -5 becomes 0 and 300 becomes 255.
        /// </summary>
        protected byte clip(int x)
        {
            if (x > 255)
            {
                x = 255;
            }
            if (x < 0)
            {
                x = 0;
            }
            return (byte)x;
        }

        /// <summary>
        /// Converts one YUV sample to three bytes using 12-bit fixed point. The coefficients are
        /// scaled by 4096 (7258/4096 ≈ 1.772, 5743/4096 ≈ 1.402), and adding 2048 rounds before the
        /// shift. Bytes are written in blue, green, red order, which is the memory order of
        /// Format24bppRgb. Example: y 100 with u and v 0 gives 100, 100, 100.
        /// </summary>
        protected unsafe void yuvToRgb(uint y, int u, int v, byte* p)
        {
            int luma = (int)y << 12;
            // Chroma bytes are signed: the sbyte cast maps 128..255 onto -128..-1, so 0xF0 becomes
            // -16.
            u = (sbyte)u;
            v = (sbyte)v;
            *p++ = clip((luma + u * 7258 + 2048) >> 12);
            *p++ = clip((luma - u * 1411 - v * 2925 + 2048) >> 12);
            *p++ = clip((luma + v * 5743 + 2048) >> 12);
        }

        /// <summary>
        /// Unpacks the raw frame into a 24-bit bitmap, then scales it. Each 6-byte group is read as
        /// U, Y, V, Y, Y, Y. The four pixels share the U at offset 0 and the V at offset 2, and
        /// take their luma from offsets 1, 3, 4 and 5. The inner loop advances 4 columns and 6
        /// source bytes at a time. It uses the cached videoSettings, so getRawLivePreview must have
        /// been called first.
        /// </summary>
        public virtual unsafe Bitmap convertRawLivePreview(byte[] screen_buffer, float pic_size_factor)
        {
            VideoSettings vs = videoSettings;
            Bitmap bmp = new Bitmap((int)vs.live_image_width, (int)vs.live_image_height, PixelFormat.Format24bppRgb);
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData bmpData = bmp.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte* scan0 = (byte*)bmpData.Scan0.ToPointer();
            int src = 0;
            for (int row = 0; row < vs.live_image_height; row++)
            {
                byte* dst = scan0 + row * bmpData.Stride;
                for (int col = 0; col < vs.live_image_buffer_width; col += 4)
                {
                    yuvToRgb(screen_buffer[src + 1], screen_buffer[src], screen_buffer[src + 2], dst);
                    dst += 3;
                    yuvToRgb(screen_buffer[src + 3], screen_buffer[src], screen_buffer[src + 2], dst);
                    dst += 3;
                    yuvToRgb(screen_buffer[src + 4], screen_buffer[src], screen_buffer[src + 2], dst);
                    dst += 3;
                    yuvToRgb(screen_buffer[src + 5], screen_buffer[src], screen_buffer[src + 2], dst);
                    dst += 3;
                    src += 6;
                }
            }
            bmp.UnlockBits(bmpData);
            // Output is 4:3 at bitmap_height scaled by pic_size_factor; for example, height 240
            // with factor 0.5 gives 160 × 120.
            int width = (int)Math.Round(vs.bitmap_height * 1.33333333 * pic_size_factor);
            int height = (int)(vs.bitmap_height * pic_size_factor);
            Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(result);
            g.DrawImage(bmp, 0, 0, result.Width, result.Height);
            g.Dispose();
            bmp.Dispose();
            return result;
        }

        /// <summary>
        /// Thrown by the device calls in this class, with the PTP response code in the message
        /// where one exists.
        /// </summary>
        public class CamException : Mars.Common.Exeptions.MarsException
        {
            public CamException(string msg)
                : base(msg)
            {
            }
        }

        /// <summary>
        /// Orders FileInfo values by file name using the default string comparer.
        /// </summary>
        protected class FileNameComparer : IComparer<FileInfo>
        {
            public int Compare(FileInfo a, FileInfo b)
            {
                return Comparer<string>.Default.Compare(a.fileName, b.fileName);
            }
        }

        /// <summary>
        /// Values filled by getObjectInfo: the handle, the decoded name, the compressed size and
        /// the capture date string.
        /// </summary>
        protected struct FileInfo
        {
            public uint handle;
            public string fileName;
            public int fileSize;
            public string captureDate;
        }
    }
}
