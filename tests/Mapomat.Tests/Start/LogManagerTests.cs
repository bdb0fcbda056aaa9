/*
 * Checks that the exception text gives the outer message and then the inner one, each followed by
 * a line break.
 */
using System;
using Xunit;

namespace Mapomat.Tests.Start
{
    public class LogManagerTests
    {
        [Fact]
        public void GetExceptionMessages_ListsTheInnerExceptionsLineByLine()
        {
            var ex = new InvalidOperationException("Projekt nelze načíst.", new System.IO.IOException("Soubor nenalezen."));

            string text = Solvelin.LogManager.LogManager.GetExceptionMessages(ex);

            Assert.Equal("Projekt nelze načíst." + Environment.NewLine + "Soubor nenalezen." + Environment.NewLine, text);
        }
    }
}
