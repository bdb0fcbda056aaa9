namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    /// <summary>
    /// Hodnota atributu jednoho prvku jako text.
    /// </summary>
    public class XAttribute
    {
        public string Value { get; set; }

        public XAttribute(string cValue)
        {
            Value = cValue;
        }
    }
}
