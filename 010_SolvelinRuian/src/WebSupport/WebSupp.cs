namespace Solvelin.Ruian.WebSupport
{
    public static class WebSupp
    {
        /// <summary>
        /// Joins an address and its tail with one slash between them.
        /// </summary>
        public static string UrlCombine(string cBase, string cTail)
        {
            return string.Format("{0}/{1}", cBase.TrimEnd('/'), cTail.TrimStart('/'));
        }
    }
}
