// Stand-in for Version.Plugin (Xam.Plugin.Version, not served here): the installed app's version,
// which the platform part sets from the app's package (stubs/Android reads the manifest).
namespace Version.Plugin
{
    public class VersionImplementation
    {
        public string Version { get; set; }
    }

    public static class CrossVersion
    {
        public static VersionImplementation Current { get; } = new VersionImplementation();
    }
}
