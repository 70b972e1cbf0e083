/*
 * Runs the Android helpers end to end. A small APK is written from an embedded base64 constant to
 * a temp file with a unique name and read back for its label, package and launcher activity, while
 * a plain text file with the same extension must give null. Further facts check that two process
 * launchers return while a child prints a lot of output, and that a failed service creation
 * reports false. The last fact reaches a private static audio property by reflection and checks
 * that a mute holds until the volume is changed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using AndroidCommon;
using AndroidCommon.DuOS;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The Android library (002): reading an APK with aapt (Debian's package "aapt"), as the store does before installing it.
    /// </summary>
    public class AndroidTests
    {
        /// <summary>
        /// A small APK made for these tests: a binary AndroidManifest.xml (package com.example.demo, application label
        /// "Demo App", launcher activity .MainActivity) and a one-string resource table (the default locale).
        /// </summary>
        public const string DemoApk = "UEsDBBQAAAAIAJRbkl3EmOtklgEAAFwEAAATAAAAQW5kcm9pZE1hbmlmZXN0LnhtbIVSO07DQBScjfMx+bqgQBFFCioETosokCJAChJQRKJLYxIDFmBbSYSgo+AQHAFxDg7BSWhh9mUDiZMVu5rsvvGb2Ze368BFPw8obKKbAzz8jf7cvk40iR3ihXgl3okP4pP4IoqKOcQB0SNS4o0o4A4BLhFyBfKIGd0zAkrcxRhihAQRV2AbN5hwpthHm3OMAZmQ+QH3fibf59eE39rkU9xyHTF3LPGirysOMaMryZjI6Sm5AXUBrqWeivikrDMiHzArokMsep2p4wdigidyNe5i7kP53aVzRKWOR7obv4qZw9Qx5FkJM7SDZ+r3yT5KV/TZIeOh/OdEdEdm30JHqtMn+zhjvj6/s1RXc6lL83X6C3Vpnw5OcE5d6x9dtn4fp9ReUHuILo7Ro8ezcuUNKSjlEFAeNiQGvjn4xOAQOfJ7c7wefIZY51TmzWmuILeiuwCnYtEVMzrHrFWjq1p0pRU6Jd2d6mpGt5XRuUY3G6u81yzedeOtVyfTm5lulV/Z4tcwfg2LX9nCuxa+ZOGLFl7fmbLc8Q9QSwMEFAAAAAgAlFuSXffhtWqaAAAATAIAAA4AAAByZXNvdXJjZXMuYXJzY2Ni4GHwYWJgYGQAYRkGDQYIGwYUkNiMDBUQBpMCowRQTz2QmcyQz5DLoMeQCpRLBLIKGHKAbD2GFCCZC5Qb7kABGFjAoGBIYESEGygcHRgg4jCggsTmAWIWYGiVAGERkM3GUAxmZTLkMaRD9esw4I4HZqDeAiAEASYmAQYBJLUgvgjUbrh7mEIYMpDEIoDYgRJPQwEHgmYG0QBQSwECFAMUAAAACACUW5JdxJjrZJYBAABcBAAAEwAAAAAAAAAAAAAAgAEAAAAAQW5kcm9pZE1hbmlmZXN0LnhtbFBLAQIUAxQAAAAIAJRbkl334bVqmgAAAEwCAAAOAAAAAAAAAAAAAACAAccBAAByZXNvdXJjZXMuYXJzY1BLBQYAAAAAAgACAH0AAACNAgAAAAA=";

        public static string WriteDemoApk(string path)
        {
            // Returns the same path so the call can be nested inside GetApkInfo;
            // File.WriteAllBytes overwrites any file already at that path.
            File.WriteAllBytes(path, Convert.FromBase64String(DemoApk));
            return path;
        }

        [Fact]
        public void ApkLabelPackageAndLaunchableActivityAreRead()
        {
            // A fresh Guid name per run keeps repeated or parallel runs off each other's files.
            // The activity comes back fully qualified: the manifest's .MainActivity is prefixed
            // with the package.
            var info = DuOSApi.GetApkInfo(WriteDemoApk(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dsy")));
            Assert.Equal("Demo App", info.ApplicationLabel);
            Assert.Equal("com.example.demo", info.PackageName);
            Assert.Equal("com.example.demo.MainActivity", info.LaunchableActivity);
        }

        [Fact]
        public void AFileThatIsNoApkGivesNoInfo()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dsy");
            // Text that is no zip archive; GetApkInfo is expected to give null for it rather than
            // throw.
            File.WriteAllText(path, "not an apk");
            Assert.Null(DuOSApi.GetApkInfo(path));
        }

        [Fact]
        public void ProgramsWithMuchOutputAreWaitedFor()
        {
            // seq 1 300000 prints about 1.99 MB (9×2 + 90×3 + 900×4 + 9000×5 + 90000×6 + 200001×7
            // bytes). Task.Run with Wait(30000) turns a hang into a false result instead of a
            // stuck test run.
            Assert.True(Task.Run(() => DuOSUtility.StartProcess("/usr/bin/seq", "1 300000")).Wait(30000));
            Assert.True(Task.Run(() => ProcessUtility.StartProcess("/usr/bin/seq", "1 300000", true)).Wait(30000));
        }

        [Fact]
        public void AServiceThatCannotBeCreatedIsNotReportedAdded()
        {
            // A service that cannot be created must make AddService return false, not report
            // success.
            Assert.False(ServiceUtility.AddService("NoSuchService", "binPath= \"none.exe\""));
        }

        [Fact]
        public void MutingTheOutputDeviceKeepsItMuted()
        {
            // The emulator's volume handler, attached as the trigger first reads the device.
            var device = (CoreAudioApi.MMDevice)typeof(DuOSApi).GetProperty("AudioDevice", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Sets the mute on the endpoint and reads it back to check that the setter took
            // effect.
            device.AudioEndpointVolume.Mute = true;
            Assert.True(device.AudioEndpointVolume.Mute);
            // Raising the scalar level by 0.01 is expected to clear the mute, as the assert below
            // checks.
            device.AudioEndpointVolume.MasterVolumeLevelScalar += 0.01f;
            Assert.False(device.AudioEndpointVolume.Mute);
        }
    }
}
