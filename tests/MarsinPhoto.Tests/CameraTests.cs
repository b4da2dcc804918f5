/*
 * Drives the camera controller and PS3 cameras against devices set up through StandIn. The tests
 * check discovery, per-model settings, zoom, preview frames, capture, the shoot button and the
 * loss of a device. Events raised on other threads are awaited with ManualResetEventSlim through
 * StandIn.Await. Settings are checked in two ways: through a newly opened camera's parametersData,
 * and through the raw property numbers that a CamBase driver for the same device id reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Mars.Common.Interfaces;
using Mars.inPhoto.PS3;
using Mars.inPhoto.PSShared;
using Xunit;

namespace MarsinPhoto.Tests
{
    public class CameraTests
    {
        [Fact]
        public void ControllerFindsSupportedCamerasAndTellsOfOldModels()
        {
            // Each entry is a device id followed by its device name; only find1 is expected in the
            // list, with exactly one old-model report overall.
            StandIn.Plug("find1 Canon PowerShot A800", "find2 Nikon Coolpix P100", "find3 Canon PowerShot SX200 IS");
            ManualResetEventSlim init = new ManualResetEventSlim(), connected = new ManualResetEventSlim(), old = new ManualResetEventSlim();
            CameraController controller = new CameraController();
            controller.NewCameraInit += (s, e) => init.Set();
            controller.NewCameraConnected += (s, e) => connected.Set();
            int oldReports = 0;
            // Interlocked, because the handler runs on the controller's thread while the test
            // reads the count.
            controller.NewOldCameraConnected += (s, e) => { Interlocked.Increment(ref oldReports); old.Set(); };

            StandIn.Await(connected);
            StandIn.Await(old);

            Assert.True(init.IsSet);
            // InternalName carries the device id, and DisplayName carries the device name.
            Assert.Equal(new[] { "find1" }, controller.CameraList.Select(c => c.InternalName));
            Assert.Equal(new[] { "Canon PowerShot A800" }, CameraController.getConnectedCameras().Select(c => c.DisplayName));

            // The old model stays connected over a few more polls and is reported once, and the
            // list read meanwhile is never one that a poll is still filling.
            Stopwatch watch = Stopwatch.StartNew();
            // Reads the list on every pass for five seconds while the controller keeps polling.
            while (watch.ElapsedMilliseconds < 5000)
            {
                Assert.Single(controller.CameraList);
            }
            // Volatile.Read gives the latest value written by the handler's thread.
            Assert.Equal(1, Volatile.Read(ref oldReports));
        }

        [Theory]
        [InlineData("Canon PowerShot A495", 220, 218)]
        [InlineData("Canon PowerShot SX130 IS", 220, 218)]
        [InlineData("Canon PowerShot A800", 222, 220)]
        [InlineData("Canon PowerShot A2200", 222, 220)]
        [InlineData("Canon PowerShot SX150 IS", 222, 220)]
        public void SettingsStayOnTheCameraUnderTheModelsPropertyNumbers(string name, uint resolutionNum, uint redEyeCorrNum)
        {
            // The name's hash gives each model its own device id across the cases.
            string id = "set-" + name.GetHashCode();
            // Settings are made on one camera and checked after it is disposed, through a new
            // camera on the same id, so they must be held by the device rather than by the first
            // object.
            using (PS3Camera camera = StandIn.Open(id, name))
            {
                string model, firmware, psm;
                camera.GetCameraInfo(out model, out firmware, out psm);
                // Every model reports the same firmware and PSm strings; the reported model only
                // has to be a substring of the device name.
                Assert.Equal(new[] { "GM1.00E", "PSm 1.3" }, new[] { firmware, psm });
                Assert.Contains(model, name);

                camera.SetParam(ParametersData.ParametersId.Resolution_id, "Small (640x480)");
                camera.SetParam(ParametersData.ParametersId.WhiteBalance_id, "Custom");
                // Small (640x480) has code 4, Custom white balance code 7 and red-eye On code 1,
                // as the asserts below expect.
                camera.SetParam(ParametersData.ParametersId.RedEyeComp_id, "On");
            }

            using (PS3Camera again = CameraController.GetCamera(StandIn.Info(id, name)))
            {
                Assert.Equal("Small (640x480)", again.parametersData.Resolution_Gui);
                Assert.Equal(7, again.parametersData.WhiteBalance_Camera);
                Assert.Equal(1, again.parametersData.RedEyeCorr_Camera);
            }
            // The driver reads raw property numbers: the A495 and SX130 keep resolution at 220 and
            // red-eye correction at 218, and the other three models use 222 and 220.
            CamBase driver = StandIn.Driver(id, name);
            Assert.Equal(4, driver.readPropety(resolutionNum));
            Assert.Equal(1, driver.readPropety(redEyeCorrNum));
        }

        [Fact]
        public void ZoomFollowsSetParamAndTheCamerasLever()
        {
            using (PS3Camera camera = StandIn.Open("zoom1", "Canon PowerShot SX150 IS"))
            {
                ManualResetEventSlim changed = new ManualResetEventSlim();
                // Zoom is set by step number, not by label; 11 is within the SX150's maximum of
                // 12.
                camera.SetParam(ParametersData.ParametersId.Zoom_id, 11);
                Assert.Equal(11, StandIn.Driver("zoom1", "Canon PowerShot SX150 IS").getZoom());

                // Subscribed after SetParam, so only changes noticed afterwards set the flag.
                camera.parametersData.PropertyChangedByCamera += (s, e) => changed.Set();
                StandIn.Press(Const.PSmButtons.ZOOM_IN);
                StandIn.Await(changed);
                // One ZOOM_IN press takes the zoom from 11 to 12, the SX150's top step.
                Assert.Equal(12, camera.parametersData.Zoom_Camera);
            }
        }

        [Theory]
        [InlineData("Canon PowerShot A2200", 240)]
        [InlineData("Canon PowerShot A495", 239)]
        public void PreviewFramesComeAt320By240(string name, int height)
        {
            // The id includes the height, so the two cases use different devices.
            using (PS3Camera camera = StandIn.Open("frame-" + height, name))
            {
                ManualResetEventSlim arrived = new ManualResetEventSlim();
                Bitmap frame = null;
                // The handler runs off the test thread; frame is read only after Await returns on
                // the flag the handler sets.
                camera.NewFrame += (sender, bitmap, info) => { Assert.Same(camera, sender); frame = bitmap; arrived.Set(); };
                StandIn.Await(arrived);
                // A2200 frames are 320x240, and A495 frames are one line shorter at 320x239.
                Assert.Equal(new Size(320, height), frame.Size);
            }
        }

        [Fact]
        public void PreviewDecodesSignedChromaAndMoves()
        {
            StandIn.Plug("yuv1 Canon PowerShot A800");
            CamBase driver = StandIn.Driver("yuv1", "Canon PowerShot A800");
            // Two successive raw previews must differ, which shows the live image keeps changing.
            byte[] first = driver.getRawLivePreview();
            Assert.NotEqual(first, driver.getRawLivePreview());

            byte[] known = new byte[first.Length];
            // Fills every 6-byte group with 224 at offsets 0 and 2 and 100 elsewhere, so all
            // pixels decode alike and the centre pixel (160, 120) can be checked against fixed RGB
            // values.
            for (int i = 0; i < known.Length; i += 6)
            {
                known[i] = 224;
                known[i + 2] = 224;
                known[i + 1] = known[i + 3] = known[i + 4] = known[i + 5] = 100;
            }
            Color pixel = driver.convertRawLivePreview(known, 1f).GetPixel(160, 120);
            Assert.Equal(new[] { 55, 134, 43 }, new[] { (int)pixel.R, pixel.G, pixel.B });
        }

        [Fact]
        public void CaptureDownloadsThePictureOnce()
        {
            using (PS3Camera camera = StandIn.Open("shot1", "Canon PowerShot A495"))
            {
                ManualResetEventSlim completed = new ManualResetEventSlim();
                string file = null;
                Exception error = null;
                camera.CaptureCompleted += (name, e) => { file = name; error = e; completed.Set(); };
                // Capture returns before the picture arrives; CaptureCompleted later carries
                // either the file name or the error.
                camera.Capture();
                StandIn.Await(completed);

                Assert.Null(error);
                // Opening the file as a Bitmap proves it is a whole 640x480 image; the test then
                // deletes it.
                using (Bitmap picture = new Bitmap(file))
                {
                    Assert.Equal(new Size(640, 480), picture.Size);
                }
                File.Delete(file);
            }
            CamBase driver = StandIn.Driver("shot1", "Canon PowerShot A495");
            // A second download from the same device throws CamException, which shows the capture
            // removed the file from the camera.
            Assert.Throws<CamBase.CamException>(() => driver.DownloadAndRemoveLatestFileWIA(Path.GetTempFileName()));
        }

        [Fact]
        public void ShootButtonIsReported()
        {
            using (PS3Camera camera = StandIn.Open("button1", "Canon PowerShot A2200"))
            {
                ManualResetEventSlim pressed = new ManualResetEventSlim();
                camera.ShootButtonPressed += (s, e) => pressed.Set();
                // A press of the device's full shoot button must reach ShootButtonPressed.
                StandIn.Press(Const.PSmButtons.SHOOT_FULL);
                StandIn.Await(pressed);
            }
        }

        [Fact]
        public void UnpluggedCameraStopsWithAFatalError()
        {
            // Not in a using block, because the camera is expected to dispose itself.
            PS3Camera camera = StandIn.Open("gone1", "Canon PowerShot SX130 IS");
            ManualResetEventSlim disposed = new ManualResetEventSlim();
            int frames = 0;
            camera.Disposed += (s, e) => disposed.Set();
            camera.NewFrame += (s, f, i) => frames++;

            // Plug with no arguments leaves no device connected.
            StandIn.Plug();
            StandIn.Await(disposed);
            // Frames are counted at disposal and again 300 ms later; equal counts show no frame
            // arrives after the fatal error.
            int seen = frames;
            Thread.Sleep(300);

            Assert.Equal(AbstractCamera.CAMERA_ERROR.FATAL_ERROR, camera.CameraError);
            Assert.Equal(seen, frames);
        }
    }
}
