/*
 * Turns Katastr and Parcela search requests into loader runs and relays each finished result to
 * the callback given at construction. The overloads build a query-params object, with Stranka
 * defaulting to 1, and funnel into a single params-based method per record type. The Find methods
 * return nothing, so results come only through the callbacks.
 */
using System;
using Solvelin.Ruian.Model;

namespace Solvelin.Ruian.Query
{
  public class RuianDataManager
  {
    private Action<KatastrData> _FindKatastrCallback;
    private Action<ParcelaData> _FindParcelaCallback;

    internal RuianDataManager(Action<KatastrData> cFindKatastrCallback, Action<ParcelaData> cFindParcelaCallback)
    {
      this._FindKatastrCallback = cFindKatastrCallback;
      this._FindParcelaCallback = cFindParcelaCallback;
    }

    internal void FindParcela(int cKuKod, int? cDruhCislovani, int? cKmCis, int? cPodCis)
    {
      FindParcela(cKuKod, cDruhCislovani, cKmCis, cPodCis, 1);
    }

    internal void FindParcela(int cKuKod, int? cDruhCislovani, int? cKmCis, int? cPodCis, int cStranka)
    {
      this.FindParcela(new ParcelaQueryParams() { KuKod = cKuKod, DruhCislovani = cDruhCislovani, KmCis = cKmCis, PodCis = cPodCis, Stranka = cStranka });
    }

    internal void FindParcela(ParcelaQueryParams cParams)
    {
      // A new loader is created for each call because each loader keeps its own data and detail
      // counter; sharing one would mix the counts of separate searches.
      ParcelaLoader lLoader = new ParcelaLoader(cParams, FindParcelaCallback);
      lLoader.Load();

    }

    private void FindParcelaCallback(ParcelaData cData)
    {
      // A null callback is allowed, in which case the result is simply dropped.
      if (_FindParcelaCallback != null)
        _FindParcelaCallback.Invoke(cData);
    }

    internal void FindKatastr(string cKuNazev)
    {
      FindKatastr(cKuNazev, 1);
    }

    internal void FindKatastr(string cKuNazev, int cStranka)
    {
      // Leaves KuKod null, so RuianKatastry.CheckInput requires a name of at least two characters;
      // otherwise the callback receives empty data with a message.
      this.FindKatastr(new KatastrQueryParams() { KuNazev = cKuNazev, Stranka = cStranka });
    }

    internal void FindKatastr(int cKuKod)
    {
      FindKatastr(cKuKod, 1);
    }

    internal void FindKatastr(int cKuKod, int cStranka)
    {
      this.FindKatastr(new KatastrQueryParams() { KuKod = cKuKod, Stranka = cStranka });
    }

    internal void FindKatastr(KatastrQueryParams cParams)
    {
      KatastrLoader lLoader = new KatastrLoader(cParams, FindKatastrCallback);
      lLoader.Load();
    }

    private void FindKatastrCallback(KatastrData cData)
    {
      if (_FindKatastrCallback != null)
        _FindKatastrCallback.Invoke(cData);
    }

  }
}
