/*
 * Turns image files and their companion world files into map image layers handed to a callback.
 * The FileInfo overload looks on disk for a world file beside each supported image and adds it to
 * the input. The proxy overload then groups files by name without extension, pairs each supported
 * image with a world file from its group, and reads them into definitions. When that work
 * completes, each definition becomes a rotated, enveloped image layer; if it faults, a message box
 * is shown instead.
 */
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
  static class GeoRefImageFactory
  {
    public static void CreateLayers(IEnumerable<FileInfo> cFileInfos, Action<ImageLayerProxy> cCallback)
    {
      Debug.Assert(cFileInfos != null);
      // Null input asserts in debug builds and otherwise returns silently, so the callback never
      // runs.
      if (cFileInfos == null)
        return;

      List<FileInfo> pWorldFiles = new List<FileInfo>();
      foreach (FileInfo fileinfo in cFileInfos)
      {
        FileInfo wordFileinfo = FindWorldFile(fileinfo);
        if (wordFileinfo != null)
          pWorldFiles.Add(wordFileinfo);
      }

      // Found world files share the image's name without extension, so the later grouping puts
      // each one in its image's group.
      CreateLayers(cFileInfos.Select(x => new FileInfoProxy(x)).Concat(pWorldFiles.Select(x => new FileInfoProxy(x))), cCallback);

    }

    public static void CreateLayers(IEnumerable<FileInfoProxy> cFileInfos, Action<ImageLayerProxy> cCallback)
    {
      Debug.Assert(cFileInfos != null);
      if (cFileInfos == null)
        return;

      // This throws if the calling thread has no synchronization context; the grouping, file
      // reading and continuations all run on that captured context rather than on a pool thread.
      TaskScheduler pFromCurrentSynchronizationContext = TaskScheduler.FromCurrentSynchronizationContext();
      List<GeoRefImageDef> pImageDefs = new List<GeoRefImageDef>();

      var pTask = Task.Factory.StartNew(() =>
      {
        // Obtain files list
        IList<FileInfoProxy> pFileInfoProxies = cFileInfos.OrderBy(x => x.Name).ToList();

        // Group files by name
        IEnumerable<IGrouping<string, FileInfoProxy>> pFilesGroupedByName = pFileInfoProxies.GroupBy(x => Path.GetFileNameWithoutExtension(x.Name));
        // Casting to data definition of georef images
        foreach (IGrouping<string, FileInfoProxy> pFileGroup in pFilesGroupedByName)
        {
          // The closure reassigns the captured variable, so the continuation below reads the final
          // list.
          pImageDefs = pImageDefs.Concat(CreateImageDefs(pFileGroup)).ToList();
        }
      }, CancellationToken.None, TaskCreationOptions.None, pFromCurrentSynchronizationContext);

      pTask.ContinueWith(res => { AddImages(pImageDefs, cCallback); }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, pFromCurrentSynchronizationContext);
      // The exception itself is not shown or rethrown; only this fixed message appears.
      pTask.ContinueWith(res => { MessageBox.Show("Soubory se nepodařilo načíst."); }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, pFromCurrentSynchronizationContext);
    }

    private static FileInfo FindWorldFile(FileInfo cFileInfo)
    {
      // For "a.tif" this yields "tif"; the dot is stripped so it can be matched against the
      // supported formats.
      string pFileExtension = Path.GetExtension(cFileInfo.Name).Replace(".", "");
      if (WorldFile.SupportedFormats.FirstOrDefault(x => x.Equals(pFileExtension, StringComparison.InvariantCultureIgnoreCase)) != null)
      {
        string wFileExt = WorldFile.GetExtension(pFileExtension);
        string wFileExtPlus = String.Format(".{0}w", pFileExtension);
        // For "C:\maps\a.tif" this drops three letters plus the dot, giving "C:\maps\a"; the
        // result is tried first with the WorldFile extension, then with ".tifw".
        string pShortFileName = cFileInfo.FullName.Substring(0, cFileInfo.FullName.Length - pFileExtension.Length - 1);

        string pWorldFileName = String.Format("{0}{1}", pShortFileName, wFileExt);
        if (!File.Exists(pWorldFileName))
          pWorldFileName = String.Format("{0}{1}", pShortFileName, wFileExtPlus);

        if (File.Exists(pWorldFileName))
          return new FileInfo(pWorldFileName);
      }

      // Null means the extension is unsupported or neither candidate file exists.
      return null;
    }

    private static void AddImages(List<GeoRefImageDef> imageDefs, Action<ImageLayerProxy> cCallback)
    {
      foreach (GeoRefImageDef hImageDef in imageDefs)
      {
        // With a null callback no layers are built at all.
        if (cCallback != null)
        {
          var proxy = new ImageLayerProxy(CreateElementLayer(hImageDef.FileName, hImageDef.FullFileName, hImageDef.Source, hImageDef.WorldFile)) { LayerName = hImageDef.FileName };
          cCallback(proxy);
        }
      }
    }
    
    private static List<GeoRefImageDef> CreateImageDefs(IEnumerable<FileInfoProxy> files)
    {
      List<GeoRefImageDef> hOutList = new List<GeoRefImageDef>(0);

      foreach (FileInfoProxy hFileInfo in files)
      {
        string pFileExtension = Path.GetExtension(hFileInfo.Name).Replace(".", "");
        if (WorldFile.SupportedFormats.FirstOrDefault(x => x.Equals(pFileExtension, StringComparison.InvariantCultureIgnoreCase)) != null)
        {
          string pValidWFExt = WorldFile.GetExtension(pFileExtension);
          string pValidWFExtPlus = String.Format(".{0}w", pFileExtension);
          // Within one group, a file with the WorldFile extension wins over one with the extension
          // plus "w"; with neither, the image still gets a definition, just without a world file.
          FileInfoProxy pWorldFileInfo = files.Where(x => x.Extension.Equals(pValidWFExt, StringComparison.InvariantCultureIgnoreCase)).Concat(files.Where(x => x.Extension.Equals(pValidWFExtPlus, StringComparison.InvariantCultureIgnoreCase))).FirstOrDefault();

          hOutList.Add(DefineImage(hFileInfo, pWorldFileInfo));
        }
      }

      return hOutList;
    }

    private static GeoRefImageDef DefineImage(FileInfoProxy imageSource, FileInfoProxy worldFileSource)
    {
      WorldFile pWorldFile = null;
      // Without a world file the definition keeps a null WorldFile, and its layer later gets a
      // null envelope.
      if (worldFileSource != null)
      {
        pWorldFile = new WorldFile(worldFileSource.Content);
      }

      return new GeoRefImageDef()
      {
        FileName = imageSource.Name,
        FullFileName = imageSource.FileName,
        Source = imageSource.Content,
        WorldFile = pWorldFile
      };
    }

    private static Image CreateImage(byte[] Content)
    {
      using (MemoryStream stPic = new MemoryStream(Content))
      {
        BitmapImage imgBmp = new BitmapImage();
        imgBmp.BeginInit();
        // OnLoad decodes every byte during EndInit, so the stream can be disposed when the using
        // block ends; Freeze then makes the bitmap usable across threads.
        imgBmp.CacheOption = BitmapCacheOption.OnLoad;
        imgBmp.StreamSource = stPic;
        imgBmp.EndInit();
        imgBmp.Freeze();
        return new Image() { Source = imgBmp };
      }
    }

    private static SolvelinImageLayer CreateElementLayer(string cLayerName, string cImageFileName, byte[] cImageContent, WorldFile cWorldFile)
    {
      Image hImage = CreateImage(cImageContent);
      hImage.Stretch = Stretch.Fill;
      BitmapSource pBmp = hImage.Source as BitmapSource;

      Envelope hEnvelope = null;

      double pScale, pScale180, pAngle = 0;
      if (cWorldFile != null)
      {
        // Each scale is the length of a pixel step including its skew; CellWidth 2 with skew 0
        // gives 2.
        pScale = Math.Sqrt(Math.Pow(cWorldFile.CellWidth, 2) + Math.Pow(cWorldFile.HorizontalSkew, 2));
        pScale180 = Math.Sqrt(Math.Pow(cWorldFile.CellHeight, 2) + Math.Pow(cWorldFile.VerticalSkew, 2));

        // With zero skew this is 360 degrees, a full turn that leaves the image unrotated.
        pAngle = 360 - (Math.Asin(cWorldFile.HorizontalSkew / pScale) / Math.PI * 180);

        // TopLeftX 100 with CellWidth 2 gives 99; a 50-pixel-wide image at scale 2 then reaches
        // 199.
        double pMinX = cWorldFile.TopLeftX - cWorldFile.CellWidth / 2;
        double pMaxY = cWorldFile.TopLeftY + cWorldFile.CellHeight / 2;
        MapPoint pTL = new MapPoint(pMinX, pMaxY - pScale180 * pBmp.PixelHeight);
        MapPoint pDR = new MapPoint(pMinX + pScale * pBmp.PixelWidth, pMaxY);

        hEnvelope = new Envelope(pTL, pDR);
      }
      // With no world file this stores a null envelope on the image.
      ElementLayer.SetEnvelope(hImage, hEnvelope);

      SolvelinImageLayer hImageLayer = new SolvelinImageLayer(cImageFileName);
      hImageLayer.ID = cLayerName;
      hImageLayer.Children.Add(hImage);

      RotateTransform hRotate = new RotateTransform();
      // Stays 0 when there is no world file.
      hRotate.Angle = pAngle;
      hImage.RenderTransform = hRotate;

      return hImageLayer;
    }
  }
}
