using Android.OS;
using CommonHybridApp.Helper;

namespace CommonHybridApp.Droid.Helper
{
    public class DeviceModelHelper_Android : IDeviceModelHelper
    {
        public string GetModel()
        {
            // Maker-set model name of the device. It is not unique per device.
            return Build.Model;
        }
    }
}
