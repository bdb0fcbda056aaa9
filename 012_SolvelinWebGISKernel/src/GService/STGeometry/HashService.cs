/*
 * Computes and checks a SHA-256 fingerprint of a geometry taken from its STGeometry text, so equal
 * text means equal hash.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.STGeometry
{
    /// <summary>
    /// Sha256雜湊校驗碼
    /// </summary>
    public class HashService
    {
        #region Sha256

        /// <summary>
        /// 創建Sha256雜湊校驗碼
        /// </summary>
        /// <param name="Shape">Geometry</param>
        /// <returns>傳回雜湊校驗碼</returns>
        internal static string CreateHash(Geometry Shape)
        {
            string strSTGeometry = Kernel.GService.STGeometry.STGeometryParser.CreateSTGeometry(Shape);
            StringBuilder sb = new StringBuilder();

            using (SHA256 sha256 = new SHA256Managed())
            {
                // UnicodeEncoding with default settings yields UTF-16 little-endian bytes without
                // a byte order mark; each of the 32 hash bytes becomes two lowercase hex digits,
                // giving 64 characters.
                byte[] hash = sha256.ComputeHash(new UnicodeEncoding().GetBytes(strSTGeometry));
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// 驗證雜湊校驗碼
        /// </summary>
        /// <param name="Shape">Geometry</param>
        /// <param name="ReferenceHash">雜湊校驗碼</param>
        /// <returns>驗證成功時傳回真，失敗時傳回偽</returns>
        internal static bool VerifyHash(Geometry Shape, string ReferenceHash)
        {
            string refHash = HashService.CreateHash(Shape);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            // Ordinal comparison that ignores case, so an uppercase hex reference also matches; a
            // null ReferenceHash never matches.
            if (0 == comparer.Compare(refHash, ReferenceHash))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
