namespace Solvelin.WebGIS.Kernel.Map.UC
{
    /// <summary>
    /// One scale of the scale picker's list; the list shows its label (0 stands for the full extent).
    /// </summary>
    public class ScalePickerValue
    {
        public int Value { get; private set; }
        public string Label { get; private set; }

        public ScalePickerValue(int cValue, string cLabel)
        {
            Value = cValue;
            Label = cLabel;
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
