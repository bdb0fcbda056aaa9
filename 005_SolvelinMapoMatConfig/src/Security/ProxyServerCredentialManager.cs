/*
 * Keeps the proxy password and its remember flag in an encrypted file in the config folder. Saving
 * serializes both to JSON, encrypts the text with the current user's DPAPI key and writes it, and
 * loading reverses those steps. Read and write errors are swallowed: loading then falls back to an
 * empty password and false, and a failed save raises nothing.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Solvelin.MapoMat.Config.Security
{
    /*
    https://docs.microsoft.com/cs-cz/dotnet/standard/security/how-to-store-data-in-secure-windows-vault
     */

    /// <summary>
    /// Třída pro získání přihlašovacích údajů
    /// </summary>
    static class ProxyServerCredentialManager
    {
        /// <summary>
        /// Metoda uloží konfiguraci heslo serveru
        /// </summary>
        /// <param name="cPw">Heslo</param>
        /// <param name="cRemPw">Příznak ukládání hesla</param>
        internal static void TrySaveConfig(String cPw, Boolean cRemPw)
        {
            // If encryption fails, Protect returns an empty string. That string is still written
            // and later reads back as no stored credentials.
            String lContent = JsonConvert.SerializeObject(new CredentialDef()
            {
                Pw = cPw,
                Rem = cRemPw
            }).Protect();
            SaveContent(lContent);
        }

        /// <summary>
        /// Metoda zkusí načíst uložené přihlašovací údaje k proxy serveru
        /// </summary>
        public static void TryLoadConfig(out String oPw, out Boolean oRemPw)
        {
            // Defaults are set first, so every early exit leaves the outputs as an empty password
            // and false.
            oPw = String.Empty;
            oRemPw = false;

            var lProtectState = LoadContent();
            if (!String.IsNullOrWhiteSpace(lProtectState))
            {
                // If decryption fails, Unprotect returns an empty string; the null check keeps the
                // defaults when no object comes out.
                var lDef = JsonConvert.DeserializeObject<CredentialDef>(lProtectState.Unprotect());
                if (lDef != null)
                {
                    oPw = lDef.Pw;
                    oRemPw = lDef.Rem;
                }
            }            
        }

        /// <summary>
        /// Metoda uloží obsah na určené místo
        /// </summary>
        static void SaveContent(String cContent)
        {
            // Overwrites the whole file each time, so only one password and flag pair is ever
            // stored.
            String lPath = Path.Combine(MapoMatConfig.ConfigFolder,
                                        MapoMatConfig.ProxyCredentials);
            try
            {
                File.WriteAllText(lPath, cContent);
            }
            catch (Exception lEx)
            {
                //  K ničemu, nepovedlo se uložit a to je ok
            }
        }

        /// <summary>
        /// Metoda načte obsah z určeného místa
        /// </summary>
        static String LoadContent()
        {
            String lPath = Path.Combine(MapoMatConfig.ConfigFolder,
                                      MapoMatConfig.ProxyCredentials);
            try
            {     
                // A missing file is the normal case before any save and reads as empty content.
                if (File.Exists(lPath))
                {
                    return File.ReadAllText(lPath);                    
                }
                else
                {
                    return String.Empty;
                }                
            }
            catch (Exception lEx)
            {
                //  K ničemu, nepopdařilo se načíst obsah
            }
            return String.Empty;
        }
        
        /// <summary>
        /// Datová definice přihlašovacího údaje
        /// </summary>
        class CredentialDef
        {
            /// <summary>
            /// Heslo
            /// </summary>
            public String Pw { get; set; }

            /// <summary>
            /// Příznak ukládání hesla
            /// </summary>
            public Boolean Rem { get; set; }
        }
    }
}
