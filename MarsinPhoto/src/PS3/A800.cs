/*
 * Drives one camera model through numbered properties sent over PTP. loadParams reads the zoom and
 * each property into the _Camera fields of the shared parameters object. setParam writes one of
 * those fields back by sending a PSm SetPropCase command through PtpDll.DevPtpAction.
 * initLocParams builds the table of labels and values that those fields are chosen from. Zoom is
 * the only setting not handled as a property: setParam passes it to the base class's zoom routine
 * instead.
 */
using System;
using System.Collections.Generic;
using Mars.Common;
using System.Runtime.InteropServices;
using Mars.inPhoto.PSShared;
using Mars.Common.Logging;
namespace Mars.inPhoto.PS3
{
	internal class A800 : CamBase
	{
		/// <summary>
		/// These property numbers do not follow the order of ParametersId. The switch in setParam
		/// is what maps each id to its number.
		/// </summary>
		private const int flashModeNum = 143;

		private const int focusingZoneNum = 6;

		private const int imageQualityNum = 57;

		private const int isoSpeedNum = 149;

		private const int meteringTypeNum = 157;

		private const int resolutionNum = 222;

		private const int whiteBalanceNum = 272;

		private const int redEyeCorrNum = 220;

		private const int redEyeLampNum = 217;
		/// <summary>
		/// The property numbers above are the ones that loadParams reads and setParam writes.
		/// </summary>
		public A800(CameraInfo info, ParametersData pd) : base(info, pd)
		{
		}

