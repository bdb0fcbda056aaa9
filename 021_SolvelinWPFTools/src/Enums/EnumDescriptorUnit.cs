namespace Solvelin.WPFTools.Enums
{
  /// <summary>
  /// One enum member with a display name (the member's name until SetName changes it).
  /// </summary>
  public class EnumDescriptorUnit<T> : ViewModelBase where T : struct
  {
    public EnumDescriptorUnit(T cEnumMember)
    {
      EnumMember = cEnumMember;
      _Name = cEnumMember.ToString();
    }

    public T EnumMember { get; private set; }

    private string _Name;
    public string Name
    {
      get { return _Name; }
      set
      {
        _Name = value;
        NotifyPropertyChanged(() => Name);
      }
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
