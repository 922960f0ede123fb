/*
 * Anonymously downloads a MEGA link into outputDirectory under a fixed archive name and reports
 * rounded percent progress. It then extracts the archive into the same folder and deletes it. Any
 * exception removes the partial archive and yields false, so no exception reaches the caller.
 */
using CG.Web.MegaApiClient;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Hashing
{
    public static class MegaDownloader
    {
        public static async Task<bool> DownloadAsync(string link, string outputDirectory, Action<int> onProgress, Action<int> onStep)
        {
            var archivePath = Path.Combine(outputDirectory, da.LocalizedStrings.DC());

            try
            {
                var client = new MegaApiClient();
                client.LoginAnonymous();

                var uri = new Uri(link);
                var node = client.GetNodeFromLink(uri);

                // Progress<double> posts each report to the captured synchronization context, so
                // the callback can touch UI controls.
                var progress = new Progress<double>(value => onProgress((int)Math.Round(value)));
                await client.DownloadFileAsync(node, archivePath, progress);
                client.Logout();

                onStep(0);

                var extracted = await FileUtilities.ExtractZipAsync(archivePath, outputDirectory, onStep, null);

                // If extraction reports failure, the archive is kept on disk.
                if (extracted && File.Exists(archivePath))
                    File.Delete(archivePath);

                return extracted;
            }
            catch
            {
                if (File.Exists(archivePath))
                {
                    try { File.Delete(archivePath); } catch { }
                }
                return false;
            }
        }
    }
}
