/*
 * Base for code page tables. Derived classes fill a private list through AddCharDef, and Charset
 * returns a new array copy of that list on each read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WPFTools.CodePages
{
    public abstract class CPBase
    {
        private List<CharDef> _Charset = new List<CharDef>();

        public CharDef[] Charset
        {
            get
            {
                return _Charset.ToArray();
            }
        }

        protected void AddCharDef(string Hex, string Uindex, string Name)
        {
            // Entries with a blank Unicode index are dropped before CharDef would try to parse it.
            if (string.IsNullOrWhiteSpace(Uindex))
            {
                return;
            }

            _Charset.Add(new CharDef(Hex, Uindex, Name));
        }
    }
}
