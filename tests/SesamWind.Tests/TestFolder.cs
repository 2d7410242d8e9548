using System;
using System.IO;

namespace SesamWind.Tests
{
    /// <summary>A fresh folder under the temp folder for one test's files.</summary>
    internal static class TestFolder
    {
        public static string Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "SesamWindTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
