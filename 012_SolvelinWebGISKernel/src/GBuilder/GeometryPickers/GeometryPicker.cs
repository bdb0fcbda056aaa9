/*
 * Base class for pickers that turn map geometries into coordinate text and back. It holds the
 * chosen coordinate formatter, display metadata and a bindable Message that reports parse
 * problems. Subclasses override GetText and GetGeometries; the base versions return an empty
 * string and an empty array. CreateCoords converts a two-token line through CurrentFormat, and the
 * Show helpers put skipped records and exceptions into Message, which raises a change notification
 * for bound views.
 */
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
  public abstract class GeometryPicker : ViewModelBase, IGeometryPicker
  {
    private string _Message;
    public string Message
    {
      get { return _Message; }
      set
      {
        _Message = value;
        NotifyPropertyChanged("Message");
      }
    }

    private ICoordFormater _CurrentFormat;


    #region IGeometryPicker Members

    public GBuilderUserMode[] UserModes { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public IList<ICoordFormater> Formats { get; set; }
    public ICoordFormater CurrentFormat
    {
      get { return _CurrentFormat; }
      set
      {
        _CurrentFormat = value;
        NotifyPropertyChanged("CurrentFormat");
      }
    }

    private string _FileExtension = "txt";
    public string FileExtension
    {
      get { return _FileExtension; }
      set { _FileExtension = value; }
    }

    #endregion

    #region IGeometryPicker Members
    public virtual string GetText(IEnumerable<Geometry> Geometries)
    {
      return string.Empty;
    }

    /// <summary>
    /// Projects each graphic to its geometry and passes the array to the virtual geometry overload,
    /// so subclass overrides of GetText handle graphics too.
    /// </summary>
    public virtual string GetText(IEnumerable<Graphic> Graphics)
    {
      return GetText(Graphics.Select(x => x.Geometry).ToArray());
    }

    public virtual ESRI.ArcGIS.Client.Geometry.Geometry[] GetGeometries(string Source)
    {
      return new ESRI.ArcGIS.Client.Geometry.Geometry[] { };
    }
    #endregion

    /// <summary>
    /// Succeeds only for exactly two tokens that CurrentFormat parses to non-NaN values. One or
    /// three tokens, or an unparsable one, return false with Coords left null. CurrentFormat must
    /// already be set.
    /// </summary>
    protected bool CreateCoords(string[] Source, out double[] Coords)
    {
      bool _ret = false;
      Coords = null;

      if (Source.Length == 2)
      {
        double dX = CurrentFormat.ValueToDouble(Source[0]);
        double dY = CurrentFormat.ValueToDouble(Source[1]);
        if (!double.IsNaN(dX) && !double.IsNaN(dY))
        {
          Coords = new double[] { dX, dY };
          _ret = true;
        }
      }

      return _ret;
    }

    /// <summary>
    /// Blank or whitespace-only text leaves Message unchanged, so input that parsed completely
    /// shows nothing.
    /// </summary>
    protected void ShowSkippedRecords(string Message)
    {
      if (!string.IsNullOrWhiteSpace(Message))
      {
        ShowMessage(string.Format("Nezpracované záznamy:\n\n{0}", Message));
      }
    }

    protected void ShowErrMessage(Exception ex)
    {
      ShowMessage(string.Format("Vytvoření zákresů ze zadaných souřadnic se nezdařilo.\n\n{0}", ex.Message));
    }

    private void ShowMessage(string Message)
    {
      this.Message = Message;
    }
  }
}
