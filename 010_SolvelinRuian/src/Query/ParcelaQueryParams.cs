/*
 * Search criteria for a Parcela query; the constructor sets the default sort key "PARCELA1" and
 * Stranka 1, and leaves all nullable filters unset.
 */
namespace Solvelin.Ruian.Query
{
  public class ParcelaQueryParams
  {
    public int? KuKod { get; set; }

    public int? DruhCislovani { get; set; }

    public int? KmCis { get; set; }

    public int? PodCis { get; set; }

    public string PagSort { get; set; }

    public int Stranka { get; set; }

    public ParcelaQueryParams()
    {
      this.PagSort = "PARCELA1";
      this.Stranka = 1;
    }
  }
}
