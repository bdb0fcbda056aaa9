/*
 * Interfaces that let a command be invoked with an untyped parameter: one returns nothing and can
 * be marked for deletion, the other returns an object result.
 */
namespace Solvelin.WPFTools.Commands.Helpers
{
  /// <summary>
  /// Describes the behavior of the DelegateCommand that receives a parameter
  /// of type object, as opposed to the typed DelegateCommand
  /// </summary>
  public interface IExecuteWithObject
  {

    object Target
    {
      get;
    }

    /// <summary>
    /// Invokes the specified method.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    void ExecuteWithObject(object parameter);

    /// <summary>
    /// Marks the associated instance for deletion.
    /// </summary>
    void MarkForDeletion();
  }

  /// <summary>
  /// Describes the behavior of the DelegateCommand that receives a parameter
  /// of type object, returns a result of type object.
  /// </summary>
  public interface IExecuteWithObjectAndResult
  {
    /// <summary>
    /// Same untyped invocation, but the result is handed back as object.
    /// </summary>
    object ExecuteWithObject(object parameter);
  }

}
