/*
 * Holds a file's name, full path, extension and byte content, built either by reading a FileInfo
 * from disk or from a given path and byte array.
 */
using System;
using System.IO;

namespace Solvelin.WebGIS.Kernel
{
    public class FileInfoProxy
    {
        public string Name { get; private set; }
        public string FileName { get; private set; }
        public string Extension { get; private set; }
        public byte[] Content { get; private set; }

        public FileInfoProxy(FileInfo cFileInfo)
        {
            // A null FileInfo leaves every property null.
            if (cFileInfo != null)
            {
                Name = cFileInfo.Name;
                FileName = cFileInfo.FullName;
                Extension = cFileInfo.Extension;

                using (FileStream Stream = cFileInfo.OpenRead())
                {
                    Content = new byte[Stream.Length];
                    Stream.Read(Content, 0, Convert.ToInt32(Stream.Length));
                    Stream.Close();
                }
            }
        }
        public FileInfoProxy(string cFullFileName, byte[] cContent)
        {
            Name = System.IO.Path.GetFileName(cFullFileName);
            // Only FileName gets forward slashes turned into backslashes, e.g. "a/b.txt" gives
            // FileName "a\b.txt", Name "b.txt", Extension ".txt".
            FileName = cFullFileName.Replace('/', '\\');
            Extension = System.IO.Path.GetExtension(cFullFileName);
            Content = cContent;
        }
    }
}
