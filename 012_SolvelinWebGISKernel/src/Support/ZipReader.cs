/*
 * Extracts matching files from a zip archive wholly into memory, each paired with a path made from
 * the archive path and the entry name. Entries match on their name without the last extension,
 * compared case-insensitively, so ROADS picks both roads.shp and roads.dbf. Directories are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;

namespace Solvelin.WebGIS.Kernel.Support
{
    /// <summary>
    /// Čte soubory ze zip archivu (DotNetZip).
    /// </summary>
    public static class ZipReader
    {
        /// <summary>
        /// Soubory archivu, jejichž jméno bez přípony je mezi zadanými jmény (null: všechny).
        /// </summary>
        public static List<FileInfoProxy> ReadZipContent(string ZipFileName, IList<string> EntryNames)
        {
            using (ZipFile zip = ZipFile.Read(ZipFileName, new ReadOptions() { Encoding = Encoding.UTF8 }))
            {
                // The list is built inside the using block, so every entry is extracted before the
                // archive is disposed.
                return ReadZipContent(zip, ZipFileName, EntryNames);
            }
        }

        public static List<FileInfoProxy> ReadZipContent(ZipFile Zip, string ZipFileName, IList<string> EntryNames)
        {
            return Zip.Entries
                .Where(e => !e.IsDirectory)
                .Where(e => EntryNames == null || EntryNames.Any(n => WithoutExtension(e.FileName).Equals(n, StringComparison.InvariantCultureIgnoreCase)))
                .Select(e => new FileInfoProxy(Path.Combine(ZipFileName, e.FileName), ReadZipEntry(e)))
                .ToList();
        }

        public static byte[] ReadZipEntry(ZipEntry Entry)
        {
            using (var ms = new MemoryStream())
            {
                Entry.Extract(ms);
                return ms.ToArray();
            }
        }

        private static string WithoutExtension(string EntryName)
        {
            // Only the last dot counts and the folder part stays, so dir/a.b.shp becomes dir/a.b.
            int dot = EntryName.LastIndexOf('.');
            return dot < 0 ? EntryName : EntryName.Substring(0, dot);
        }
    }
}
