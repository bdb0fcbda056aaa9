/*
 * Data-contract classes that carry RUIAN search results between the loaders and the caller.
 * KatastrData and ParcelaData each wrap a record list, a PageInfo and an optional Message. Each
 * record nests its owner object (Obec or Katastr) and a DefinicniBod holding X/Y coordinates. The
 * Obec and Ku properties start out already filled, so parsers can write into them without a null
 * check. The DruhCislovaniNazev and Typ properties are computed, and any value set on them is
 * ignored.
 */
using System.Collections.Generic;
using System.Globalization;
namespace Solvelin.Ruian.Model
{
  //**
  // ** --- Definiční bod ---
  // *
  [System.Runtime.Serialization.DataContract()]
  public class DefinicniBod
  {
    [System.Runtime.Serialization.DataMember()]
    public double X { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public double Y { get; set; }

    public override string ToString()
    {
      // Invariant culture keeps '.' as the decimal separator on every locale, so X=1.5, Y=-2 gives
      // "1.5 -2".
      return string.Format(CultureInfo.InvariantCulture, "{0} {1}", this.X, this.Y);
    }

    public string ToWKT()
    {
      // Builds WKT point text with X first, then Y, using the same invariant formatting, for
      // example "POINT (1.5 -2)".
      return string.Format(CultureInfo.InvariantCulture, "POINT ({0} {1})", this.X, this.Y);
    }

  }

  //**
  // ** --- Katastrální území ---
  // *
  [System.Runtime.Serialization.DataContract()]
  public class Katastr
  {
    [System.Runtime.Serialization.DataMember()]
    public string Nazev { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int Kod { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public Obec Obec
    {
      get { return _Obec; }
      set { _Obec = value; }
    }

    [System.Runtime.Serialization.DataMember()]
    public DefinicniBod DefinicniBod { get; set; }

    /// <summary>
    /// Initialised so that RuianKatastry.ParseObec can assign Obec.Kod and Obec.Nazev directly on a
    /// freshly created Katastr.
    /// </summary>
    private Obec _Obec = new Obec();
  }

  [System.Runtime.Serialization.DataContract()]
  public class KatastrData
  {
    /// <summary>
    /// When nothing is found, this is an empty list rather than null, and Message explains why; the
    /// loaders treat both null and empty as nothing to detail.
    /// </summary>
    [System.Runtime.Serialization.DataMember()]
    public List<Katastr> Katastry { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public PageInfo PageInfo { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public string Message { get; set; }
  }

  //**
  // ** --- Stránkování ---
  // *
  [System.Runtime.Serialization.DataContract()]
  public class PageInfo
  {
    /// <summary>
    /// Filled by QueryBase.ParsePageInfo. For records 21–40 of 45 at 20 per page: CurrPage =
    /// ceil(40/20) = 2, CurrPageItems = 20, LastPage = ceil(45/20) = 3.
    /// </summary>
    [System.Runtime.Serialization.DataMember()]
    public int CurrPage { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int CurrPageItems { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int LastPage { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int TotalItems { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int ItemsPerPage { get; set; }
  }

  //**
  // ** --- Obec ---
  // *
  [System.Runtime.Serialization.DataContract()]
  public class Obec
  {

    [System.Runtime.Serialization.DataMember()]
    public string Nazev { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int Kod { get; set; }
  }

  //**
  // ** --- Parcela ---
  // *
  [System.Runtime.Serialization.DataContract()]
  public class Parcela
  {

    [System.Runtime.Serialization.DataMember()]
    public long KnId { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int? Cislo { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int? Poddeleni { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public int? DruhCislovani { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public string DruhCislovaniNazev
    {
      get
      {
        // A null DruhCislovani is treated as 0 and falls to the default branch, as does any value
        // other than 1 or 2.
        switch (this.DruhCislovani ?? 0)
        {
          case 1:
            return "Stavební";
          case 2:
            return "Pozemková";
          default:
            return "Nerozlišeno";
        }
      }
      // The empty private setter lets the serializer accept this member, but any incoming value is
      // discarded; the getter always recomputes the name from DruhCislovani.
      private set { }
    }

    [System.Runtime.Serialization.DataMember()]
    public double Vymera { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public string Typ
    {
      get
      {
        return "KN";
      }
      // As with DruhCislovaniNazev, this value is serialized but cannot be overwritten; it is
      // always "KN".
      private set { }
    }

    [System.Runtime.Serialization.DataMember()]
    public string Druh { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public string Vyuziti { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public string Ochrana { get; set; }


    [System.Runtime.Serialization.DataMember()]
    public DefinicniBod DefinicniBod { get; set; }


    [System.Runtime.Serialization.DataMember()]
    public Katastr Ku
    {
      get { return _Ku; }
      set { _Ku = value; }
    }

    /// <summary>
    /// A new Katastr also creates its own Obec, so Ku.Obec is reachable on a fresh Parcela.
    /// </summary>
    private Katastr _Ku = new Katastr();
  }

  [System.Runtime.Serialization.DataContract()]
  public class ParcelaData
  {
    [System.Runtime.Serialization.DataMember()]
    public List<Parcela> Parcely { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public PageInfo PageInfo { get; set; }

    [System.Runtime.Serialization.DataMember()]
    public string Message { get; set; }
  }
}
