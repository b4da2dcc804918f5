using System.Runtime.InteropServices;

namespace Mars.inPhoto.PS3
{
    /// <summary>
    /// Live frame geometry as the camera reports it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoSettings
    {
        public uint live_image_width;
        public uint live_image_height;
        public uint live_image_buffer_width;
        public uint bitmap_height;
    }
}
