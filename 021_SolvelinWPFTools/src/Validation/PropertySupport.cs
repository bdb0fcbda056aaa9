using System;
using System.Linq.Expressions;

namespace Solvelin.WPFTools.Validation
{
  public static class PropertySupport
  {
    /// <summary>
    /// The name of the property a lambda such as () => Name reads (ViewModelBase's rule).
    /// </summary>
    public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
    {
      if (propertyExpression == null)
        throw new ArgumentNullException("propertyExpression");
      var memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null)
        throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
      return memberExpression.Member.Name;
    }
  }
}
