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
            // The A2200's options, with this sensor's picture sizes under the same codes.
            ParametersData d = A2200.initLocParams();
            d.ResolutionList = new ParametersData.ParameterList();
            d.ResolutionList.AddParameter("Large (4320x3240)", 0);
            d.ResolutionList.AddParameter("Medium 1 (3072x2304)", 1);
            d.ResolutionList.AddParameter("Medium 2 (1600x1200)", 2);
            d.ResolutionList.AddParameter("Small (640x480)", 4);

            d.MaxZoom = 12;
            return d;
        }
    }
}
