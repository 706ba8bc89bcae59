using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using Zennevia.BannerZest.Projects;
using BnzResources = Zennevia.BannerZest.Resources.Properties.Resources;

namespace Zennevia.Tests
{
    // The BannerZest program's start (021) only builds here (WPF). Its exit cleaner (023) empties the shared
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

        [Fact]
        public void EveryResourceTextIsShipped()
        {
            PropertyInfo[] texts = typeof(BnzResources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).ToArray();

            Assert.Equal(62, texts.Length);
            Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
        }

        // The fatal error dialog formats these with the date and the message.
        [Theory]
        [InlineData(nameof(BnzResources.FatalErrorTitle))]
        [InlineData(nameof(BnzResources.FatalErrorComment))]
        public void FatalErrorTextsTakeTheirValue(string name)
        {
            Assert.Contains("<value>", string.Format(BnzResources.ResourceManager.GetString(name), "<value>"));
        }
    }
}
