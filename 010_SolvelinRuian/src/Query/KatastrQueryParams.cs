/*
 * Search criteria for a Katastr query; Stranka defaults to the first page.
 */
namespace Solvelin.Ruian.Query
{
  public class KatastrQueryParams
  {
    public int? KuKod { get; set; }

    public string KuNazev { get; set; }

    public int Stranka { get; set; }

    public KatastrQueryParams()
    {
      this.Stranka = 1;
    }
  }
}
