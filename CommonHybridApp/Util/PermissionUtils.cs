/*
 * Checks a runtime permission with the Plugin.Permissions cross-platform API, and asks for it or
 * offers the app settings when it is not granted. On iOS, a Denied status only shows an alert that
 * can open settings, with no new request. On other platforms, or for any other non-granted status,
 * the permission is requested, and the same alert follows if it is still refused.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace CommonHybridApp.Util {
    public static class PermissionUtils
    {

        public static async Task<PermissionStatus> CheckPermissions(Permission permission)
        {
            PermissionStatus permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            bool requestPermissions = false;

            if (permissionStatus == PermissionStatus.Denied)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // With no current application or main page, the fallback gives a finished
                    // false task, so no prompt appears and settings stay closed.
                    bool openSettings = await (Application.Current?.MainPage?.DisplayAlert($"{permission} 권한",
                        $"해당 권한을 허용하지 않을 경우 이용에 제한이 있을 수 있습니다 해당 권한은 설정에서 다시 설정 할 수 있습니다.",
                        "설정",
                        "나중에하기") ?? Task.FromResult(false));

                    if (openSettings)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                    // Denied is returned even if settings were opened; a change made there is not
                    // seen by this call.
                    return permissionStatus;
                }

                requestPermissions = true;
            }

            // Also covers Unknown and the other non-granted statuses, not only the non-iOS Denied
            // case.
            if (requestPermissions || permissionStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                
                // If the result has no entry for this permission, the status from the first check
                // is returned.
                if (!results.ContainsKey(permission))
                {
                    return permissionStatus;
                }

                permissionStatus = results[permission];   

                if (results[permission] != PermissionStatus.Granted)
                {
                    permissionStatus = results[permission];

                    bool openSettings = await (Application.Current?.MainPage?.DisplayAlert($"{permission} 권한",
                       $"해당 권한을 허용하지 않을 경우 이용에 제한이 있을 수 있습니다 해당 권한은 설정에서 다시 설정 할 수 있습니다.",
                       "설정",
                       "나중에하기") ?? Task.FromResult(false));

                    if (openSettings)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                    return permissionStatus;
                }
            }

            // Reached when the permission was already granted or the request granted it.
            return permissionStatus;
        }
    }
}
