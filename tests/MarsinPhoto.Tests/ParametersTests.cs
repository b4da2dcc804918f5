/*
 * Checks the option lists that CamBase.initParams builds for each supported model, and checks that
 * CameraInfo rejects device names it does not know. Codes turns a list into label=code pairs in
 * display order, so each expected string fixes both the order of the labels and the camera's
 * codes.
 */
using System.Linq;
using Mars.inPhoto.PS3;
using Mars.inPhoto.PSShared;
using Xunit;

namespace MarsinPhoto.Tests
{
    public class ParametersTests
    {
        private static string Codes(ParametersData.ParameterList list)
        {
            // GetCode returns the code of the first matching label, so a list with a repeated
            // label would print that first code twice.
            return string.Join(", ", list.AllParameters.Select(label => label + "=" + list.GetCode(label)));
        }

        [Theory]
        [InlineData(CameraInfo.CameraTypes.A495, 6, "Large (3648x2736)=0, Medium 1 (2816x2112)=1, Medium 2 (2272x1704)=2, Medium 3 (1600x1200)=3, Small (640x480)=4", "Normal=0, Macro=1, Infinity=3, Super Macro=5")]
        [InlineData(CameraInfo.CameraTypes.SX130, 12, "Large (4000x3000)=0, Medium 1 (3264x2448)=1, Medium 2 (2592x1944)=2, Medium 3 (1600x1200)=3, Small (640x480)=4", "Normal=0, Macro=1, Infinity=3, Super Macro=5")]
        [InlineData(CameraInfo.CameraTypes.A800, 6, "Large (3648x2736)=0, Medium 1 (2816x2112)=1, Medium 2 (1600x1200)=2, Small (640x480)=4", "Auto=0")]
        [InlineData(CameraInfo.CameraTypes.A2200, 6, "Large (3648x2736)=0, Medium 1 (2816x2112)=1, Medium 2 (1600x1200)=2, Small (640x480)=4", "Auto=0, Macro=1, Infinity=3")]
        [InlineData(CameraInfo.CameraTypes.SX150, 12, "Large (4320x3240)=0, Medium 1 (3072x2304)=1, Medium 2 (1600x1200)=2, Small (640x480)=4", "Auto=0, Macro=1, Infinity=3")]
        public void EachModelOffersItsOwnOptionsWithTheCamerasCodes(CameraInfo.CameraTypes type, int maxZoom, string resolutions, string focusZones)
        {
            ParametersData pd = CamBase.initParams(type);

            Assert.Equal(maxZoom, pd.MaxZoom);
            // Codes are not positions: the four-size lists skip 3, so Small (640x480) keeps code
            // 4, as in the five-size lists.
            Assert.Equal(resolutions, Codes(pd.ResolutionList));
            // The SX130 shares the A495's focus zones and the SX150 shares the A2200's, since each
            // starts from that model's lists; the A800 offers only Auto.
            Assert.Equal(focusZones, Codes(pd.FocusingZoneList));
            Assert.Equal("Auto=0, Day Light=1, Cloudy=2, Tungsten=3, Fluorescent=4, Fluorescent H=5, Custom=7", Codes(pd.WhiteBalanceList));
            // Only the A800 limits ISO to Auto.
            Assert.Equal(type == CameraInfo.CameraTypes.A800 ? "Auto=0" : "Auto=0, ISO 80=80, ISO 100=100, ISO 200=200, ISO 400=400, ISO 800=800, ISO 1600=1600", Codes(pd.ISOSpeedList));
            Assert.Equal("Superfine=0, Fine=1, Normal=2", Codes(pd.ImageQualityList));
            Assert.Equal("Evaluative=0, Spot=1, Center=2", Codes(pd.MeteringTypeList));
            Assert.Equal("Auto=0, On=1, Off=2", Codes(pd.FlashModeList));
            Assert.Equal("Off=0, On=1", Codes(pd.RedEyeCorrList));
            Assert.Equal("Off=0, On=1", Codes(pd.RedEyeLampList));
        }

        [Theory]
        [InlineData("Canon PowerShot A495 ")]
        [InlineData("Canon PowerShot SX130")]
        [InlineData("Canon PowerShot A480")]
        [InlineData("canon powershot a800")]
        public void AnyOtherDeviceNameIsUnknown(string name)
        {
            DeviceInfo device = new DeviceInfo { deviceID = "usb9", deviceName = name };

            // A trailing space, a missing suffix, another model and a change of letter case all
            // fail, so a name must match a known model exactly.
            Assert.Throws<CameraInfo.UnknownDevice>(() => new CameraInfo(device));
        }
    }
}
