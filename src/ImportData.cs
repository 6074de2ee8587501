/*
 * Unpacks a downloaded zip archive into the app's data folder on a background thread.
 * processDownload makes sure logic.dataPath exists, then calls ExtractFileToDirectory. That method
 * streams each entry from the archive to disk and creates directories as needed. Any exception
 * comes back as a false result instead of being thrown.
 */
using System;
using System.Threading.Tasks;
using System.IO;

namespace dalririo
{
    public static class ImportData
    {

        public static void ExtractFileToDirectory(string zipFileName, string outputDirectory)
        {
            // Unzip
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(outputDirectory) ? "." : outputDirectory);
            // A trailing separator is added so the prefix test matches whole folder names. With
            // base /x/data, an entry resolving to /x/data2/f starts with /x/data but not with
            // /x/data/, so it is skipped.
            string basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;

            using (var zipInputStream = new Java.Util.Zip.ZipInputStream(System.IO.File.OpenRead(zipFileName)))
            {

                Java.Util.Zip.ZipEntry zipEntry;
                while ((zipEntry = zipInputStream.NextEntry) != null)
                {
                    string entryPath = Path.GetFullPath(Path.Combine(basePath, zipEntry.Name));
                    // Combined paths are normalised first, so .. segments are resolved before this
                    // check, and entries landing outside the base are skipped silently.
                    if (!entryPath.StartsWith(basePrefix, StringComparison.Ordinal) && entryPath != basePath)
                    {
                        continue;
                    }

                    string directoryName = Path.GetDirectoryName(entryPath);
                    // A name ending in a separator gives an empty file name, so such directory
                    // entries only create folders.
                    string fileName = Path.GetFileName(zipEntry.Name);

                    // Create directory 
                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    if (fileName != String.Empty)
                    {
                        // Write file to storage
                        using (FileStream fileOutputStream =
                                    File.Create(entryPath))
                        {
                            int size = 2048;
                            byte[] data = new byte[size];

                            while (true)
                            {
                                // Read yields bytes of the current entry only, copied in 2048-byte
                                // chunks until it returns zero or less at the entry's end.
                                size = zipInputStream.Read(data, 0, data.Length);

                                if (size > 0)
                                {
                                    fileOutputStream.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public static async Task<bool> processDownload(string path)
        {
            return await Task.Run(() =>
            {
                bool success = true;
                try
                {
                    if (!System.IO.Directory.Exists(logic.dataPath))
                        System.IO.Directory.CreateDirectory(logic.dataPath);
                    // Any exception, including a missing or unreadable archive, turns into false,
                    // and files written before the failure remain.
                    ExtractFileToDirectory(path, logic.dataPath);
                }
                catch
                {
                    success = false;
                }
                return success;
            }); // end of return await Task.Run async lambda
        }
    }
}
