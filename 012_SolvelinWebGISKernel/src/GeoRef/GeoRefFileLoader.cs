/*
 * Turns a file path or a set of files into image layers and passes each result to the caller's
 * callback. A plain file goes straight to GeoRefImageFactory.CreateLayers. A path reaching into a
 * zip archive is split into archive and entry, and the matching entries are read and passed on.
 * Whole zip files are read unfiltered. Nothing found is reported as null, but a blank path returns
 * without calling back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Microsoft.Win32;
using System.IO;
using Solvelin.WPFTools.FileDialogs;
using ESRI.ArcGIS.Client.Symbols;
using ESRI.ArcGIS.Client.FeatureService;
using System.Windows.Threading;
using Solvelin.WebGIS.Kernel.MapManagement;
using Ionic.Zip;
using Solvelin.WPFTools.Files;
using Solvelin.WebGIS.Kernel.Support;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public static class GeoRefFileLoader
    {
        public static void Load(string cFileName, Action<ImageLayerProxy> cCallback)
        {
            if (String.IsNullOrWhiteSpace(cFileName))
                return;
            else if (File.Exists(cFileName))
            {
                LoadImageFiles(new List<FileInfo> { new FileInfo(cFileName) }, cCallback);
            }
            else if (ZipFileHelper.IsZipFileName(cFileName))
            {
                string lZipFileName = ZipFileHelper.GetZipFileName(cFileName);
                List<FileInfoProxy> lFiList = new List<FileInfoProxy>();
                using (ZipFile lZipFile = ZipFile.Read(lZipFileName, new ReadOptions() { Encoding = Encoding.UTF8 }))
                {
                    // Takes the path after the archive name and its separator, drops the extension
                    // and turns backslashes into slashes. If GetZipFileName gives C:\data\maps.zip
                    // for C:\data\maps.zip\sub\plan.png, the filter becomes sub/plan.
                    string lImgFiName = cFileName.Substring(lZipFileName.Length + 1);
                    lImgFiName = lImgFiName.Substring(0, lImgFiName.LastIndexOf('.')).Replace('\\', '/');
                    lFiList = ZipReader.ReadZipContent(lZipFile, lZipFileName, new List<string>() { lImgFiName });
                }
                if (lFiList.Count == 0)
                {
                    cCallback(null);
                    return;
                }
                GeoRefImageFactory.CreateLayers(lFiList, cCallback);
            }
            else
                cCallback(null);
        }
        public static void Load(IEnumerable<FileInfo> FileInfos, Action<ImageLayerProxy> cCallback)
        {
            // Zip files are picked by extension, ignoring case; Except leaves all other files to
            // be loaded as images.
            IEnumerable<FileInfo> lZipFis = FileInfos.Where(x => x.Extension.Equals(".zip", StringComparison.InvariantCultureIgnoreCase));
            lZipFis.ToList().ForEach(x => LoadZipFile(x, cCallback));
            IEnumerable<FileInfo> lImgFis = FileInfos.Except(lZipFis);
            LoadImageFiles(lImgFis, cCallback);
        }
        private static void LoadZipFile(FileInfo cFileInfo, Action<ImageLayerProxy> cCallback)
        {
            List<FileInfoProxy> lFiList = new List<FileInfoProxy>();
            using (FileStream fs = cFileInfo.OpenRead())
            {
                using (ZipFile lZipFile = ZipFile.Read(fs, new ReadOptions() { Encoding = Encoding.UTF8 }))
                {
                    // A null filter reads all entries. They are collected before the archive and
                    // stream are disposed, and layers are created afterwards.
                    lFiList = ZipReader.ReadZipContent(lZipFile, cFileInfo.FullName, null);
                }
                fs.Close();
            }
            GeoRefImageFactory.CreateLayers(lFiList, cCallback);
        }
        private static void LoadImageFiles(IEnumerable<FileInfo> cFileInfos, Action<ImageLayerProxy> cCallback)
        {
            GeoRefImageFactory.CreateLayers(cFileInfos, cCallback);
        }
    }
}
