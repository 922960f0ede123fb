using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Hashing;
using Xunit;

namespace Launcher.Tests
{
    public class MegaDownloaderTests
    {
        [Fact]
        public async Task DownloadAsync_UnpacksTheLinkedArchiveAndRemovesIt()
        {
            string folder = FileUtilitiesTests.TempFolder();
            string link = new Uri(FileUtilitiesTests.MakeZip("client/main.exe", "data/a.bmd")).AbsoluteUri;
            var steps = new List<int>();
            Assert.True(await MegaDownloader.DownloadAsync(link, folder, p => { }, steps.Add));
            Assert.True(File.Exists(Path.Combine(folder, "client", "main.exe")));
            Assert.True(File.Exists(Path.Combine(folder, "data", "a.bmd")));
            Assert.Equal(100, steps.Last());
            Assert.False(File.Exists(Path.Combine(folder, da.LocalizedStrings.DC())));
        }

        [Fact]
        public async Task DownloadAsync_GivesFalseForAMissingFileAndLeavesNoArchive()
        {
            string folder = FileUtilitiesTests.TempFolder();
            string link = new Uri(Path.Combine(folder, "missing.zip")).AbsoluteUri;
            Assert.False(await MegaDownloader.DownloadAsync(link, folder, p => { }, s => { }));
            Assert.Empty(Directory.GetFileSystemEntries(folder));
        }
    }
}
