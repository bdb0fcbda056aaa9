/*
 * Lists the members of an enum type through reflection and wraps each member in an
 * EnumDescriptorUnit inside an observable collection for binding. GetEnumValues and GetEnumStrings
 * both call CheckType first, so any non-enum T throws ArgumentException. An EnumDescriptor
 * therefore fails in its constructor for a struct that is not an enum. SetName and FindUnit scan
 * the collection linearly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;

namespace Solvelin.WPFTools.Enums
{
  public class EnumDescriptor<T> : ObservableCollection<EnumDescriptorUnit<T>> where T : struct
  {
    public EnumDescriptor()
    {
      foreach (var enm in EnumManager.GetEnumValues<T>())
      {
        this.Add(new EnumDescriptorUnit<T>(enm));
      }
    }

    public void SetName(T EnumMember, string Name)
    {
      // Renames every unit whose EnumMember equals the argument. If no unit matches, nothing
      // changes.
      foreach (EnumDescriptorUnit<T> ed in this)
      {
        if (ed.EnumMember.Equals(EnumMember))
        { ed.Name = Name; }
      }
    }

    public EnumDescriptorUnit<T> FindUnit(T EnumMember)
    {
      foreach (EnumDescriptorUnit<T> ed in this)
      {
        if (ed.EnumMember.Equals(EnumMember))
        { return ed; }
      }
      // Returns null when no unit holds the member.
      return null;
    }
  }

  public class EnumManager
  {
    public static T[] GetEnumValues<T>()
    {
      Type enumType = typeof(T);

      // Can't use type constraints on value types, so have to do check like this
      CheckType(enumType);

      // Enum members are the public static literal fields of the type. The Static flag leaves out
      // the instance field that holds an enum's value.
      return (from field in enumType.GetFields(BindingFlags.Static | BindingFlags.Public)
              where field.IsLiteral
              select (T)field.GetValue(null)).ToArray();
    }

    public static String[] GetEnumStrings<T>()
    {
      Type enumType = typeof(T);

      // Can't use type constraints on value types, so have to do check like this
      CheckType(enumType);

      return (from field in enumType.GetFields(BindingFlags.Static | BindingFlags.Public)
              where field.IsLiteral
              select field.Name).ToArray();
    }

    /// <summary>
    /// ENUM type testing
    /// </summary>
    private static void CheckType(Type Type)
    {
      if (!Type.IsEnum)
      {
        throw new ArgumentException("Type '" + Type.Name + "' is not an enum");
      }
    }
  }

}
