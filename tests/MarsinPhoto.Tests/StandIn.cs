/*
 * Points the camera library at per-run temp files through environment variables, then lets tests
 * write device lists and button presses into those files, open cameras through the controller or
 * the driver factory, and wait for events. Parallel test runs are off because every test shares
 * these files.
 */
using System;
using System.IO;
using System.Threading;
using Mars.inPhoto.PS3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MarsinPhoto.Tests
{
    /// <summary>
    /// Points the stand-in camera library at this run's devices and keys files. A camera's state
    /// lives as long as the test process, so each test uses device ids of its own.
    /// </summary>
    internal static class StandIn
    {
        /// <summary>
        /// The Guid suffix keeps each run's files apart from other runs in the temp folder.
        /// </summary>
        private static readonly string devicesFile = Path.Combine(Path.GetTempPath(), "ptpdll-devices-" + Guid.NewGuid());
        private static readonly string keysFile = Path.Combine(Path.GetTempPath(), "ptpdll-keys-" + Guid.NewGuid());

        /// <summary>
        /// Runs before any member is first used, so the variables are set before Plug or Open.
        /// </summary>
        static StandIn()
        {
            Environment.SetEnvironmentVariable("PTPDLL_DEVICES", devicesFile);
            Environment.SetEnvironmentVariable("PTPDLL_KEYS", keysFile);
        }

        /// <summary>
        /// Replaces the whole file, so only the devices listed in this call stay plugged.
        /// </summary>
        public static void Plug(params string[] lines)
        {
            File.WriteAllLines(devicesFile, lines);
        }

        public static void Press(Const.PSmButtons button)
        {
            // Writes the button's integer value and overwrites any earlier press.
            File.WriteAllText(keysFile, ((int)button).ToString());
        }

        public static CameraInfo Info(string id, string name)
        {
            return new CameraInfo(new DeviceInfo { deviceID = id, deviceName = name });
        }

        public static PS3Camera Open(string id, string name)
        {
            // Unplugs every other device and plugs only this one, as "id name", before the
            // controller looks it up.
            Plug(id + " " + name);
            return CameraController.GetCamera(Info(id, name));
        }

        public static CamBase Driver(string id, string name)
        {
            CameraInfo info = Info(id, name);
            // Builds the driver directly from the info's camera type rather than through the
            // controller.
            return CamBase.makeCamera(info, CamBase.initParams(info.CameraType));
        }

        public static void Await(ManualResetEventSlim raised)
        {
            // Fails the test if the event is not set within 15 seconds.
            Assert.True(raised.Wait(TimeSpan.FromSeconds(15)), "the event was not raised");
        }
    }
}
