using System;
using Newtonsoft.Json;

namespace MuLauncher
{
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
    public class LauncherConfig
    {
        public string ServerName { get; set; }
        public string ApiUrl { get; set; }
        public string ApiKey { get; set; }
        public string UpdateBaseUrl { get; set; }
        public string ClientExecutable { get; set; }
        public string LauncherVersion { get; set; }
        public bool AutoStart { get; set; }
        public string ClientFullDownloadLink { get; set; }
        public string LicenseOwner { get; set; }
        public string LauncherHash { get; set; }

        // Personalização Visual do OS Emulador
        public string EmulatorProfile { get; set; } = da.LocalizedStrings.Bz();
        public string WindowName { get; set; } = da.LocalizedStrings.bA();

    }
}
