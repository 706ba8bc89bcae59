/*
 * Runs the built FreeTemp program under mono as its own process and checks the result on disk.
 * Given a folder, the program deletes every file and subfolder inside it but keeps the folder.
 * Given no argument, it exits with code 0 and writes nothing to standard error.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Zennevia.Tests
{
    public class FreeTempTests
    {
        // Runs the built program as a user does: "FreeTemp <folder>" under Mono.
        [Fact]
        public void EmptiesTheFolderButKeepsIt()
        {
            var dir = Path.Combine(Path.GetTempPath(), "freetemp-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "a", "b"));
            File.WriteAllText(Path.Combine(dir, "top.txt"), "x");
            File.WriteAllText(Path.Combine(dir, "a", "b", "deep.txt"), "y");

            // The folder is quoted because Run passes args as given.
            Run(typeof(FreeTemp.Free).Assembly.Location, "\"" + dir + "\"");

            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
            Directory.Delete(dir);
        }

        [Fact]
        public void MissingArgumentEndsSilently()
        {
            Assert.Equal(0, Run(typeof(FreeTemp.Free).Assembly.Location, ""));
        }

        internal static int Run(string exe, string args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                // Standard error is read to the end before waiting, so a full pipe cannot stall
                // the child while the test waits for it.
                var err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(err.Length == 0, err);
                return p.ExitCode;
            }
        }
    }
}
