/*
 * Checks the settings window and the progress message against cameras opened through StandIn. The
 * window is filled from the camera in SetCamera and sends each user choice to the camera. It
 * narrows the image qualities by resolution, follows changes reported through
 * PropertyChangedByCamera, and stops following a camera once that camera is disposed. Results are
 * read back as raw property numbers through a CamBase driver on the same device id.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mars.inPhoto.PS.Gui;
using Mars.inPhoto.PS.Gui.Controls;
using Mars.inPhoto.PS3;
using Mars.inPhoto.PSShared;
using Xunit;

namespace MarsinPhoto.Tests
{
    public class GuiTests
    {
        private static T Find<T>(Control form, string name) where T : Control
        {
            // Searches nested controls by name; Single fails the test if the name is missing or
            // repeated.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static string[] Items(ComboBox comboBox)
        {
            // Gives the item texts in list order, so they compare directly with a ParameterList's
            // labels.
            return comboBox.Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        [Fact]
        public void SettingsWindowShowsTheCameraAndSendsTheUsersChoices()
        {
            using (PS3Camera camera = StandIn.Open("form1", "Canon PowerShot SX130 IS"))
            using (ParametersFormId form = new ParametersFormId())
            {
                // Set before SetCamera, so the form must take the camera's current values rather
                // than defaults.
                camera.SetParam(ParametersData.ParametersId.WhiteBalance_id, "Cloudy");
                camera.SetParam(ParametersData.ParametersId.Zoom_id, 5);
                form.SetCamera(camera);
                ComboBox resolution = Find<ComboBox>(form, "cbResolution");
                TrackBar zoom = Find<TrackBar>(form, "tbZoom");

                Assert.Equal(camera.parametersData.ResolutionList.AllParameters, Items(resolution));
                Assert.Equal(new[] { "Auto", "Day Light", "Cloudy", "Tungsten", "Fluorescent", "Fluorescent H", "Custom" }, Items(Find<ComboBox>(form, "cbWhiteBalance")));
                Assert.Equal("Cloudy", Find<ComboBox>(form, "cbWhiteBalance").SelectedItem);
                // The track bar's maximum follows the SX130's MaxZoom of 12.
                Assert.Equal(new[] { 12, 5 }, new[] { zoom.Maximum, zoom.Value });
                Assert.Equal("5", Find<Label>(form, "lblZoom").Text);

                resolution.SelectedItem = "Medium 3 (1600x1200)";
                Find<ComboBox>(form, "cbRedEyeCorr").SelectedItem = "On";
                zoom.Value = 9;
                // OnKeyUp is protected, so reflection raises a Right-key release on the track bar;
                // only after that is zoom 9 expected on the camera.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zoom, new object[] { new KeyEventArgs(Keys.Right) });

                CamBase driver = StandIn.Driver("form1", "Canon PowerShot SX130 IS");
                // 220 and 218 are the SX130's resolution and red-eye correction numbers, so 3 is
                // the code of Medium 3 and 1 is the code of On.
                Assert.Equal(new[] { 3, 1, 1 }, new[] { driver.readPropety(220), driver.readPropety(218), driver.readPropety(215) });
                Assert.Equal(9, driver.getZoom());
            }
        }

        [Theory]
        [InlineData("Canon PowerShot A800", "Large (3648x2736)", "Normal", 2)]
        [InlineData("Canon PowerShot A800", "Medium 1 (2816x2112)", "Fine Normal", 1)]
        [InlineData("Canon PowerShot A800", "Small (640x480)", "Superfine Fine Normal", 0)]
        [InlineData("Canon PowerShot A2200", "Medium 1 (2816x2112)", "Fine Normal", 1)]
        [InlineData("Canon PowerShot A2200", "Medium 2 (1600x1200)", "Superfine Fine Normal", 0)]
        public void ResolutionLimitsTheImageQuality(string name, string resolution, string qualities, int sentQuality)
        {
            // "Canon PowerShot A800" is 20 characters long and "Canon PowerShot A2200" is 21, so
            // each model gets its own id, and cases of the same model share one.
            using (PS3Camera camera = StandIn.Open("quality-" + name.Length, name))
            using (ParametersFormId form = new ParametersFormId())
            {
                camera.SetParam(ParametersData.ParametersId.Resolution_id, resolution);
                // Superfine is set first, so the form must lower the quality whenever the
                // resolution allows less.
                camera.SetParam(ParametersData.ParametersId.ImageQuality_id, "Superfine");
                form.SetCamera(camera);

                Assert.Equal(qualities, string.Join(" ", Items(Find<ComboBox>(form, "cbImageQuality"))));
                // The quality code comes back as 2 (Normal) when only Normal is left, as 1 (Fine)
                // when Fine and Normal are left, and as 0 (Superfine) when all three are allowed.
                Assert.Equal(sentQuality, StandIn.Driver("quality-" + name.Length, name).readPropety(57));
            }
        }

        [Fact]
        public void ImageQualityListComesBackWhenTheCameraReportsARemovedQuality()
        {
            using (PS3Camera camera = StandIn.Open("quality-back", "Canon PowerShot A800"))
            using (ParametersFormId form = new ParametersFormId())
            {
                camera.SetParam(ParametersData.ParametersId.Resolution_id, "Large (3648x2736)");
                form.SetCamera(camera);
                camera.SetParam(ParametersData.ParametersId.Resolution_id, "Small (640x480)");
                camera.SetParam(ParametersData.ParametersId.ImageQuality_id, "Superfine");
                // Raised by hand on the test thread, as if the camera had reported its new values.
                camera.parametersData.CallPropertyChangedByCamera(camera, EventArgs.Empty);

                ComboBox quality = Find<ComboBox>(form, "cbImageQuality");
                // At Large the list held only Normal; the reported change must restore all three
                // qualities and select Superfine.
                Assert.Equal("Superfine Fine Normal", string.Join(" ", Items(quality)));
                Assert.Equal("Superfine", quality.SelectedItem);
            }
        }

        [Fact]
        public void SettingsWindowLocksAndLetsTheDisposedCameraGo()
        {
            PS3Camera camera = StandIn.Open("lock1", "Canon PowerShot A495");
            using (ParametersFormId form = new ParametersFormId())
            {
                form.SetCamera(camera);
                ComboBox resolution = Find<ComboBox>(form, "cbResolution");
                form.SetLocked(true);
                // Locking disables both the resolution list and the zoom bar.
                Assert.False(resolution.Enabled || Find<TrackBar>(form, "tbZoom").Enabled);
                form.SetLocked(false);
                Assert.True(resolution.Enabled);

                camera.Dispose();
                // After Dispose the form must no longer follow this camera, so a reported change
                // to code 4 leaves the Large selection in place.
                camera.parametersData.Resolution_Camera = 4;
                camera.parametersData.CallPropertyChangedByCamera(camera, EventArgs.Empty);
                Assert.Equal("Large (3648x2736)", resolution.SelectedItem);
                // A choice made with no camera goes nowhere.
                resolution.SelectedItem = "Small (640x480)";
            }
        }

        [Fact]
        public void ProgressMessageIsCentredOverItsParent()
        {
            using (Form parent = new Form())
            {
                ProgressControl.Init(parent);
                ProgressForm message = parent.Controls.OfType<ProgressForm>().Single();
                // Resized after Init, so centring must use the parent's size at the moment of
                // ShowProgressMessage; with the 300x70 size that ProgressForm gives itself, that
                // is (250, 265).
                parent.Size = new Size(800, 600);
                ProgressControl.ShowProgressMessage("Waiting");

                Assert.Equal(new Point((800 - message.Width) / 2, (600 - message.Height) / 2), message.Location);
                Assert.Equal("Waiting", message.Text);
                ProgressControl.CloseProgressMessage();
                // Closing the message clears its text.
                Assert.Equal("", message.Text);
                ProgressControl.DeInit();
            }
        }
    }
}
