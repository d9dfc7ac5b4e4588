// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo, not served here): the device's id,
// issued once per process.
using System;

namespace Plugin.DeviceInfo
{
    public class DeviceInfo
    {
        public string Id { get; } = Guid.NewGuid().ToString("N").Substring(0, 16);
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }
}
