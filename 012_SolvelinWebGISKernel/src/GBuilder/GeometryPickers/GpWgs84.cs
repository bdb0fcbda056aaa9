/*
 * Reads and writes WGS 84 latitude/longitude text and converts between it and S-JTSK map points
 * through one shared SjtskWgs84CoordTransformer. The concrete pickers vary three settings:
 * LatLonOrder (every one puts latitude first), ShowPofC, which adds or strips N/S/E/W letters, and
 * InnerSeparator, which joins the pair on output and, through a rebuilt regex, splits it on input.
 * Degree-minute and degree-minute-second formats are split by their own regexes instead of the
 * separator. Each text line yields one point, and lines that cannot be read are collected and
 * reported through Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Solvelin.WebGIS.Kernel.CoordTransformations;
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
  public abstract class GpWgs84 : GeometryPicker
  {
    private SjtskWgs84CoordTransformer _Transformer = new SjtskWgs84CoordTransformer();
    /// <summary>
    /// Matches one optional hemisphere letter followed by any spaces at the end of a token.
    /// </summary>
    private Regex _PofCReplace = new Regex("[nNsSeEwW]?[ ]*$");
    

    /// <summary>
    /// Setting the separator rebuilds _SeparatorRegex, so it must be set through this property, not
    /// the field, for parsing to use it.
    /// </summary>
    public string InnerSeparator
    {
      get { return _InnerSeparator; }
      set 
      { 
        _InnerSeparator = value;
        SetSeparatorRegex();
      }
    }
    protected bool LatLonOrder { get; set; }
    protected bool ShowPofC { get; set; }

    /// <summary>
    /// Matches a degree token such as "50°" and a minute token with an optional decimal part such
    /// as "5.5'". The first match of each belongs to the first coordinate and the second match to
    /// the second coordinate.
    /// </summary>
    Regex[] _DegMinSplitters = new Regex[] { 
      new Regex(@"[0-9]+°"), 
      new Regex(@"[0-9]+[.,]?[0-9]*'"),
    };
    /// <summary>
    /// Matches degrees, whole minutes, and the seconds number that follows a minute mark; the
    /// seconds are captured together with that leading apostrophe.
    /// </summary>
    Regex[] _DegMinSecSplitters = new Regex[] { 
      new Regex(@"[0-9]+°"), 
      new Regex(@"[0-9]+'"),
      new Regex(@"'[ ]*[0-9]+[.,]?[0-9]*"),
    };
    private string _InnerSeparator;

    public GpWgs84()
    {
      Formats = new List<ICoordFormater>()
      {
        new CfDegMinSec(),
        new CfDegMin(),
        new CfDecimal(),        
      };
      CurrentFormat = Formats[0];
    }

    private void SetSeparatorRegex()
    {
      _SeparatorRegex = new Regex(string.Format("[ ]*{0}[ ]*", InnerSeparator));
    }

    public override string GetText(IEnumerable<ESRI.ArcGIS.Client.Geometry.Geometry> Geometries)
    {
      StringBuilder cSB = new StringBuilder();

      MapPoint _Point;

      // Output is the latitude text, the separator, a space, then the longitude. With no separator
      // set, the null argument formats as empty, so the pair is joined by a single space.
      string _Format = LatLonOrder ? "{1}{2} {0}\n" : "{0}{2} {1}\n";

      foreach (var _Geometry in Geometries)
      {
        foreach (var point in _Geometry.ToPointCollection())
        {
          // Map coordinates are converted back into longitude (X) and latitude (Y) before
          // formatting.
          _Point = _Transformer.InverseTransformNormalized(point);
          cSB.AppendFormat(
            _Format,
            AppendPofC(_Point.X, true),
            AppendPofC(_Point.Y, false),
            InnerSeparator);
        }
      }

      return cSB.ToString();
    }

    /// <summary>
    /// Negative values are printed as their absolute value followed by W or S; zero and positive
    /// values get E or N. For example, a longitude of -3.5 becomes the formatted 3.5 followed by W.
    /// </summary>
    private string AppendPofC(double Value, bool IsXCoord)
    {
      if (ShowPofC)
      {
        string _Format = string.Empty;
        double _Temp = Value;
        if (IsXCoord)
        {
          _Format = "{0}E";
          if (_Temp < 0)
          {
            _Temp = Math.Abs(_Temp);
            _Format = "{0}W";
          }
        }
        else
        {
          _Format = "{0}N";
          if (_Temp < 0)
          {
            _Temp = Math.Abs(_Temp);
            _Format = "{0}S";
          }
        }

        return string.Format(_Format, CurrentFormat.ValueToString(_Temp));
      }

      return CurrentFormat.ValueToString(Value);
    }

    public override Geometry[] GetGeometries(string Source)
    {
      List<Geometry> _Ret = new List<Geometry>();

      string[] _Temp;
      double[] _Coords;

      // With LatLonOrder the first token is latitude, so longitude is read from index 1. The point
      // is built with X = longitude and Y = latitude, then transformed to map coordinates.
      int _LonOrder = LatLonOrder ? 1 : 0;
      int _LatOrder = LatLonOrder ? 0 : 1;

      try
      {
        string[] _Values = Source.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        StringBuilder cSBSkipped = new StringBuilder();
        foreach (var _Value in _Values)
        {
          try
          {
            _Temp = SplitValue(_Value);

            if (ShowPofC)
            {
              // Tokens that are blank after the hemisphere letter is removed are dropped, so "50.1
              // N 14.4 E" split on whitespace reduces to the two tokens "50.1" and "14.4".
              _Temp = _Temp.Select(x => _PofCReplace.Replace(x, ""))
                .Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            }

            if (CreateCoords(_Temp, out _Coords))
            {
              Geometry _Geometry = _Transformer.TransformNormalized(new ESRI.ArcGIS.Client.Geometry.MapPoint(_Coords[_LonOrder], _Coords[_LatOrder]));


              if (_Geometry != null)
              {
                _Ret.Add(_Geometry);
              }
            }
            else
            {
              cSBSkipped.AppendLine(_Value);
            }
          }

          catch (Exception)
          {
            cSBSkipped.AppendLine(_Value);
          }
        }
        ShowSkippedRecords(cSBSkipped.ToString());
      }
      catch (Exception ex)
      {        
        ShowErrMessage(ex);
      }

      return _Ret.ToArray();
    }
    Regex _SeparatorRegex = new Regex("\\s+");

    private string[] SplitValue(string Value)
    {
      // Example: "50°5.5' 14°25.3'" gives degrees 50° and 14° and minutes 5.5' and 25.3', returned
      // as "50°5.5" and "14°25.3". If a minute part is missing, its slot stays null and Replace
      // throws; the caller records that line as skipped.
      if (CurrentFormat is CfDegMin)
      {
        string _Val = Value;
        string[] _VS = new string[4];

        for (int i = 0; i < _DegMinSplitters.Length; i++)
        {
          Regex _DMS = _DegMinSplitters[i];
          MatchCollection _Matches = _DMS.Matches(_Val);
          if (_Matches.Count > 0)
          {
            _VS[i] = _Matches[0].Value;
          }
          if (_Matches.Count > 1)
          {
            _VS[i + 2] = _Matches[1].Value;
          }
        }

        return new string[] { string.Format("{0}{1}", _VS[0], _VS[1].Replace("'", "")), string.Format("{0}{1}", _VS[2], _VS[3].Replace("'", "")) };
      }

      if (CurrentFormat is CfDegMinSec)
      {
        // Two apostrophes are first turned into a double quote, so a seconds mark is not read as a
        // minute mark.
        string _Val = Value.Replace("''","\"");
        string[] _VS = new string[6];

        for (int i = 0; i < _DegMinSecSplitters.Length; i++)
        {
          Regex _DMS = _DegMinSecSplitters[i];
          MatchCollection _Matches = _DMS.Matches(_Val);
          if (_Matches.Count > 0)
          {
            _VS[i] = _Matches[0].Value;
          }
          if (_Matches.Count > 1)
          {
            _VS[i + 3] = _Matches[1].Value;
          }
        }

        // Example: 50°5'30.5" 14°25'10" is returned as "50°5'30.5" and "14°25'10"; a missing
        // seconds part adds an empty string.
        return new string[] { 
          string.Format("{0}{1}{2}", _VS[0], _VS[1], string.IsNullOrWhiteSpace(_VS[2]) ? string.Empty : _VS[2].Replace("'", "")), 
          string.Format("{0}{1}{2}", _VS[3], _VS[4], string.IsNullOrWhiteSpace(_VS[5]) ? string.Empty : _VS[5].Replace("'", "")) 
        };
      }
      // Any other format splits on the separator regex: whitespace by default, or the set
      // separator with optional spaces around it. For example, "50.1 , 14.4" with "," gives two
      // tokens.
      return _SeparatorRegex.Split(Value.Trim());
    }
  }

  public class GpWgs84LatLon : GpWgs84
  {
    public GpWgs84LatLon()
    {
      LatLonOrder = true;
      ShowPofC = false;
      Name = "WGS84 - Lat Lon";
      Description = "WGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { default(GBuilderUserMode) };

    }
  }

  public class GpWgs84LatLonPC : GpWgs84
  {
    public GpWgs84LatLonPC()
    {
      LatLonOrder = true;
      ShowPofC = true;
      Name = "WGS84 - Lat[NS] Lon[EW]";
      Description = "souřadnice s uvedením světových stran\nWGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { default(GBuilderUserMode) };
    }
  }

  public class GpWgs84LatLonCl : GpWgs84
  {
    public GpWgs84LatLonCl()
    {
      // Assigning InnerSeparator here rebuilds the split regex, so parsing expects a comma between
      // the two values.
      InnerSeparator = ",";
      LatLonOrder = true;
      ShowPofC = false;
      Name = "WGS84 - Lat, Lon";
      Description = "WGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { default(GBuilderUserMode) };
    }
  }

  public class GpWgs84LatLonPCCl : GpWgs84
  {
    public GpWgs84LatLonPCCl()
    {
      InnerSeparator = ",";
      LatLonOrder = true;
      ShowPofC = true;
      Name = "WGS84 - Lat[NS], Lon[EW]";
      Description = "souřadnice s uvedením světových stran\nWGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { default(GBuilderUserMode) };
    }
  }

  public class GpWgs84LatLonScl : GpWgs84
  {
    public GpWgs84LatLonScl()
    {
      InnerSeparator = ";";
      LatLonOrder = true;
      ShowPofC = false;
      Name = "WGS84 - Lat; Lon";
      Description = "WGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
      // Formats is a List here, so the extra formatter is added after the base constructor has
      // filled in the three defaults.
      Formats.Add(new CfDecimalColon());
    }
  }

  public class GpWgs84LatLonPCScl : GpWgs84
  {
    public GpWgs84LatLonPCScl()
    {
      InnerSeparator = ";";
      LatLonOrder = true;
      ShowPofC = true;
      Name = "WGS84 - Lat[NS]; Lon[EW]";
      Description = "souřadnice s uvedením světových stran\nWGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
      Formats.Add(new CfDecimalColon());
    }
  }
}
