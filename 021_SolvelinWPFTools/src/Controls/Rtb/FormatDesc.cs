/*
 * Describes one formatting run inside a paragraph (its start character, its length and a list of
 * style names) and converts it to and from a single line of text. The text form is the paragraph,
 * a space, the begin and length joined by a plus sign, a space, then style names separated by
 * commas. For example, "2 5+3 Bold,Italic" parses to paragraph 2, begin 5, length 3 and the styles
 * Bold and Italic, and ToString writes the same line back. Input that does not parse leaves
 * IsValid false, all numbers -1 and Desc null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WPFTools.Controls.Rtb
{
    /// <summary>
    /// <para>A Classe que descreve um formato.</para>
    /// </summary>
    internal class FormatDesc
    {
        private bool _IsValid = true;
        /// <summary>
        /// Instance field initializers run before the constructor body, so these separators are
        /// already set when the parsing constructor uses them.
        /// </summary>
        private char _BaseSeparator = ' ';
        private char _ScopeSeparator = '+';
        private char _StyleSeparator = ',';

        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }
        /// <summary>
        /// Indice do paragrafo;
        /// </summary>
        public int ParagraphID { get; set; }
        /// <summary>
        /// Indice do caracter inicial.
        /// </summary>
        public int Begin { get; set; }
        /// <summary>
        /// Comprimento em caracteres do formato.
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// Lista de caracteristicas do formato de exibição.
        /// </summary>
        public List<String> Desc { get; set; }
        /// <summary>
        /// <para>Constroi a descrição das propriedades do objeto.</para>
        /// Início: 0;
        /// Comprimento: 0;
        /// Bold; Italics; etc.
        /// </summary>
        public FormatDesc(int ParagraphID, int Begin, int Length)
        {
            this.ParagraphID = ParagraphID;
            this.Begin = Begin;
            this.Length = Length;
            Desc = new List<string>();
        }

        public FormatDesc(String Source)
        {
            String[] Source_Parts = Source.Split(new Char[] { _BaseSeparator }, StringSplitOptions.RemoveEmptyEntries);
            // Exactly three space-separated parts are required, so a run with no style names, or
            // with style names containing spaces, is rejected.
            if (Source_Parts.Length == 3)
            {
                ParagraphID = CheckNumber(Source_Parts[0]);
                String[] NumberPart = Source_Parts[1].Split(new Char[] { _ScopeSeparator });
                if (NumberPart.Length == 2)
                {
                    Begin = CheckNumber(NumberPart[0]);
                    Length = CheckNumber(NumberPart[1]);
                }
                else
                {
                    IsValid = false;
                }
                Desc = Source_Parts[2].Split(new Char[] { _StyleSeparator }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            else
            {
                IsValid = false;
            }
            if (!IsValid)
            {
                ParagraphID = -1;
                Begin = -1;
                Length = -1;
                Desc = null;
            }
        }
        public void AddDesc(String D)
        {
            // Duplicates are skipped using ordinal, case-sensitive string comparison.
            if (!Desc.Contains(D))
            {
                Desc.Add(D);
            }
        }
        private int CheckNumber(String Value)
        {
            int ReturnValue = 0;
            // Any text that int.TryParse rejects, including an empty part such as in "2 +3 Bold",
            // gives -1 and marks the whole description invalid.
            if (!int.TryParse(Value, out ReturnValue))
            {
                ReturnValue = -1;
                IsValid = false;
            }
            return ReturnValue;
        }
        public override string ToString()
        {
            return String.Format("{0} {1}{2}{3} {4}"
                , ParagraphID
                , Begin
                , _ScopeSeparator
                , Length
                , String.Join(_StyleSeparator.ToString(), Desc ?? new List<String>()));
        }
    }
}
