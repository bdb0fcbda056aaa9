/*
 * Exercises the code-page helpers: converting a Czech sample between UTF-8 and Windows-1250 in
 * both directions, stripping its diacritics to plain letters, and CString.Format with named
 * placeholders and optional format strings.
 */
using System.Collections.Generic;
using System.Text;
using Solvelin.WPFTools;
using Solvelin.WPFTools.CodePages;
using Xunit;

namespace Mapomat.Tests.Foundation
{
    public class CodePageTests
    {
        private const string Czech = "Žluťoučký kůň Ř";

        [Fact]
        public void Utf8ToCP1250_GivesTheWindows1250BytesAndBack()
        {
            byte[] cp = Encoding.UTF8.GetBytes(Czech).ConvertCodePage(CPCode.UTF8, CPCode.CP1250);

            // Fifteen characters give fifteen bytes, one per character, and converting back must
            // restore the original text exactly.
            Assert.Equal(new byte[] { 0x8E, 0x6C, 0x75, 0x9D, 0x6F, 0x75, 0xE8, 0x6B, 0xFD, 0x20, 0x6B, 0xF9, 0xF2, 0x20, 0xD8 }, cp);
            Assert.Equal(Czech, Encoding.UTF8.GetString(cp.ConvertCodePage(CPCode.CP1250, CPCode.UTF8)));
        }

        [Fact]
        public void CP1250ToCP1250xDia_DropsTheDiacritics()
        {
            byte[] cp = Encoding.UTF8.GetBytes(Czech).ConvertCodePage(CPCode.UTF8, CPCode.CP1250);

            byte[] plain = cp.ConvertCodePage(CPCode.CP1250, CPCode.CP1250xDia);

            // Each accented letter maps to its base letter, so the result decodes as ASCII.
            Assert.Equal("Zlutoucky kun R", Encoding.ASCII.GetString(plain));
        }

        [Fact]
        public void CStringFormat_ReplacesNamedPlaceholdersWithTheirFormats()
        {
            var args = new Dictionary<string, object> { { "name", "Praha" }, { "x", 12.3456 }, { "xy", 7 } };

            // Placeholders match by whole name, so {x} and {xy} stay distinct; {x:0.0} rounds
            // 12.3456 to 12.3 under the invariant culture.
            string res = CString.Format(System.Globalization.CultureInfo.InvariantCulture, "{name}: {x:0.0} / {xy}", args);

            Assert.Equal("Praha: 12.3 / 7", res);
        }
    }
}
