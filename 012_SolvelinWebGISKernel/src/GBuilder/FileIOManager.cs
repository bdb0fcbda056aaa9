using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    /// <summary>
    /// Metody pro načítání a ukládání souborů z/na disk.
    /// </summary>
    static class FileIOManager
    {
        private static string[] _Extensions = new string[] { "txt", "gpx" };

        #region SAVING AND LOADING

        /// <summary>
        /// Načte text souboru z predefinovaného výběru.
        /// Pokud se něco nepovede, nebo se nevybere soubor, vrací se null.
        /// V cDefaultExtension by nemělo být tečka.
        /// 
        /// </summary>
        /// <param name="cDefaultExtension">Výchozí extension (bez tečky)</param>
        ///             <returns>Textový obsah načteného souboru.</returns>
        internal static string LoadContentFromFile(string cDefaultExtension)
        {
            string textContent = null;

            try
            {
                var dialog = new OpenFileDialog();
                dialog.Filter = BuildFilter(_Extensions, cDefaultExtension);
                dialog.FilterIndex = GetFilterIndex(cDefaultExtension);
                dialog.Multiselect = false;
                bool? showDialog = dialog.ShowDialog();

                if (showDialog == true)
                {
                    var fileInfo = new FileInfo(dialog.FileName);
                    if (fileInfo != null && CheckExtension(fileInfo.Extension.Replace(".", "")))
                    {
                        using (var reader = fileInfo.OpenText())
                        {
                            textContent = reader.ReadToEnd();
                            reader.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Soubor se nepodařilo načíst.");
            }

            return textContent;
        }

        /// <summary>
        /// Uloží obsah na disk pomocí dialogu (UTF8).
        /// </summary>
        /// <param name="cSource">Zdrojový text.</param>
        /// <param name="cDefaultExtension">Přednastavená extension.</param>
        internal static void SaveContentToFile(string cSource, string cDefaultExtension)
        {
            SaveContentToFile(Encoding.UTF8.GetBytes(cSource), cDefaultExtension);
        }
        /// <summary>
        /// Uloží obsah na disk pomocí dialogu.
        /// </summary>
        /// <param name="cSource">Zdrojový text</param>
        /// <param name="cDefaultExtension">Přednastavená extension.</param>
        /// <param name="cEncoding">Kodování textu.</param>
        internal static void SaveContentToFile(string cSource, string cDefaultExtension, Encoding cEncoding)
        {
            SaveContentToFile(cEncoding.GetBytes(cSource), cDefaultExtension);
        }

        /// <summary>
        /// Uloží obsah na disk pomocí dialogu.
        /// </summary>
        /// <param name="cSource">Zdrojový text.</param>
        /// <param name="cDefaultExtension">Přednastavená extension.</param>
        internal static void SaveContentToFile(byte[] cSource, string cDefaultExtension)
        {
            SaveContentToFile(cSource, string.Empty, cDefaultExtension);
        }

        /// <summary>
        /// Uloží obsah na disk pomocí dialogu.
        /// </summary>
        /// <param name="cSource">Zdrojový text.</param>
        /// <param name="cDefaultFileName">Přednastavený název souboru (bez cesty)</param>
        /// <param name="cDefaultExtension">Přednastavená extension.</param>
        internal static void SaveContentToFile(byte[] cSource, string cDefaultFileName, string cDefaultExtension)
        {
            if (cSource.Length > 0)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = BuildFilter(_Extensions, cDefaultExtension);
                dialog.FilterIndex = GetFilterIndex(cDefaultExtension);
                dialog.FileName = cDefaultFileName;
                dialog.DefaultExt = _Extensions.Contains(cDefaultExtension) ? cDefaultExtension : _Extensions[0];

                bool? showDialog = dialog.ShowDialog();

                if (showDialog == true)
                {
                    try
                    {
                        byte[] lSource = cSource;
                        using (Stream writer = dialog.OpenFile())
                        {
                            writer.Write(lSource, 0, lSource.Length);
                            writer.Close();
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Soubor se nepodařilo uložit.");
                    }
                }
            }
        }

        #endregion

        #region HELPER_METHODS

        /// <summary>
        /// Zjistí, zda přípona souboru je definována v seznamu. (bez 'tečky')
        /// </summary>
        private static bool CheckExtension(string cExtension)
        {
            return _Extensions.Contains<string>(cExtension.ToLower());
        }

        /// <summary>
        /// Vrací pořadí přípony v seznamu přípon.
        /// </summary>
        private static int GetFilterIndex(string cExtension)
        {
            if (!_Extensions.Contains(cExtension))
            {
                return 1;
            }
            return Array.IndexOf(_Extensions, cExtension) + 1;
        }

        /// <summary>
        /// Metoda vytvoří filetr pro dialogi klauzuli
        /// </summary>
        /// <param name="cExtensions">Seznam přípon</param>
        /// <param name="cDefaultExtension">Defaultní přípona pro tento filter</param>
        ///             <returns>Výsledný filtr</returns>
        private static string BuildFilter(IEnumerable<string> cExtensions,
                                          string cDefaultExtension)
        {
            var exts = cExtensions.Select(x => x.ToLower()).ToList();
            var defExt = cDefaultExtension.ToLower();

            if (!exts.Contains(cDefaultExtension))
            {
                exts.Insert(0, defExt);
            }

            var items = exts.Select(x => string.Format("{0} |*.{0}", x))
                            .ToList();
            items.Add("All Files|*.*");

            return string.Join("|", items);
        }

        #endregion
    }
}
