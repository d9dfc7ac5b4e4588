// Stand-in for Plugin.Permissions (not served here): the device's permission dialog is not
// rebuilt. It remembers each permission's status; a request is answered with DialogAnswer.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown, Calendar, Camera, Contacts, Location, Microphone, Phone, Photos, Reminders, Sensors, Sms, Storage
    }

    public enum PermissionStatus
    {
        Denied, Disabled, Granted, Restricted, Unknown
    }
}

namespace Plugin.Permissions
{
    public class Permissions
    {
        private readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        /// <summary>What the user answers in the permission dialog.</summary>
        public PermissionStatus DialogAnswer { get; set; } = PermissionStatus.Granted;

        /// <summary>How often the app settings screen was opened.</summary>
        public int SettingsOpened { get; private set; }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                statuses[permission] = DialogAnswer;
                results[permission] = DialogAnswer;
            }
            return Task.FromResult(results);
        }

        public bool OpenAppSettings()
        {
            SettingsOpened++;
            return true;
        }

        /// <summary>Forgets every status, as a fresh install does.</summary>
        public void Reset()
        {
            statuses.Clear();
            SettingsOpened = 0;
            DialogAnswer = PermissionStatus.Granted;
        }
    }

    public static class CrossPermissions
    {
        public static Permissions Current { get; } = new Permissions();
    }
}
