using System;
using System.Linq;
using Solvelin.Ruian.Model;

namespace Solvelin.Ruian.Query
{
  class KatastrLoader
  {
    private readonly KatastrQueryParams _Params;
    private readonly Action<KatastrData> _LoadCompletedCallback;
    private KatastrData _Data;
    private int _LoadDetailCounter;

    /// <summary>
    /// Načtení množiny Katastru provádí znovu pro každý záznam KU detailovou query,
    /// která zajiští jeho definiční bod.
    /// </summary>
    /// <param name="cParams"></param>
    /// <param name="cLoadCompletedCallback"></param>
    /// <remarks></remarks>
    public KatastrLoader(KatastrQueryParams cParams, Action<KatastrData> cLoadCompletedCallback)
    {
      this._Params = cParams;
      this._LoadCompletedCallback = cLoadCompletedCallback;
    }

    /// <summary>
    /// Načítá Katastry
    /// </summary>
    /// <remarks></remarks>
    public void Load()
    {
      RuianKatastry lDoc = new RuianKatastry(this._Params, LoadCallback);
      lDoc.Load();
    }

    /// <summary>
    /// Callback pro načítání detailů jednotlivého Katastru - tu jde o zjištění polohopisných 
    /// informací.
    /// </summary>
    /// <param name="cData"></param>
    /// <remarks></remarks>
    private void LoadCallback(KatastrData cData)
    {
      _Data = cData;
      if (this._Data.Katastry != null && this._Data.Katastry.Count > 0)
      {
        foreach (Katastr lItem in this._Data.Katastry)
        {
          RuianKatastr lDoc = new RuianKatastr(lItem, LoadDetailCallback);
          lDoc.LoadDetails();
        }
      }
      else
      {
        if (this._LoadCompletedCallback != null)
          _LoadCompletedCallback.Invoke(this._Data);
      }
    }

    /// <summary>
    /// Callback pro načítání detailů jednotlivého Katastru - tu jde o zjištění polohopisných 
    /// informací.
    /// </summary>
    /// <param name="cKatastr"></param>
    /// <remarks></remarks>
    private void LoadDetailCallback(Katastr cKatastr)
    {
      this._LoadDetailCounter += 1;
      if (this._LoadDetailCounter >= this._Data.Katastry.Count)
      {
        if (_LoadCompletedCallback != null)
          this._LoadCompletedCallback.Invoke(this._Data);
      }
    }

  }
}
