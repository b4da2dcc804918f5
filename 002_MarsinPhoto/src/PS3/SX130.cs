using Mars.inPhoto.PSShared;
namespace Mars.inPhoto.PS3
{
	/// <summary>
	/// Of A495's generation: the base property numbers, with a 12-megapixel sensor and a 12-step
	/// zoom.
	/// </summary>
	internal class SX130 : CamBase
	{
		public SX130(CameraInfo info, ParametersData pd) : base(info, pd)
		{
		}

		public static ParametersData initLocParams()
		{
			ParametersData parametersData = new ParametersData();
			parametersData.MeteringTypeList.AddParameter("Evaluative", 0);
			parametersData.MeteringTypeList.AddParameter("Spot", 1);
			parametersData.MeteringTypeList.AddParameter("Center", 2);
			parametersData.ResolutionList.AddParameter("Large (4000x3000)", 0);
			parametersData.ResolutionList.AddParameter("Medium 1 (3264x2448)", 1);
			parametersData.ResolutionList.AddParameter("Medium 2 (2592x1944)", 2);
			parametersData.ResolutionList.AddParameter("Medium 3 (1600x1200)", 3);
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
			// As on the A495, code 6 is not offered.
			parametersData.WhiteBalanceList.AddParameter("Custom", 7);
			parametersData.ISOSpeedList.AddParameter("Auto", 0);
			parametersData.ISOSpeedList.AddParameter("ISO 80", 80);
			parametersData.ISOSpeedList.AddParameter("ISO 100", 100);
			parametersData.ISOSpeedList.AddParameter("ISO 200", 200);
			parametersData.ISOSpeedList.AddParameter("ISO 400", 400);
			parametersData.ISOSpeedList.AddParameter("ISO 800", 800);
			parametersData.ISOSpeedList.AddParameter("ISO 1600", 1600);
			parametersData.FocusingZoneList.AddParameter("Normal", 0);
			parametersData.FocusingZoneList.AddParameter("Macro", 1);
			parametersData.FocusingZoneList.AddParameter("Infinity", 3);
			parametersData.FocusingZoneList.AddParameter("Super Macro", 5);
			parametersData.FlashModeList.AddParameter("Auto", 0);
			parametersData.FlashModeList.AddParameter("On", 1);
			parametersData.FlashModeList.AddParameter("Off", 2);
			parametersData.RedEyeCorrList.AddParameter("Off", 0);
			parametersData.RedEyeCorrList.AddParameter("On", 1);
			parametersData.RedEyeLampList.AddParameter("Off", 0);
			parametersData.RedEyeLampList.AddParameter("On", 1);
			parametersData.MaxZoom = 12;
			return parametersData;
		}
	}
}
