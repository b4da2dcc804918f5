using Mars.inPhoto.PSShared;

namespace Mars.inPhoto.PS3
{
    /// <summary>
    /// Of A2200's generation, so it keeps A2200's property numbers; a 14-megapixel sensor and a
    /// 12-step zoom.
    /// </summary>
    class SX150 : A2200
    {
        public SX150(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }

        public static new ParametersData initLocParams()
        {
            ParametersData d = new ParametersData();
            d.MeteringTypeList.AddParameter("Evaluative", 0);
            d.MeteringTypeList.AddParameter("Spot", 1);
            d.MeteringTypeList.AddParameter("Center", 2);

            d.ResolutionList.AddParameter("Large (4320x3240)", 0);
            d.ResolutionList.AddParameter("Medium 1 (3072x2304)", 1);
            d.ResolutionList.AddParameter("Medium 2 (1600x1200)", 2);
            // As on the A2200, value 3 is skipped.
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

            d.MaxZoom = 12;
            return d;
        }
    }
}
