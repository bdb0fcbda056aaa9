/*
 * Converts byte data between UTF-8 and single-byte code pages whose tables come from CPBase
 * subclasses. ConvertCodePage is the extension-method entry point and picks a route from the
 * source and target codes. Each table is created on first request and cached in a static
 * dictionary that all calls share. Code-page-to-code-page conversion decodes to UTF-8 first and
 * then encodes to the target. Input with no table entry is copied through rather than mapped.
 */
namespace Solvelin.WPFTools.CodePages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public static class CodePageConverter
    {
        private static IDictionary<CPCode, CPBase> CPPages = new Dictionary<CPCode, CPBase>();

        public static byte[] ConvertCodePage(this IEnumerable<byte> Source, CPCode CPFrom, CPCode CPTo)
        {
            if (CPTo == CPCode.UTF8 && CPFrom == CPCode.UTF8)
            {
                return Source.ToArray();
            }

            if (CPTo == CPCode.UTF8)
            {
                return ConvertToUTF8(Source, CPFrom);
            }

            if (CPFrom == CPCode.UTF8)
            {
                return ConvertFromUTF8(Source, CPTo);
            }

            return ConvertCPToCP(Source, CPFrom, CPTo);
        }

        private static CPBase GetCodepage(CPCode CPCode)
        {
            // A code that RegisterCodepage has no case for adds nothing, so the indexer below then
            // throws KeyNotFoundException.
            if (CPPages.ContainsKey(CPCode) == false)
            {
                RegisterCodepage(CPCode);
            }
            return CPPages[CPCode];
        }

        private static void RegisterCodepage(CPCode CPCode)
        {
            switch (CPCode)
            {
                default:
                    break;
                case CPCode.CP1250:
                    CPPages.Add(CPCode, new CP1250());
                    break;
                case CPCode.CP1250xDia:
                    CPPages.Add(CPCode, new CP1250xDia());
                    break;
            }
        }

        private static byte[] ConvertToUTF8(IEnumerable<byte> Source, CPCode CP)
        {
            var cp = GetCodepage(CP);
            var result = new List<byte>(Source.Count());

            foreach (var b in Source)
            {
                // Each byte triggers a linear search over a fresh Charset copy. For example, a
                // match whose UChar is 0x160 emits two UTF-8 bytes.
                var cd = cp.Charset.FirstOrDefault(x => x.XChar == b);
                if (cd == null)
                {
                    result.Add(b);
                    continue;
                }

                result.AddRange(Encoding.UTF8.GetBytes(cd.UChar.ToString()));
            }
            return result.ToArray();
        }

        private static byte[] ConvertFromUTF8(IEnumerable<byte> Source, CPCode CP)
        {
            var cp = GetCodepage(CP);
            var result = new List<byte>(Source.Count());
            // The input is decoded as a whole so that a multi-byte sequence is matched as a single
            // character.
            var chars = Encoding.UTF8.GetChars(Source.ToArray());

            for (int i = 0; i < chars.Length; i++)
            {
                var ch = chars[i];
                var cd = cp.Charset.FirstOrDefault(x => x.UChar == ch);
                if (cd == null)
                {
                    result.AddRange(Encoding.UTF8.GetBytes(new char[] { ch }));
                    continue;
                }
                // The cast keeps only the low byte of XChar.
                result.Add((byte)cd.XChar);
            }
            return result.ToArray();
        }

        private static byte[] ConvertCPToCP(IEnumerable<byte> Source, CPCode CPFrom, CPCode CPTo)
        {
            // Calling back into ConvertCodePage with a UTF-8 target sends this through
            // ConvertToUTF8.
            var Tmp = Source.ConvertCodePage(CPFrom, CPCode.UTF8);
            return ConvertFromUTF8(Tmp, CPTo);
        }
    }
}
