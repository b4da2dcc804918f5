namespace Mars.LiveController.Interfaces
{
	using System.Drawing;

	public delegate void NewFrameEventHandler<TInfo, TImageInfo>(ICamera<TInfo, TImageInfo> sender, Bitmap frame, TImageInfo imageInfo);
	public delegate void PlayingStartedEventHandler<TInfo, TImageInfo>(ICamera<TInfo, TImageInfo> sender);
	public delegate void PlayingFinishedEventHandler<TInfo, TImageInfo>(ICamera<TInfo, TImageInfo> sender);

	/// <summary>
	/// A live source of frames.
	/// </summary>
	public interface ICamera<TInfo, TImageInfo>
	{
		event NewFrameEventHandler<TInfo, TImageInfo> NewFrame;
		event PlayingStartedEventHandler<TInfo, TImageInfo> PlayingStarted;
		event PlayingFinishedEventHandler<TInfo, TImageInfo> PlayingFinished;

		void Init(TInfo info);
		void Start();
		void Stop();

		bool IsRunning { get; set; }
		bool ControlRecPause { get; set; }
	}

	/// <summary>
	/// What is known of a frame besides its pixels.
	/// </summary>
	public class ImageInfo
	{
	}
}
