/*
 * A plain holder for a camera's shown name and internal identifier.
 */
namespace Mars.inPhoto.PSShared
{
	using Mars.Common.Interfaces;

	public class AbstractCameraInfo : ICameraInfo
	{
		public string DisplayName  {get; set;}
		public string InternalName { get; set; }
	}
}
