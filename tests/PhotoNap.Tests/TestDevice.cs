using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotoNap.Tests
{
    /// <summary>
    /// Gives each test a fresh device folder: the app's data lives under LocalApplicationData.
    /// </summary>
    static class TestDevice
    {
        public static string New()
        {
            string folder = Path.Combine(Path.GetTempPath(), "photonap-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }
    }
}
