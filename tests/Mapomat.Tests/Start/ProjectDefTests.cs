/*
 * Checks how a project settings line splits into name and location and how it is written back.
 */
using Solvelin.WebGIS.Project;
using Xunit;

namespace Mapomat.Tests.Start
{
    public class ProjectDefTests
    {
        [Fact]
        public void SettingsLine_WithQuotedName_RoundTrips()
        {
            // A quoted name comes first, then the location after a space.
            var def = new ProjectDef("\"Katastr Brno\" C:\\Projekty\\brno.wgp");

            Assert.Equal("Katastr Brno", def.Name);
            Assert.Equal("C:\\Projekty\\brno.wgp", def.Location);
            Assert.Equal("\"Katastr Brno\" C:\\Projekty\\brno.wgp", def.SettingsEntry);
        }

        [Fact]
        public void SettingsLine_BareLocation_IsNamedByItsFileAndWrittenBare()
        {
            var def = new ProjectDef("/data/projekty/praha.wgp");

            Assert.Equal("praha.wgp", def.Name);
            Assert.Equal("/data/projekty/praha.wgp", def.SettingsEntry);
            Assert.True(def.IsValid);
            // A location of only a space makes the definition invalid.
            Assert.False(new ProjectDef("Prázdný", " ").IsValid);
        }
    }
}
