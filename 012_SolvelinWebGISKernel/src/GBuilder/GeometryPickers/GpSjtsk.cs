/*
 * Reads and writes S-JTSK coordinates as plain text, one pair per line, with the two values
 * separated by spaces or tabs. The two concrete pickers differ only in AxisConstant, which
 * multiplies every value (1 keeps signs, -1 flips them), and YXOrder, which swaps the column
 * order. GetText and GetGeometries apply both settings the same way, so text written by one picker
 * reads back to the same points. Parsing yields one MapPoint per valid line.
 */
using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using ESRI.ArcGIS.Client.Geometry;
using System.Text;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
  public abstract class GpSjtsk : GeometryPicker
  {
    protected bool YXOrder { get; set; }
    protected int AxisConstant { get; set; }

    public GpSjtsk()
    {
      Formats = new ICoordFormater[]
      {
        new CfDecimal(),
        new CfDecimalColon(),
        new CfInt()
      };
      CurrentFormat = Formats[0];
    }

    public override string GetText(IEnumerable<Geometry> Geometries)
    {
      StringBuilder cSB = new StringBuilder();

      // With YXOrder the Y value is printed first.
      string _Format = YXOrder ? "{1} {0}\n" : "{0} {1}\n";

      foreach (var _Geometry in Geometries)
      {
        // Every vertex of every geometry becomes its own line; the output does not mark where one
        // geometry ends and the next begins.
        foreach (var point in _Geometry.ToPointCollection())
        {
          cSB.AppendFormat(
            _Format,
            GetValueAsString(point.X * AxisConstant),
            GetValueAsString(point.Y * AxisConstant));
        }
      }

      return cSB.ToString();
    }

    private string GetValueAsString(double Value)
    {
      return CurrentFormat.ValueToString(Value);
    }

    public override ESRI.ArcGIS.Client.Geometry.Geometry[] GetGeometries(string Source)
    {
      List<ESRI.ArcGIS.Client.Geometry.Geometry> _Ret = new List<ESRI.ArcGIS.Client.Geometry.Geometry>();

      string[] _Temp;
      char[] _Splitter = new char[] { ' ', '\t' };
      double[] _Coords;

      // Worked example for the South West picker: the line "1050000 750000" gives Coords [1050000,
      // 750000]. _XOrder is 1, so X = 750000 * -1 = -750000 and Y = 1050000 * -1 = -1050000.
      int _XOrder = YXOrder ? 1 : 0;
      int _YOrder = YXOrder ? 0 : 1;

      try
      {
        // Input is split on both line break characters and empty entries are dropped, so CRLF
        // endings and blank lines add no records.
        string[] _Values = Source.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        ESRI.ArcGIS.Client.Geometry.Geometry _Geometry;
        StringBuilder cSBSkipped = new StringBuilder();
        foreach (var _Value in _Values)
        {
          // A line that fails to parse or throws is collected as skipped instead of stopping the
          // rest of the input.
          try
          {
            _Temp = _Value.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
            if (CreateCoords(_Temp, out _Coords))
            {
              _Geometry = new ESRI.ArcGIS.Client.Geometry.MapPoint(_Coords[_XOrder] * AxisConstant, _Coords[_YOrder] * AxisConstant);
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
  }

  public class GpSjtskEastNorth : GpSjtsk
  {
    public GpSjtskEastNorth()
    {
      AxisConstant = 1;
      YXOrder = false;
      Name = "S-JTSK 'East North'";
      Description = "S-JTSK/Krovak East North (Greenwich) [EPSG:5514]";
      UserModes = new GBuilderUserMode[] { default(GBuilderUserMode) };
    }
  }

  public class GpSjtskSouthWest : GpSjtsk
  {
    public GpSjtskSouthWest()
    {
      AxisConstant = -1;
      YXOrder = true;
      Name = "S-JTSK 'South West'";
      Description = "S-JTSK/Krovak South West (Ferro) [EPSG:2065]";
      UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
    }
  }
}
