namespace Mars.inPhoto.PSShared
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A model's option lists and the camera's current raw values. Each list pairs the labels shown
	/// to the user with the codes the camera takes, and each *_Gui member is the label of the
	/// matching *_Camera code.
	/// </summary>
	public class ParametersData
	{
		public enum ParametersId
		{
			FlashMode_id,
			FocusingZone_id,
			ImageQuality_id,
			ISOSpeed_id,
			MeteringType_id,
			Resolution_id,
			WhiteBalance_id,
			Zoom_id,
			RedEyeComp_id,
			RedEyeLamp_id
		}

		/// <summary>
		/// Labels in the order they were added, each with its camera code.
		/// </summary>
		public class ParameterList
		{
			private readonly List<string> labels = new List<string>();
			private readonly List<int> codes = new List<int>();

			public void AddParameter(string label, int code)
			{
				this.labels.Add(label);
				this.codes.Add(code);
			}

			public List<string> AllParameters
			{
				get { return new List<string>(this.labels); }
			}

			public int GetCode(string label)
			{
				return this.codes[this.labels.IndexOf(label)];
			}

			/// <summary>
			/// Null when the list has no label for the code.
			/// </summary>
			public string GetLabel(int code)
			{
				int index = this.codes.IndexOf(code);
				return (index >= 0) ? this.labels[index] : null;
			}
		}

		public ParameterList MeteringTypeList { get; } = new ParameterList();
		public ParameterList ResolutionList { get; set; } = new ParameterList();
		public ParameterList ImageQualityList { get; } = new ParameterList();
		public ParameterList WhiteBalanceList { get; } = new ParameterList();
		public ParameterList ISOSpeedList { get; } = new ParameterList();
		public ParameterList FocusingZoneList { get; } = new ParameterList();
		public ParameterList FlashModeList { get; } = new ParameterList();
		public ParameterList RedEyeCorrList { get; } = new ParameterList();
		public ParameterList RedEyeLampList { get; } = new ParameterList();

		public int MaxZoom { get; set; }

		public int Zoom_Camera { get; set; }
		public int FlashMode_Camera { get; set; }
		public int FocusingZone_Camera { get; set; }
		public int ImageQuality_Camera { get; set; }
		public int ISOSpeed_Camera { get; set; }
		public int MeteringType_Camera { get; set; }
		public int Resolution_Camera { get; set; }
		public int WhiteBalance_Camera { get; set; }
		public int RedEyeCorr_Camera { get; set; }
		public int RedEyeLamp_Camera { get; set; }

		public int Zoom_Gui
		{
			get { return this.Zoom_Camera; }
		}

		public string ImageQuality_Gui
		{
			get { return this.ImageQualityList.GetLabel(this.ImageQuality_Camera); }
		}

		public string WhiteBalance_Gui
		{
			get { return this.WhiteBalanceList.GetLabel(this.WhiteBalance_Camera); }
		}

		public string FlashMode_Gui
		{
			get { return this.FlashModeList.GetLabel(this.FlashMode_Camera); }
		}

		public string Resolution_Gui
		{
			get { return this.ResolutionList.GetLabel(this.Resolution_Camera); }
		}

		public string RedEyeLamp_Gui
		{
			get { return this.RedEyeLampList.GetLabel(this.RedEyeLamp_Camera); }
		}

		/// <summary>
		/// Raised when the camera itself changed a value, on the thread that noticed it.
		/// </summary>
		public event EventHandler PropertyChangedByCamera;
		public void CallPropertyChangedByCamera(object sender, EventArgs e)
		{
			if (this.PropertyChangedByCamera != null)
			{
				this.PropertyChangedByCamera(sender, e);
			}
		}
	}
}
