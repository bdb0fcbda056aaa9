/*
 * View model holding the inputs of a parcel search for data binding: the cadastral area, the
 * numbering kind, a free-text parcel designation and the page. Every property setter raises a
 * change notification. Setting the designation text splits it into a main number and a sub number.
 * ToNativeParams then copies the current state into a ParcelaQueryParams object.
 */
using Solvelin.Ruian.Model;
using Solvelin.Ruian.Query;
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Solvelin.Ruian.VM {
  public class ParcelaQueryParamsVM : ViewModelBase {


    /// <summary>
    /// Matches each run of decimal digits; ParseParcelaDef uses only the first two runs.
    /// </summary>
    private Regex _NumRegex = new Regex(@"([0-9]+)");

    Katastr _CxKatastr;
    List<CisDruhCislovani> _LxDruhCislovani;
    CisDruhCislovani _CxDruhCislovani;
    string _ParcelaDef;
    int? _KmCis;
    int? _PodCis;
    int _Stranka;


    public Katastr CxKatastr {
      get { return _CxKatastr; }
      set {
        _CxKatastr = value;
        NotifyPropertyChanged("CxKatastr");
      }
    }

    public List<CisDruhCislovani> LxDruhCislovani {
      get { return _LxDruhCislovani; }
      set {
        _LxDruhCislovani = value;
        NotifyPropertyChanged("LxDruhCislovani");
      }
    }

    public CisDruhCislovani CxDruhCislovani {
      get { return _CxDruhCislovani; }
      set {
        _CxDruhCislovani = value;
        NotifyPropertyChanged("CxDruhCislovani");
      }
    }

    public string ParcelaDef {
      get { return _ParcelaDef; }
      set {
        _ParcelaDef = value;
        NotifyPropertyChanged("ParcelaDef");
        // Parsing runs after this notification, so KmCis and PodCis change and notify after
        // ParcelaDef does.
        ParseParcelaDef();
      }
    }

    public int? KmCis {
      get { return _KmCis; }
      set {
        _KmCis = value;
        NotifyPropertyChanged("KmCis");
      }
    }

    public int? PodCis {
      get { return _PodCis; }
      set {
        _PodCis = value;
        NotifyPropertyChanged("PodCis");
      }
    }

    public int Stranka {
      get { return _Stranka; }
      set {
        _Stranka = value;
        NotifyPropertyChanged("Stranka");
      }
    }

    public ParcelaQueryParamsVM() {
      LxDruhCislovani = new List<CisDruhCislovani> {
           new CisDruhCislovani {Value=null, Description="nevybráno"},
           new CisDruhCislovani {Value=1, Description="stavební"},
           new CisDruhCislovani {Value=2, Description="pozemková"},
          };
      // Starts on the entry whose Value is null, so ToNativeParams passes no numbering kind until
      // another entry is picked.
      CxDruhCislovani = LxDruhCislovani[0];
    }

    private void ParseParcelaDef() {

      // Both numbers are cleared first so that text with fewer numbers leaves no stale value. For
      // example, "123/4" gives KmCis 123 and PodCis 4, while "123" gives KmCis 123 and PodCis
      // null.
      KmCis = null;
      PodCis = null;

      MatchCollection LxMatches = _NumRegex.Matches(ParcelaDef);

      int LxNum;
      // TryParse fails on a digit run too large for int, which leaves that number null.
      if (LxMatches.Count > 0 && int.TryParse(LxMatches[0].Value, out LxNum)) {
        KmCis = LxNum;
      }

      if (LxMatches.Count > 1 && int.TryParse(LxMatches[1].Value, out LxNum)) {
        PodCis = LxNum;
      }

    }

    public ParcelaQueryParams ToNativeParams() {

      var Result = new ParcelaQueryParams();

      // CxKatastr must be set before this call, because it is dereferenced here without a check.
      Result.KuKod = CxKatastr.Kod;
      Result.DruhCislovani = CxDruhCislovani.Value;
      Result.KmCis = KmCis;
      // A null, zero or negative sub number is sent as null. For example, "12/0" sends KmCis 12
      // and PodCis null.
      Result.PodCis = PodCis > 0 ? PodCis : null;
      Result.Stranka = Stranka;

      return Result;
    }

  }

}
