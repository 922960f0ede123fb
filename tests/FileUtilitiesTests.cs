using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Hashing;
using Xunit;

namespace Launcher.Tests
{
    public class FileUtilitiesTests
    {
        [Fact]
        public void LoadSavedValue_ReadsTheNumberInItsFileElseMinusOne()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, da.LocalizedStrings.CA());
            File.WriteAllText(path, " 12.5\n");
            Assert.Equal(12.5, FileUtilities.LoadSavedValue(null));
            File.WriteAllText(path, "twelve");
            Assert.Equal(-1, FileUtilities.LoadSavedValue(null));
            File.Delete(path);
            Assert.Equal(-1, FileUtilities.LoadSavedValue(null));
        }

        [Fact]
        public async Task GetRemoteValueAsync_ReturnsTheServersNumberAskingAFreshUrlEachTime()
        {
            using (var server = new LoopbackServer(200, Encoding.UTF8.GetBytes("2.75\n")))
            {
                Assert.Equal(2.75, await FileUtilities.GetRemoteValueAsync(server.Url + "version/"));
                Assert.Equal(2.75, await FileUtilities.GetRemoteValueAsync(server.Url + "version/"));
                Assert.Equal(2, server.Requests.Distinct().Count());
            }
        }

        [Fact]
        public async Task GetRemoteValueAsync_GivesMinusTwoWhenTheServerFailsOrRefuses()
        {
            using (var server = new LoopbackServer(500, Encoding.UTF8.GetBytes("3")))
                Assert.Equal(-2, await FileUtilities.GetRemoteValueAsync(server.Url));
            Assert.Equal(-2, await FileUtilities.GetRemoteValueAsync("http://127.0.0.1:" + LoopbackServer.FreePort() + "/"));
        }

        [Fact]
        public async Task DownloadFileAsync_WritesTheBodyAndReportsProgressToTheEnd()
        {
            byte[] body = Enumerable.Range(0, 50000).Select(i => (byte)i).ToArray();
            string target = Path.GetTempFileName();
            var percents = new List<int>();
            long lastRead = 0, lastTotal = 0;
            using (var server = new LoopbackServer(200, body))
                Assert.True(await FileUtilities.DownloadFileAsync(server.Url + "client.zip", target, percents.Add, (read, total) => { lastRead = read; lastTotal = total; }));
            Assert.Equal(body, File.ReadAllBytes(target));
            Assert.Equal(100, percents.Last());
            Assert.Equal(body.Length, lastRead);
            Assert.Equal(body.Length, lastTotal);

            using (var server = new LoopbackServer(404, new byte[0]))
                Assert.False(await FileUtilities.DownloadFileAsync(server.Url + "client.zip", target, percents.Add));
        }

        [Fact]
        public async Task ExtractZipAsync_UnpacksNestedEntriesUnderTheFolder()
        {
            string folder = TempFolder();
            string zip = MakeZip("a.txt", "sub/dir/b.txt");
            var percents = new List<int>();
            Assert.True(await FileUtilities.ExtractZipAsync(zip, folder, percents.Add));
            Assert.Equal("sub/dir/b.txt", File.ReadAllText(Path.Combine(folder, "sub", "dir", "b.txt")));
            Assert.True(File.Exists(Path.Combine(folder, "a.txt")));
            Assert.Equal(100, percents.Last());
        }

        [Fact]
        public async Task ExtractZipAsync_RefusesAnEntryThatLeavesTheFolder()
        {
            string parent = TempFolder();
            string folder = Path.Combine(parent, "game");
            Assert.False(await FileUtilities.ExtractZipAsync(MakeZip("../game2/evil.txt"), folder, p => { }));
            Assert.Empty(Directory.GetFileSystemEntries(parent));
        }

        internal static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // A zip in a folder of its own whose entries hold their own names.
        internal static string MakeZip(params string[] entries)
        {
            string zip = Path.Combine(TempFolder(), "client.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                foreach (string entry in entries)
                    using (var writer = new StreamWriter(archive.CreateEntry(entry).Open()))
                        writer.Write(entry);
            return zip;
        }
    }
}
