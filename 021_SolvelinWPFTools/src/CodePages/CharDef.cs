/*
 * Holds one code page mapping: both hex strings are parsed and stored as chars, XChar for the
 * single-byte code and UChar for the Unicode character.
 */
using System;

namespace Solvelin.WPFTools.CodePages
{
    public class CharDef
    {
        public char XChar { get; private set; }

        public char UChar { get; private set; }

        public string Name { get; private set; }

        public CharDef(string Hex, string Uindex, string Name)
        {
            // Example: "8A" gives char 0x8A. A non-hex string makes int.Parse throw
            // FormatException.
            this.XChar = Convert.ToChar(int.Parse(Hex, System.Globalization.NumberStyles.HexNumber));
            this.UChar = Convert.ToChar(int.Parse(Uindex, System.Globalization.NumberStyles.HexNumber));
            this.Name = Name;
        }
    }
}
