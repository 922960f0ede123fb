/*
 * Loads a packed resource file into shared static state: a length-prefixed magic string, an index
 * position, a JSON block of layout data, then raw file entries. LoadPack reads the index first,
 * jumps back to parse the JSON into element models and two dimensions, then decodes each non-JSON
 * entry into a frozen bitmap through LoadBitmapFromBytes. The getters expose the results of the
 * most recent call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using MuLauncher.Models;
using da;

namespace MuLauncher.Core
{
    public static class VfsEngine
    {
        /// <summary>
        /// Compared with the output of BinaryReader.ReadString, so the file must store it with a
        /// length prefix.
        /// </summary>
        private const string MagicHeader = "EMUPAKv1";
        
        /// <summary>
        /// Stays null until a LoadPack call gets through the JSON parsing.
        /// </summary>
        private static List<ElementModel> _scannedElements;
        private static double _customFxWidth;
        private static double _customFxHeight;
        
        /// <summary>
        /// Keyed by each entry's path and holds only entries that decoded as images.
        /// </summary>
        private static Dictionary<string, BitmapImage> _imageCache = new Dictionary<string, BitmapImage>();
        
        /// <summary>
        /// These getters return the live static objects, not copies, so a later LoadPack changes
        /// what earlier callers hold.
        /// </summary>
        public static List<ElementModel> GetElements() => _scannedElements;
        public static double GetWidth() => _customFxWidth;
        public static double GetHeight() => _customFxHeight;
        public static Dictionary<string, BitmapImage> GetImageCache() => _imageCache;

        public static bool LoadPack(string filePath)
        {
            if (!File.Exists(filePath))
            {
                MessageBox.Show($"{LocalizedStrings.Err_DBFileNotFound}{filePath}", LocalizedStrings.DB_Not_Found_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            // The cache is emptied before any reading, so a failed load leaves it empty while the
            // elements and sizes from the previous load remain.
            _imageCache.Clear();

            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    if (reader.ReadString() != MagicHeader)
                    {
                        MessageBox.Show(LocalizedStrings.Err_InvalidDBFile, LocalizedStrings.Invalid_DB_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    
                    // Absolute file position of the index, read as a 32-bit value and widened.
                    long indexOffset = reader.ReadInt32();
                    // Start of the data region; entry offsets count from here. With the
                    // 8-character magic, the prefix byte plus 8 chars plus 4 offset bytes put it
                    // at 13, so an entry offset of 100 is read at byte 113.
                    long currentPos = fs.Position;
                    
                    fs.Position = indexOffset;

                    int jsonSize = reader.ReadInt32();
                    int fileCount = reader.ReadInt32();
                    
                    List<(string Path, long Offset, int Size)> fileEntries = new List<(string, long, int)>();
                    
                    for (int i = 0; i < fileCount; i++)
                    {
                        string vfsPath = reader.ReadString();
                        long offset = reader.ReadInt64();
                        int size = reader.ReadInt32();
                        fileEntries.Add((vfsPath, offset, size));
                    }

                    // The JSON block sits at the very start of the data region.
                    fs.Position = currentPos;
                    byte[] jsonBytes = reader.ReadBytes(jsonSize);
                    string jsonString = Encoding.UTF8.GetString(jsonBytes);

                    JObject rootObject = JObject.Parse(jsonString);
                    
                    // A missing key or non-numeric value throws here and ends in the catch below.
                    _customFxWidth = (double)rootObject["custom_fx_width"];
                    _customFxHeight = (double)rootObject["custom_fx_height"];
                    
                    _scannedElements = rootObject["scanned_elements"].ToObject<List<ElementModel>>();

                    foreach (var entry in fileEntries)
                    {
                        fs.Position = currentPos + entry.Offset;
                        byte[] fileData = reader.ReadBytes(entry.Size);
                        
                        // JSON entries are read but not cached.
                        if (!entry.Path.EndsWith(".json"))
                        {
                            var bitmap = LoadBitmapFromBytes(fileData);
                            if (bitmap != null)
                            {
                                // If two entries share a path, the later one replaces the earlier.
                                _imageCache[entry.Path] = bitmap;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any seek, read, parse or cast failure lands here and makes the load return
                // false.
                MessageBox.Show($"{LocalizedStrings.Err_DBParseFailed}{ex.Message}", LocalizedStrings.Error_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        private static BitmapImage LoadBitmapFromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            try
            {
                var bitmap = new BitmapImage();
                using (var ms = new MemoryStream(bytes))
                {
                    ms.Position = 0;
                    bitmap.BeginInit();
                    bitmap.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    // OnLoad decodes the pixels during EndInit, which is needed because the stream
                    // is disposed right after.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = null;
                    bitmap.StreamSource = ms;
                    bitmap.EndInit();
                }
                // Freezing makes the bitmap immutable and usable from threads other than the one
                // that created it.
                bitmap.Freeze();
                return bitmap;
            }
            catch
            {
                // Bytes that fail to decode give null, and LoadPack then skips the entry.
                return null;
            }
        }
    }
}
