/*
 * Adapts the shared camera base to one camera model. initLocParams builds a table that pairs each
 * setting's label with the number that stands for it, and sets MaxZoom to 6. convertRawLivePreview
 * crops the frame decoded by the base class. The constructor only forwards its camera info and
 * parameter table to CamBase.
 */
using System.Drawing;
using Mars.Common;
using Mars.inPhoto.PSShared;
namespace Mars.inPhoto.PS3
{
	internal class A495 : CamBase
	{
		public A495(CameraInfo info, ParametersData pd) : base(info, pd)
		{
		}

		/// <summary>
		/// The numbers passed to AddParameter are not contiguous. White balance skips 6, and
		/// focusing zone uses 0, 1, 3 and 5. So an entry's value cannot be worked out from its
		/// position in the list, and entries must keep the numbers given here.
		/// </summary>
		public static ParametersData initLocParams()
		{
			ParametersData parametersData = new ParametersData();
			parametersData.MeteringTypeList.AddParameter("Evaluative", 0);
			parametersData.MeteringTypeList.AddParameter("Spot", 1);
			parametersData.MeteringTypeList.AddParameter("Center", 2);
			parametersData.ResolutionList.AddParameter("Large (3648x2736)", 0);
			parametersData.ResolutionList.AddParameter("Medium 1 (2816x2112)", 1);
			parametersData.ResolutionList.AddParameter("Medium 2 (2272x1704)", 2);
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
			parametersData.MaxZoom = 6;
			return parametersData;
		}
		/// <summary>
		/// Lets the base class decode the raw buffer, then draws the result onto a bitmap with the
		/// same width and pixel format but one row shorter. Drawing at the origin clips the bottom
		/// row, so a 320x240 frame comes back as 320x239. The base bitmap is disposed here and only
		/// the new one is returned, so the caller owns the result and must dispose it.
		/// </summary>
		public override Bitmap convertRawLivePreview(byte[] screen_buffer, float pic_size_factor)
		{
			Bitmap bitmap = base.convertRawLivePreview(screen_buffer, pic_size_factor);
			Bitmap trimmed = new Bitmap(bitmap.Width, bitmap.Height - 1, bitmap.PixelFormat);
			Graphics graphics = Graphics.FromImage(trimmed);
			graphics.DrawImage(bitmap, 0, 0);
			graphics.Dispose();
			bitmap.Dispose();
			return trimmed;
		}
	}
}
