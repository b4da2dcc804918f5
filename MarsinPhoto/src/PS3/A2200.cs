/*
 * Describes one camera model to the shared camera driver. It holds a table of selectable settings,
 * each paired with the raw value the camera expects, and the property numbers used to read and
 * write those settings. CamBase.initParams calls initLocParams to build the ParametersData, and
 * CamBase.makeCamera constructs this class with it. loadParams then fills the *_Camera fields from
 * the device, and setParam pushes one field back after it has changed. Zoom does not use a
 * property write; it goes through the base class's polled zoom routine.
 */
using System;
using System.Collections.Generic;
using Mars.inPhoto.PSShared;

namespace Mars.inPhoto.PS3
{
    class A2200 : CamBase
    {
        /// <summary>
        /// Property numbers for this model. Flash, focusing zone, image quality and ISO match the
        /// numbers written inline in CamBase. Metering, resolution, white balance and both red-eye
        /// properties differ from them, which is why loadParams and setParam are overridden here
        /// instead of inherited.
        /// </summary>
        private const int flashModeNum = 0x8F; // 143
        private const int focusingZoneNum = 0x06;
        private const int imageQualityNum = 0x39; // 57
        private const int isoSpeedNum = 0x95; // 149
        private const int meteringTypeNum = 0x9D; // 157 
        private const int resolutionNum = 0xDE; // 222
        private const int whiteBalanceNum = 0x110; // 272
        private const int redEyeCorrNum = 0xDC;
        private const int redEyeLampNum = 0xD9;

        public A2200(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }

        /// <summary>
        /// Builds the choices offered for this model. The second argument of each AddParameter is
        /// the raw value written to and read back from the camera, not a list position. Gaps are
        /// therefore carried straight through to the device: there is no resolution value 3, no
        /// white balance value 6 and no focusing value 2.
        /// </summary>
        public static ParametersData initLocParams()
        {
            ParametersData d = new ParametersData();
            d.MeteringTypeList.AddParameter("Evaluative", 0);
            d.MeteringTypeList.AddParameter("Spot", 1);
            d.MeteringTypeList.AddParameter("Center", 2);

            d.ResolutionList.AddParameter("Large (3648x2736)", 0);
            d.ResolutionList.AddParameter("Medium 1 (2816x2112)", 1);
            d.ResolutionList.AddParameter("Medium 2 (1600x1200)", 2);
            d.ResolutionList.AddParameter("Small (640x480)", 4);

            d.ImageQualityList.AddParameter("Superfine", 0);
            d.ImageQualityList.AddParameter("Fine", 1);
            d.ImageQualityList.AddParameter("Normal", 2);

            d.WhiteBalanceList.AddParameter("Auto", 0);
            d.WhiteBalanceList.AddParameter("Day Light", 1);
            d.WhiteBalanceList.AddParameter("Cloudy", 2);
            d.WhiteBalanceList.AddParameter("Tungsten", 3);
            d.WhiteBalanceList.AddParameter("Fluorescent", 4);
            d.WhiteBalanceList.AddParameter("Fluorescent H", 5);
            d.WhiteBalanceList.AddParameter("Custom", 7);

            // ISO values are the speed numbers themselves, with 0 standing for automatic.
            d.ISOSpeedList.AddParameter("Auto", 0);
            d.ISOSpeedList.AddParameter("ISO 80", 80);
            d.ISOSpeedList.AddParameter("ISO 100", 100);
            d.ISOSpeedList.AddParameter("ISO 200", 200);
            d.ISOSpeedList.AddParameter("ISO 400", 400);
            d.ISOSpeedList.AddParameter("ISO 800", 800);
            d.ISOSpeedList.AddParameter("ISO 1600", 1600);

            d.FocusingZoneList.AddParameter("Auto", 0);
            d.FocusingZoneList.AddParameter("Macro", 1);
            d.FocusingZoneList.AddParameter("Infinity", 3);

            d.FlashModeList.AddParameter("Auto", 0);
            d.FlashModeList.AddParameter("On", 1);
            d.FlashModeList.AddParameter("Off", 2);

            d.RedEyeCorrList.AddParameter("Off", 0);
            d.RedEyeCorrList.AddParameter("On", 1);

            d.RedEyeLampList.AddParameter("Off", 0);
            d.RedEyeLampList.AddParameter("On", 1);

            // Upper bound for the zoom setting on this model.
            d.MaxZoom = 6;
            return d;
        }

