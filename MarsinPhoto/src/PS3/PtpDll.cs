using System;
using System.Runtime.InteropServices;

namespace Mars.inPhoto.PS3
{
    /// <summary>
    /// One device as the native library lists it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string deviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string deviceName;
    }

    /// <summary>
    /// The native camera library. Functions returning int give 0 on failure.
    /// </summary>
    public static class PtpDll
    {
        private const string LibraryName = "PtpDll.dll";

        [DllImport(LibraryName)]
        public static extern IntPtr MgrGetDeviceMgr();

        [DllImport(LibraryName)]
        public static extern int MgrGetDevListLength(IntPtr mgr);

        [DllImport(LibraryName)]
        public static extern int MgrGetDevInfo(IntPtr mgr, int index, out DeviceInfo info);

        [DllImport(LibraryName)]
        public static extern IntPtr DevOpenDevice(ref DeviceInfo info);

        /// <summary>
        /// Runs one PTP operation. direction is 1 when data comes back into dataBuf and 2 when no
        /// data comes back; respParams receives the five 32-bit response words.
        /// </summary>
        [DllImport(LibraryName)]
        public static extern int DevPtpAction(IntPtr device, int direction, ushort operation,
            uint[] parameters, uint parameterCount, byte[] sendData, uint sendSize,
            out ushort responseCode, IntPtr respParams, IntPtr dataBuf, uint dataBufSize);

        [DllImport(LibraryName)]
        public static extern int DevDownloadAndRemoveLatestFile(IntPtr device, string path);
    }
}
