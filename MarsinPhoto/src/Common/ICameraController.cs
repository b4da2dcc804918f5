namespace Mars.Common.Interfaces
{
	using System.Collections.Generic;

	/// <summary>
	/// Finds connected cameras; CameraList holds those found on the last search.
	/// </summary>
	public interface ICameraController<T>
	{
		List<T> CameraList { get; }
	}
}
