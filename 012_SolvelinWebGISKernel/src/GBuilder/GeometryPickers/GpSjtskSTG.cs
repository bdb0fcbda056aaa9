/*
 * Converts between map geometries and ST_Geometry text, one geometry per record ended by a
 * semicolon, for points, lines and polygons. Writing and parsing go through the CreateSTGeometry
 * and CreateGeometry extensions. The South West variant passes geometries through ReverseXY with
 * AxisConstant -1 on the way out and on the way in. The precision of written coordinates comes
 * from the decimal places in the current formatter's Format string.
 */
using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using ESRI.ArcGIS.Client.Geometry;
using System.Text;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.STGeometry;
using System.Text.RegularExpressions;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
  public abstract class GpSjtskSTG : GeometryPicker
  {
    protected bool YXOrder { get; set; }
    protected int AxisConstant { get; set; }

    public GpSjtskSTG()
    {
      Formats = new ICoordFormater[]
      {
        new CfDecimal(),
        new CfInt()
      };
      CurrentFormat = Formats[0];
    }

    public override string GetText(IEnumerable<Geometry> Geometries)
    {
      StringBuilder cSB = new StringBuilder();

      Geometry _Geometry;
      // Counts the digits after the first dot in the format string; for example, a Format of
      // "0.00" gives 2. A format without a dot rounds to whole units.
      int _Round = CurrentFormat.Format.Contains(".") ? CurrentFormat.Format.Split('.')[1].Length : 0;


      foreach (var _OriginalGeometry in Geometries)
      {
        if (YXOrder)
        {
          _Geometry = _OriginalGeometry.ReverseXY(AxisConstant);
        }
        else
        {
          _Geometry = _OriginalGeometry;
        }

        // Each geometry is cloned, rounded to _Round decimals, serialized, and written with a
        // trailing ';' on its own line.
        cSB.AppendLine( string.Format("{0};",_Geometry.Clone().Round(_Round).CreateSTGeometry()));
      }

      return cSB.ToString();
    }

    public override ESRI.ArcGIS.Client.Geometry.Geometry[] GetGeometries(string Source)
    {
      List<ESRI.ArcGIS.Client.Geometry.Geometry> _Ret = new List<ESRI.ArcGIS.Client.Geometry.Geometry>();

      ESRI.ArcGIS.Client.Geometry.Geometry _Geometry;

      // Matches a digit run, a minus and another digit run, which is a negative number written
      // directly after another number with no space between them.
      Regex _MinusNummbers = new Regex("[0-9]+\\-[0-9]+");

      try
      {
        string _Values = Source.Replace(string.Format("{0}", '\r'), "");
        MatchCollection _Matches = _MinusNummbers.Matches(_Values);
        string _NewValue;
        // Example: "750000-1050000" becomes "750000 -1050000", so CreateGeometry sees the two
        // coordinates as separate tokens.
        foreach (var _Match in _Matches)
        {
          _NewValue = _Match.ToString().Replace("-", " -");
          _Values = _Values.Replace(_Match.ToString(), _NewValue);
        }
        // Records are split on ';' only; after carriage returns are removed, line feeds inside a
        // record stay and are trimmed only from its ends.
        string[] _StgValues = _Values.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        
        StringBuilder cSBSkipped = new StringBuilder();
        foreach (var _Value in _StgValues)
        {
          try
          {
            // Both a null result and an exception put the trimmed record into the skipped list.
            _Geometry = _Value.Trim().CreateGeometry();
            if (_Geometry != null)
            {
              if (YXOrder)
              {
                _Geometry = _Geometry.ReverseXY(AxisConstant);
              }
              
              _Ret.Add(_Geometry);
            }
            else
            {
              cSBSkipped.AppendLine(_Value.Trim());
            }
          }

          catch (Exception)
          {
            cSBSkipped.AppendLine(_Value.Trim());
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
  }

  public class GpSjtskEastNorthSTG : GpSjtskSTG
  {
    public GpSjtskEastNorthSTG()
    {
      AxisConstant = 1;
      YXOrder = false;
      Name = "S-JTSK 'East North' (ST_Geometry)";
      Description = "bod, linie, polygon\nS-JTSK/Krovak East North (Greenwich) [EPSG:5514]";
      UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended, GBuilderUserMode.ST_Geometry };
    }
  }

  public class GpSjtskSouthWestSTG : GpSjtskSTG
  {
    public GpSjtskSouthWestSTG()
    {
      AxisConstant = -1;
      YXOrder = true;
      Name = "S-JTSK 'South West' (ST_Geometry)";
      Description = "bod, linie, polygon\nS-JTSK/Krovak South West (Ferro) [EPSG:2065]";
      UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended, GBuilderUserMode.ST_Geometry };
    }
  }
}
