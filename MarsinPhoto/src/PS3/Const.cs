/*
 * Collects the numeric codes used to talk to the camera over PTP: button and event values, PSm
 * sub-commands and PTP operation codes.
 */
using Mars.Common;
namespace Mars.inPhoto.PS3
{
	public class Const
	{
		/// <summary>
		/// Each value is a distinct power of two, with RIGHT taking 2 implicitly, so several
		/// buttons can share one bit mask.
		/// </summary>
		public enum PSmButtons
		{
			LEFT = 1,
			RIGHT,
			UP = 4,
			DOWN = 8,
			SHOOT_HALF = 16,
			SHOOT_FULL = 32,
			ZOOM_IN = 64,
			ZOOM_OUT = 128,
			SET = 256,
			VIDEO = 512,
			MENU = 1024
		}

		/// <summary>
		/// Members without a value continue from the one before, so SetPropCase is 130, GetZoom 131
		/// and SetZoom 132.
		/// </summary>
		public enum PSmCmd : uint
		{
			PTP_PSM_GetPropCase = 129u,
			PTP_PSM_SetPropCase,
			PTP_PSM_GetZoom,
			PTP_PSM_SetZoom,
			PTP_PSM_Exit_From_PTP_Mode = 135u,
			PTP_PSM_Disable_Shutdown = 137u,
			PTP_PSM_Shoot = 147u,
			PTP_PSM_UpdateAEAF = 148u,
			PTP_PSM_Set_Rec_Mode = 139u,
			PTP_PSM_DisableKbd = 143u,
			PTP_PSM_GetPSmVersion = 145u,
			PTP_PSM_GetCamVersion = 146u,
			PTP_PSM_GetEvents = 149u
		}

		public enum PSmEvent
		{
			EVENT_SHOOT_STARTED = 1,
			EVENT_SHOOT_FINISHED,
			EVENT_ZOOM_PROCESSING = 4,
			EVENT_ZOOM_FINISHED = 8,
			EVENT_KEYS_CHANGED = 16
		}

		public const ushort PSmCommad = 39321;

		public const ushort PTP_CHDK_GetVideoSettings = 11;

		public const ushort PTP_CHDK_GetMemory = 1;

		public const ushort PTP_OC_GetStorageIDs = 4100;

		public const ushort PTP_OC_GetObjectHandles = 4103;

		public const ushort PTP_OC_GetObjectInfo = 4104;

		public const ushort PTP_OC_GetObject = 4105;

		public const ushort PTP_OC_DeleteObject = 4107;
	}
}
