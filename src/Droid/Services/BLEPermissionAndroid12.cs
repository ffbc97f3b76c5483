/*
 * Defines a Xamarin.Essentials permission that checks or requests the Bluetooth scan and connect
 * runtime permissions as one unit, used on Android 12 and later.
 */
using System.Collections.Generic;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Java.Util;
using Xamarin.Essentials;

namespace MineTra.Droid.Services
{
    public class BLEPermissionAndroid12 : Permissions.BasePlatformPermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new List<(string androidPermission, bool isRuntime)>
                {
                    (global::Android.Manifest.Permission.BluetoothScan, true),
                    (global::Android.Manifest.Permission.BluetoothConnect, true)
                }.ToArray();
    }
}
