/*
 * Gives a camera a name to show and a separate internal name.
 */
namespace Mars.Common.Interfaces
{
	public interface ICameraInfo
	{
		string DisplayName { get; }
		string InternalName { get; }
	}
}
