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
			// The A495's options, with this sensor's picture sizes under the same codes.
			ParametersData parametersData = A495.initLocParams();
			parametersData.ResolutionList = new ParametersData.ParameterList();
			parametersData.ResolutionList.AddParameter("Large (4000x3000)", 0);
			parametersData.ResolutionList.AddParameter("Medium 1 (3264x2448)", 1);
			parametersData.ResolutionList.AddParameter("Medium 2 (2592x1944)", 2);
			parametersData.ResolutionList.AddParameter("Medium 3 (1600x1200)", 3);
			parametersData.ResolutionList.AddParameter("Small (640x480)", 4);
			parametersData.MaxZoom = 12;
			return parametersData;
		}
	}
}