		/// <summary>
		/// Unlike the A495 table, ISO speed and focusing zone each offer only a single Auto entry.
		/// The resolution values also skip 3, so Small is stored as 4 even though it is the fourth
		/// entry.
		/// </summary>
		public static ParametersData initLocParams()
		{
			ParametersData parametersData = new ParametersData();
			parametersData.MeteringTypeList.AddParameter("Evaluative", 0);
			parametersData.MeteringTypeList.AddParameter("Spot", 1);
			parametersData.MeteringTypeList.AddParameter("Center", 2);
			parametersData.ResolutionList.AddParameter("Large (3648x2736)", 0);
			parametersData.ResolutionList.AddParameter("Medium 1 (2816x2112)", 1);
			parametersData.ResolutionList.AddParameter("Medium 2 (1600x1200)", 2);
			parametersData.ResolutionList.AddParameter("Small (640x480)", 4);
			parametersData.ImageQualityList.AddParameter("Superfine", 0);
			parametersData.ImageQualityList.AddParameter("Fine", 1);
			parametersData.ImageQualityList.AddParameter("Normal", 2);
			parametersData.WhiteBalanceList.AddParameter("Auto", 0);
			parametersData.WhiteBalanceList.AddParameter("Day Light", 1);
			parametersData.WhiteBalanceList.AddParameter("Cloudy", 2);
			parametersData.WhiteBalanceList.AddParameter("Tungsten", 3);
			parametersData.WhiteBalanceList.AddParameter("Fluorescent", 4);
			parametersData.WhiteBalanceList.AddParameter("Fluorescent H", 5);
			parametersData.WhiteBalanceList.AddParameter("Custom", 7);
			parametersData.ISOSpeedList.AddParameter("Auto", 0);
			parametersData.FocusingZoneList.AddParameter("Auto", 0);
			parametersData.FlashModeList.AddParameter("Auto", 0);
			parametersData.FlashModeList.AddParameter("On", 1);
			parametersData.FlashModeList.AddParameter("Off", 2);
			parametersData.RedEyeCorrList.AddParameter("Off", 0);
			parametersData.RedEyeCorrList.AddParameter("On", 1);
			parametersData.RedEyeLampList.AddParameter("Off", 0);
			parametersData.RedEyeLampList.AddParameter("On", 1);
			parametersData.MaxZoom = 6;
			return parametersData;
		}
		/// <summary>
		/// Reads the camera's current state into the _Camera fields. Zoom comes from getZoom, and
		/// every other setting comes from readPropety with its matching property number. Only the
		/// _Camera fields are written; the label tables built by initLocParams are not consulted.
		/// </summary>
		public override void loadParams()
		{
			this.parameters.Zoom_Camera = this.getZoom();
			this.parameters.MeteringType_Camera = this.readPropety(meteringTypeNum);
			this.parameters.Resolution_Camera = this.readPropety(resolutionNum);
			this.parameters.ImageQuality_Camera = this.readPropety(imageQualityNum);
			this.parameters.WhiteBalance_Camera = this.readPropety(whiteBalanceNum);
			this.parameters.ISOSpeed_Camera = this.readPropety(isoSpeedNum);
			this.parameters.FocusingZone_Camera = this.readPropety(focusingZoneNum);
			this.parameters.FlashMode_Camera = this.readPropety(flashModeNum);
			this.parameters.RedEyeCorr_Camera = this.readPropety(redEyeCorrNum);
			this.parameters.RedEyeLamp_Camera = this.readPropety(redEyeLampNum);
		}
		public override void setParam(ParametersData.ParametersId id)
		{
			uint param_id = 0;
			int val = 0;
			// Each case picks a property number and the value currently held in the matching
			// _Camera field. A caller therefore sets that field first and then calls setParam with
			// its id.
			switch (id)
			{
			case ParametersData.ParametersId.FlashMode_id:
				param_id = flashModeNum;
				val = this.parameters.FlashMode_Camera;
				break;
			case ParametersData.ParametersId.FocusingZone_id:
				param_id = focusingZoneNum;
				val = this.parameters.FocusingZone_Camera;
				break;
			case ParametersData.ParametersId.ImageQuality_id:
				param_id = imageQualityNum;
				val = this.parameters.ImageQuality_Camera;
				break;
			case ParametersData.ParametersId.ISOSpeed_id:
				param_id = isoSpeedNum;
				val = this.parameters.ISOSpeed_Camera;
				break;
			case ParametersData.ParametersId.MeteringType_id:
				param_id = meteringTypeNum;
				val = this.parameters.MeteringType_Camera;
				break;
			case ParametersData.ParametersId.Resolution_id:
				param_id = resolutionNum;
				val = this.parameters.Resolution_Camera;
				break;
			case ParametersData.ParametersId.WhiteBalance_id:
				param_id = whiteBalanceNum;
				val = this.parameters.WhiteBalance_Camera;
				break;
			// Zoom goes through the base class's zoom routine, run by runContFunc. The early
			// return means no SetPropCase command is sent for it.
			case ParametersData.ParametersId.Zoom_id:
				CamBase.runContFunc(this.setZoomFromParam());
				return;
			case ParametersData.ParametersId.RedEyeComp_id:
				param_id = redEyeCorrNum;
				val = this.parameters.RedEyeCorr_Camera;
				break;
			case ParametersData.ParametersId.RedEyeLamp_id:
				param_id = redEyeLampNum;
				val = this.parameters.RedEyeLamp_Camera;
				break;
			}
			Log.DebugFormat("a800 setParam: {0}, {1}", id, val);
			// The 20-byte unmanaged buffer is handed to DevPtpAction. It is freed right after the
			// call and before the status check, so it is released whether the call succeeds or
			// fails.
			IntPtr param_buf = Marshal.AllocHGlobal(20);
			// The three words are the command, the property number and the new value.
			uint[] inpars = { (uint)Const.PSmCmd.PTP_PSM_SetPropCase, param_id, (uint)val };
			ushort resp;
			// Const.PSmCommad is the operation code that carries the PSm commands. The response
			// code comes back in resp.
			int status = PtpDll.DevPtpAction(this.ptpDevice, 2, Const.PSmCommad, inpars, (uint)inpars.Length, null, 0u, out resp, param_buf, IntPtr.Zero, 0u);
			Marshal.FreeHGlobal(param_buf);
			// DevPtpAction reports failure as 0. The response code from resp goes into the
			// exception message so the caller can see what the camera returned.
			if (status == 0)
			{
				throw new CamBase.CamException(string.Format("setParam failed: code - {0}", resp));
			}
		}
		/// <summary>
		/// Adds nothing of its own and returns the base zoom sequence unchanged.
		/// </summary>
		public override IEnumerable<DateTime> setZoom(uint pos)
		{
			return base.setZoom(pos);
		}
	}
}
