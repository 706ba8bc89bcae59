using System;
using System.IO;
using Xunit;
using Zennevia.BannerZest.Projects;

namespace Zennevia.Tests
{
    // The BannerZest program's start (BannerZest) only builds here (WPF). Its exit cleaner (Zennevia.BannerZest.FreeTemp) empties the shared
    // Project.TempPath, so this class joins the collection of the tests that use that folder.
    [Collection("BannerZest temp folder")]
    public class BannerZestStartTests
    {
        // Runs the built cleaner as the program's exit starts it: no arguments, under Mono, from the output
        // folder that holds its references (CodeBase: the runner may shadow-copy assemblies one by one).
        [Fact]
        public void FreeTempEmptiesTheProjectsTempFolderButKeepsIt()
        {
            Directory.CreateDirectory(Path.Combine(Project.TempPath, "Projects", "images"));
            File.WriteAllText(Path.Combine(Project.TempPath, "top.txt"), "x");
            File.WriteAllText(Path.Combine(Project.TempPath, "Projects", "images", "a.jpg"), "y");

            Assert.Equal(0, FreeTempTests.Run(new Uri(typeof(BannerZest.FreeTemp.Free).Assembly.CodeBase).LocalPath, ""));

            Assert.True(Directory.Exists(Project.TempPath));
            Assert.Empty(Directory.GetFileSystemEntries(Project.TempPath));
        }
    }
}