        /// <summary>
        /// Reads each setting from the camera into its *_Camera field. Each readPropety is a
        /// separate PTP round trip that throws CamException on failure, so a failure partway
        /// through leaves earlier fields updated and later ones unchanged.
        /// </summary>
        public override void loadParams()
        {
            parameters.Zoom_Camera = getZoom();
            parameters.MeteringType_Camera = readPropety(meteringTypeNum);
            parameters.Resolution_Camera = readPropety(resolutionNum);
            parameters.ImageQuality_Camera = readPropety(imageQualityNum);
            parameters.WhiteBalance_Camera = readPropety(whiteBalanceNum);
            parameters.ISOSpeed_Camera = readPropety(isoSpeedNum);
            parameters.FocusingZone_Camera = readPropety(focusingZoneNum);
            parameters.FlashMode_Camera = readPropety(flashModeNum);
            parameters.RedEyeCorr_Camera = readPropety(redEyeCorrNum);
            parameters.RedEyeLamp_Camera = readPropety(redEyeLampNum);
        }

        /// <summary>
        /// Writes the one setting named by id, taking its value from the matching *_Camera field,
        /// so callers set that field first. Zoom drives the base zoom iterator to completion with
        /// runContFunc, which blocks until the camera reports the zoom finished or the poll limit
        /// throws. Any id not listed leaves property 0 and value 0, which are still sent.
        /// </summary>
        public override void setParam(ParametersData.ParametersId id)
        {
            uint param_id = 0;
            int val = 0;
            switch (id)
            {
                case ParametersData.ParametersId.FlashMode_id:
                    param_id = flashModeNum;
                    val = parameters.FlashMode_Camera;
                    break;
                case ParametersData.ParametersId.FocusingZone_id:
                    param_id = focusingZoneNum;
                    val = parameters.FocusingZone_Camera;
                    break;
                case ParametersData.ParametersId.ImageQuality_id:
                    param_id = imageQualityNum;
                    val = parameters.ImageQuality_Camera;
                    break;
                case ParametersData.ParametersId.ISOSpeed_id:
                    param_id = isoSpeedNum;
                    val = parameters.ISOSpeed_Camera;
                    break;
                case ParametersData.ParametersId.MeteringType_id:
                    param_id = meteringTypeNum;
                    val = parameters.MeteringType_Camera;
                    break;
                case ParametersData.ParametersId.Resolution_id:
                    param_id = resolutionNum;
                    val = parameters.Resolution_Camera;
                    break;
                case ParametersData.ParametersId.WhiteBalance_id:
                    param_id = whiteBalanceNum;
                    val = parameters.WhiteBalance_Camera;
                    break;
                case ParametersData.ParametersId.Zoom_id:
                    runContFunc(setZoomFromParam());
                    return;
                case ParametersData.ParametersId.RedEyeComp_id:
                    param_id = redEyeCorrNum;
                    val = parameters.RedEyeCorr_Camera;
                    break;
                case ParametersData.ParametersId.RedEyeLamp_id:
                    param_id = redEyeLampNum;
                    val = parameters.RedEyeLamp_Camera;
                    break;
            }
            Mars.Common.Logging.Log.DebugFormat("a2200 setParam: {0}, {1}", id, val);
            // A negative field value becomes a large unsigned number through this cast.
            setParamLow(param_id, (uint)val);
        }

        /// <summary>
        /// Sends one vendor SetPropCase sub-command with the property number and value as
        /// parameters and no data phase. The 20-byte buffer receives the five 32-bit response
        /// parameters. It is freed before the status check, so a failed call does not keep it. A
        /// status of 0 means failure, and the PTP response code goes into the exception.
        /// </summary>
        protected void setParamLow(uint param_id, uint val)
        {
            UInt16 resp;
            IntPtr param_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(20);
            UInt32[] inpars = { (uint)Const.PSmCmd.PTP_PSM_SetPropCase, param_id, val};
            int status = PtpDll.DevPtpAction(ptpDevice, 2, Const.PSmCommad,
                inpars, (UInt32)inpars.Length, null, 0, out resp, param_buf, IntPtr.Zero, 0);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(param_buf);
            if (status == 0)
            {
                throw new CamException(string.Format("setParam failed: code - {0}", resp));
            }
        }

        /// <summary>
        /// Behaves the same as the base. Because it is an iterator, nothing is sent until the
        /// returned sequence is enumerated.
        /// </summary>
        public override IEnumerable<DateTime> setZoom(uint pos)
        {
            return base.setZoom(pos);
        }
    }
}
