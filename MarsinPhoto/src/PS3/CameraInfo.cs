/*
 * Describes one supported camera built from a DeviceInfo whose name must exactly equal one of the
 * known model names. Any other name throws UnknownDevice, which callers catch in order to skip the
 * device.
 */
namespace Mars.inPhoto.PS3
{
    using System;

    using Mars.Common;
    using Mars.Common.Interfaces;
    using System.Runtime.Remoting.Messaging;
    using Mars.inPhoto.PSShared;



	public class CameraInfo : AbstractCameraInfo
	{
		public DeviceInfo DeviceInf { get; private set; }
		public CameraTypes CameraType { get; private set; }

		public enum CameraTypes
		{
			A495,
			SX130,
            A800,
            SX150,
            A2200
		}

		public class UnknownDevice : Exception
		{
		}

		public CameraInfo(DeviceInfo di)
		{
			// The match is exact and case-sensitive, so "Canon PowerShot A495 " with a trailing
			// space would throw.
			switch (di.deviceName)
			{
				case "Canon PowerShot A495":
					CameraType = CameraTypes.A495;
					break;
				case "Canon PowerShot SX130 IS":
					CameraType = CameraTypes.SX130;
					break;
                case "Canon PowerShot A800":
                    CameraType = CameraTypes.A800;
                    break;
                case "Canon PowerShot SX150 IS":
                    CameraType = CameraTypes.SX150;
                    break;
                case "Canon PowerShot A2200":
                    CameraType = CameraTypes.A2200;
                    break;
                
				default:
					throw new UnknownDevice();
			}

			this.DisplayName = di.deviceName;
			// The device ID, not the name, becomes InternalName, while ToString returns the name.
			this.InternalName = di.deviceID;
			this.DeviceInf = di;
		}

        public override string ToString()
        {
            return this.DisplayName;
        }

	}
}
