// Stand-in for Xamarin.Essentials: the served 1.8.1 throws NotImplementedInReferenceAssemblyException
// on this platform. Same namespace, only the members the app calls. The switches (NetworkAccess,
// camera permission) are plain static settings that the phone stand-in and tests set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Values kept in preferences.json in the phone's data folder (MELLAVIO_DATA_DIR), so that they
    /// outlive a restart.
    /// </summary>
    public static class Preferences
    {
        private static readonly object Sync = new object();

        public static string DataFolder =>
            Environment.GetEnvironmentVariable("MELLAVIO_DATA_DIR") is string dir && dir.Length > 0
                ? dir
                : Path.Combine(Path.GetTempPath(), "mellavio-phone");

        private static string FilePath => Path.Combine(DataFolder, "preferences.json");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        private static string Read(string key)
        {
            lock (Sync)
            {
                return Load().TryGetValue(key, out string value) ? value : null;
            }
        }

        private static void Write(string key, string value)
        {
            lock (Sync)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Directory.CreateDirectory(DataFolder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static int Get(string key, int defaultValue) => Read(key) is string s ? int.Parse(s) : defaultValue;

        public static bool Get(string key, bool defaultValue) => Read(key) is string s ? bool.Parse(s) : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value.ToString());

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Remove(string key) => Write(key, null);
    }

    /// <summary>
    /// The installed version and build, from MELLAVIO_APP_VERSION and MELLAVIO_APP_BUILD, so that an
    /// older build can be tried.
    /// </summary>
    public static class VersionTracking
    {
        public static string CurrentVersion => Environment.GetEnvironmentVariable("MELLAVIO_APP_VERSION") ?? "1.0";

        public static string CurrentBuild => Environment.GetEnvironmentVariable("MELLAVIO_APP_BUILD") ?? "1";
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>The device's state: Internet unless the phone stand-in or a test switches it.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public abstract PermissionStatus Status { get; set; }
        }

        public class Camera : BasePermission
        {
            /// <summary>Granted unless the phone stand-in or a test switches it to denied.</summary>
            public static PermissionStatus CurrentStatus { get; set; } = PermissionStatus.Granted;

            public override PermissionStatus Status
            {
                get => CurrentStatus;
                set => CurrentStatus = value;
            }
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(new TPermission().Status);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            // No user is asked here: the answer is the switched state.
            return Task.FromResult(new TPermission().Status);
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[browser] opens " + uri);
            return Task.CompletedTask;
        }
    }
}
