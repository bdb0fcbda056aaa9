namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// A page size (in millimetres) and the paging of its items.
  /// </summary>
  public interface IPageInfo
  {
    double Width { get; }

    double Height { get; }

    int CurrPage { get; }

    int CurrPageItems { get; }

    int ItemsPerPage { get; }

    int LastPage { get; }

    int TotalItems { get; }
  }
}
