using System;
using System.IO;

namespace SolvoTra.Tests
{
    /// <summary>
    /// Paths of the test data and of the stand-ins built beside the tests.
    /// </summary>
    public static class TestPaths
    {
        public static string Data(params string[] parts)
        {
            // The path is relative to the test output folder, not the working directory.
            return Path.Combine(AppContext.BaseDirectory, "Data", Path.Combine(parts));
        }

        public static string RepositoryRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                // Walks up until a folder holds SolvoTra.sln; if none does, dir ends null and
                // FullName throws NullReferenceException.
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "SolvoTra.sln")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        /// <summary>
        /// The program that stubs/&lt;name&gt; builds (its apphost), in the configuration the tests run in.
        /// </summary>
        public static string Stub(string name)
        {
            // This expects the output layout .../bin/<configuration>/<framework>/, so
            // bin/Debug/net10.0 gives "Debug".
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            // The apphost has the .exe extension only on Windows.
            string file = OperatingSystem.IsWindows() ? name + ".exe" : name;
            return Path.Combine(RepositoryRoot, "stubs", name, "bin", configuration, "net10.0", file);
        }

        public static string TempFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets a new folder;
            // nothing here deletes it.
            string path = Path.Combine(Path.GetTempPath(), "solvotra-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
