using System;
using System.Linq;
using Solvelin.Ruian.Model;

namespace Solvelin.Ruian.Query
{
  class ParcelaLoader
  {
    private readonly ParcelaQueryParams _Params;
    private readonly Action<ParcelaData> _LoadCompletedCallback;
    private ParcelaData _Data;
    private int _LoadDetailCounter;

    /// <summary>
    /// Načtení množiny Parcel provádí znovu pro každý záznam PARCELA detailovou query,
    /// která zajiští polygon a tím pádem i definiční bod.
    /// </summary>
    /// <param name="cParams"></param>
    /// <param name="cLoadCompletedCallback"></param>
    /// <remarks></remarks>
    public ParcelaLoader(ParcelaQueryParams cParams, Action<ParcelaData> cLoadCompletedCallback)
    {
      this._Params = cParams;
      this._LoadCompletedCallback = cLoadCompletedCallback;
    }

    /// <summary>
    /// Načítá Parcely
    /// </summary>
    /// <remarks></remarks>
    public void Load()
    {
      RuianParcely lDoc = new RuianParcely(this._Params, LoadCallback);
      lDoc.Load();
    }

    /// <summary>
    /// Callback pro načítání detailů jednotlivé parcely - tu jde o zjištění polohopisných 
    /// informací.
    /// </summary>
    /// <param name="cData"></param>
    /// <remarks></remarks>
    private void LoadCallback(ParcelaData cData)
    {
      _Data = cData;
      if (this._Data.Parcely != null && this._Data.Parcely.Count > 0)
      {
        foreach (Parcela lItem in this._Data.Parcely)
        {
          RuianParcela lDoc = new RuianParcela(lItem, LoadDetailCallback);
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
    /// Callback pro načítání detailů jednotlivé parcely - tu jde o zjištění polohopisných 
    /// informací.
    /// </summary>
    /// <param name="cParcela"></param>
    /// <remarks></remarks>
    private void LoadDetailCallback(Parcela cParcela)
    {
      this._LoadDetailCounter += 1;
      if (this._LoadDetailCounter >= this._Data.Parcely.Count)
      {
        if (_LoadCompletedCallback != null)
          this._LoadCompletedCallback.Invoke(this._Data);
      }
    }

  }
}
