/*
 * Reads and writes one number in a file beside the executable, fetches a number from a URL,
 * downloads a file with progress reports, and extracts a zip archive under a destination folder.
 * LoadSavedValue returns -1 when the file is missing or unparsable, and GetRemoteValueAsync
 * returns -2 on any failure, so a failed fetch never equals a missing local value.
 * DownloadFileAsync and ExtractZipAsync report progress through callbacks and turn every exception
 * into a false result instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace Hashing {

    public static class FileUtilities {

        public static double LoadSavedValue(string key) {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, da.LocalizedStrings.CA());
            if (!File.Exists(path))
                return -1;
            // The trimmed text gets one string substitution and is then parsed with the invariant
            // culture, so the machine's locale does not change how the number is read.
            if (double.TryParse(File.ReadAllText(path).Trim().Replace(da.LocalizedStrings.Ca(), da.LocalizedStrings.CB()), NumberStyles.Any, CultureInfo.InvariantCulture, out double value)) {
                return value;
            }
            return -1;
        }

        public static void SaveValue(double value) {
            // Formatting with the invariant culture matches the invariant parse in LoadSavedValue,
            // so a saved value reads back the same on any locale.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, da.LocalizedStrings.CA()), value.ToString(da.LocalizedStrings.Cb(), CultureInfo.InvariantCulture));
        }

        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static async Task<double> GetRemoteValueAsync(string url) {
            try {
                // The current tick count is appended so each request URL differs, which keeps
                // caches from answering with an earlier response.
                string requestUrl = url.TrimEnd('/') + da.LocalizedStrings.Dc() + DateTime.Now.Ticks.ToString();
                string response = await httpClient.GetStringAsync(requestUrl);
                if (double.TryParse(response.Trim().Replace(da.LocalizedStrings.Ca(), da.LocalizedStrings.CB()), NumberStyles.Any, CultureInfo.InvariantCulture, out double value)) {
                    return value;
                }
            } catch {
            }
            // A body that does not parse as a number also ends here with -2.
            return -2;
        }

        public static async Task<bool> DownloadFileAsync(string sourceUrl, string destinationPath, Action<int> percentCallback, Action<long, long> bytesCallback = null) {
            try {
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed in
                // 8 KB chunks instead of being buffered whole.
                using (HttpResponseMessage response = await httpClient.GetAsync(sourceUrl, HttpCompletionOption.ResponseHeadersRead)) {
                    response.EnsureSuccessStatusCode();
                    // -1 marks a missing Content-Length, and in that case only bytesCallback runs,
                    // receiving a total of -1.
                    long totalBytes = response.Content.Headers.ContentLength ?? -1L;
                    using (Stream source = await response.Content.ReadAsStreamAsync()) {
                        // FileMode.Create truncates an existing file, and if the download fails,
                        // whatever was written stays at destinationPath.
                        using (FileStream target = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None)) {
                            byte[] buffer = new byte[8192];
                            long bytesRead = 0;
                            int count;
                            while ((count = await source.ReadAsync(buffer, 0, buffer.Length)) > 0) {
                                await target.WriteAsync(buffer, 0, count);
                                bytesRead += count;
                                bytesCallback?.Invoke(bytesRead, totalBytes);
                                if (totalBytes != -1L) {
                                    // The multiplication happens before the division in long
                                    // arithmetic, so 4096 of 8192 bytes gives 409600 / 8192 = 50
                                    // instead of 0.
                                    int percent = (int)(bytesRead * 100 / totalBytes);
                                    percentCallback(percent);
                                }
                            }
                        }
                    }
                }
                return true;
            } catch {
                return false;
            }
        }

        public static async Task<bool> ExtractZipAsync(string zipPath, string destinationDirectory, Action<int> percentCallback, Action<string> entryCallback = null) {
            return await Task.Run(() => {
                try {
                    string baseDirectory = Path.GetFullPath(string.IsNullOrEmpty(destinationDirectory) ? "." : destinationDirectory);
                    // The prefix ends with a separator, so a base of C:\out does not match a path
                    // such as C:\output\file.
                    string basePrefix = baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDirectory : baseDirectory + Path.DirectorySeparatorChar;
                    using (ZipArchive archive = ZipFile.OpenRead(zipPath)) {
                        int total = archive.Entries.Count;
                        int done = 0;
                        foreach (ZipArchiveEntry entry in archive.Entries) {
                            string targetPath = Path.GetFullPath(Path.Combine(baseDirectory, entry.FullName));
                            // An entry that resolves outside the base is rejected, and the second
                            // test still accepts an entry that resolves to the base itself. The
                            // throw makes the whole call return false, and files already extracted
                            // stay on disk.
                            if (!targetPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
                                && !string.Equals(targetPath + Path.DirectorySeparatorChar, basePrefix, StringComparison.OrdinalIgnoreCase)) {
                                throw new InvalidDataException("Archive entry lies outside the destination directory: " + entry.FullName);
                            }
                            // An entry with an empty Name is a directory entry, so only the folder
                            // is created.
                            if (string.IsNullOrEmpty(entry.Name)) {
                                Directory.CreateDirectory(targetPath);
                            } else {
                                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                                entry.ExtractToFile(targetPath, true);
                            }
                            entryCallback?.Invoke(entry.Name);
                            done++;
                            // Float division gives 33 after the first of 3 entries. An empty
                            // archive never enters the loop, so it never divides by zero and never
                            // calls the callback.
                            int percent = (int)(done * 100.0f / total);
                            percentCallback(percent);
                        }
                    }
                    return true;
                } catch {
                    return false;
                }
            });
        }
    }
}
