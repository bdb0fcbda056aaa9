/*
 * Checks that AppParamsHandler turns dashed names into lower-cased keys, takes the next word as
 * the value and gives a bare flag an empty string.
 */
using System.Linq;
using Solvelin.WPFTools.App;
using Xunit;

namespace Mapomat.Tests.Foundation
{
    public class AppParamsHandlerTests
    {
        [Fact]
        public void ParseParameters_TakesKeysLowercasedWithTheirValuesAndFlagsWithoutValue()
        {
            // as App passes them once the start project has been taken off the front
            var args = new[] { "-Project", "Katastr", "-debug", "-url", "http://localhost/x", "stray" }.ToList();

            var res = new AppParamsHandler().ParseParameters(args);

            // Three entries, not four: "stray" has no dashed name before it, so it is expected to
            // be dropped.
            Assert.Equal(3, res.Count);
            Assert.Equal("Katastr", res["project"]);
            Assert.Equal(string.Empty, res["debug"]);
            Assert.Equal("http://localhost/x", res["url"]);
        }

        [Fact]
        public void ParseParameters_ParameterGivenTwiceKeepsTheLastValue()
        {
            var res = new AppParamsHandler().ParseParameters(new[] { "-Project", "Katastr", "-project", "Obce" });

            // Lower-casing makes both spellings one key, so only the later value survives.
            Assert.Equal("Obce", res.Single().Value);
        }
    }
}
