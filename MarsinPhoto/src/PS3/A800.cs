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
		/// The property numbers above are the same ones passed to readPropety in loadParams and
		/// written in setParam. Keep all three in step when one changes.
		/// </summary>
		public A800(CameraInfo info, ParametersData pd) : base(info, pd)
		{
		}

		public static ParametersData initLocParams()
		{
			ParametersData parametersData = new ParametersData();
			parametersData.MeteringTypeList.AddParameter("Evaluative", 0);
			parametersData.MeteringTypeList.AddParameter("Spot", 1);
			parametersData.MeteringTypeList.AddParameter("Center", 2);
			parametersData.ResolutionList.AddParameter("Large (3648x2736)", 0);
			parametersData.ResolutionList.AddParameter("Medium 1 (2816x2112)", 1);
			parametersData.ResolutionList.AddParameter("Medium 2 (1600x1200)", 2);
			// Code 3 is skipped on this model, so Small stays at 4 rather than 3.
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
			// This model exposes only Auto for ISO and for focus zone.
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
		/// Reads each setting from the camera into the matching *_Camera field. Zoom is read
		/// through getZoom rather than as a property.
		/// </summary>
		public override void loadParams()
		{
			this.parameters.Zoom_Camera = this.getZoom();
			this.parameters.MeteringType_Camera = this.readPropety(157u);
			this.parameters.Resolution_Camera = this.readPropety(222u);
			this.parameters.ImageQuality_Camera = this.readPropety(57u);
			this.parameters.WhiteBalance_Camera = this.readPropety(272u);
			this.parameters.ISOSpeed_Camera = this.readPropety(149u);
			this.parameters.FocusingZone_Camera = this.readPropety(6u);
			this.parameters.FlashMode_Camera = this.readPropety(143u);
			this.parameters.RedEyeCorr_Camera = this.readPropety(220u);
			this.parameters.RedEyeLamp_Camera = this.readPropety(217u);
		}
		/// <summary>
		/// Writes one setting to the camera. Zoom goes through the continuation-based zoom path and
		/// returns early, so no property command is sent for it.
		/// </summary>
		public override void setParam(ParametersData.ParametersId id)
		{
			uint num = 0u;
			int num2 = 0;
			switch (id)
			{
			case ParametersData.ParametersId.FlashMode_id:
				num = 143u;
				num2 = this.parameters.FlashMode_Camera;
				break;
			case ParametersData.ParametersId.FocusingZone_id:
				num = 6u;
				num2 = this.parameters.FocusingZone_Camera;
				break;
			case ParametersData.ParametersId.ImageQuality_id:
				num = 57u;
				num2 = this.parameters.ImageQuality_Camera;
				break;
			case ParametersData.ParametersId.ISOSpeed_id:
				num = 149u;
				num2 = this.parameters.ISOSpeed_Camera;
				break;
			case ParametersData.ParametersId.MeteringType_id:
				num = 157u;
				num2 = this.parameters.MeteringType_Camera;
				break;
			case ParametersData.ParametersId.Resolution_id:
				num = 222u;
				num2 = this.parameters.Resolution_Camera;
				break;
			case ParametersData.ParametersId.WhiteBalance_id:
				num = 272u;
				num2 = this.parameters.WhiteBalance_Camera;
				break;
			case ParametersData.ParametersId.Zoom_id:
				CamBase.runContFunc(this.setZoomFromParam());
				return;
			case ParametersData.ParametersId.RedEyeComp_id:
				num = 220u;
				num2 = this.parameters.RedEyeCorr_Camera;
				break;
			case ParametersData.ParametersId.RedEyeLamp_id:
				num = 217u;
				num2 = this.parameters.RedEyeLamp_Camera;
				break;
			}
			Log.DebugFormat("a800 setParam: {0}, {1}", new object[]
			{
				id,
				num2
			});
			IntPtr intPtr = Marshal.AllocHGlobal(20);
			uint[] array = new uint[3];
			// 130 is PTP_PSM_SetPropCase. The three words are the command, the property number and
			// the new value.
			array[0] = 130u;
			array[1] = num;
			array[2] = (uint)num2;
			uint[] aCommands = array;
			ushort num3;
			// 39321 is Const.PSmCommad, the operation code that carries the PSm commands. The
			// response code comes back in num3.
			int num4 = PtpDll.DevPtpAction(this.ptpDevice, 2, 39321, aCommands, (uint)aCommands.Length, null, 0u, out num3, intPtr, IntPtr.Zero, 0u);
			// The 20-byte buffer is freed on every path before the result is checked, so the throw
			// below leaks nothing.
			Marshal.FreeHGlobal(intPtr);
			// A zero return means the action failed, and the camera's response code is put in the
			// exception text.
			if (num4 == 0)
			{
				throw new CamBase.CamException(string.Format("setParam failed: code - {0}", num3));
			}
		}
		public override IEnumerable<DateTime> setZoom(uint pos)
		{
			return base.setZoom(pos);
		}
	}
}
