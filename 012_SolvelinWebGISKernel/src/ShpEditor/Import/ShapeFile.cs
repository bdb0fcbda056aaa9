/*
 * Reads a shapefile's geometry and dbf attributes into a list of NTS features and keeps the file
 * name, folder and both headers. The byte-array and file overloads open streams, record the folder
 * and then hand the streams to the stream-based Read, which does the actual reading. Each Read
 * call replaces Name, the headers and the whole Features list.
 */
using Solvelin.NetTopologySuiteContribSL.IO;
using Solvelin.WebGIS.Kernel.ShpEditor.Support;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.IO;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Import
{
    public class ShapeFile
    {
        public string Name { get; private set; }
        public string Folder { get; private set; }

        public DbaseFileHeader DbfHeader { get; private set; }
        public ShapefileHeader ShpHeader { get; set; }

        /// <summary>
        /// Features ve formatu NTS
        /// </summary>
        public List<Feature> Features { get; set; }
      

        /// <summary>
        /// The memory streams wrap the given arrays and are disposed as soon as reading ends, so
        /// neither stream outlives the call.
        /// </summary>
        public void ReadZip(string shapeName, string cFolderName, byte[] shapeFile, byte[] dbfFile)
        {
            using(MemoryStream pShp = new MemoryStream(shapeFile))
            {
                using(MemoryStream pDbf = new MemoryStream(dbfFile))
                {
                    this.Folder = cFolderName;
                    this.Read(shapeName, pShp, pDbf);
                }
            }
        }

        /// <summary>
        /// Both streams are used as given; this overload neither opens nor disposes them itself.
        /// </summary>
        public void ReadZip(string shapeName, string cFolderName, Stream shapeFile, Stream dbfFile)
        {
            this.Folder = cFolderName;
            this.Read(shapeName, shapeFile, dbfFile);
        }


        
        /// <summary>
        /// Nacita shapefile a dbf soubor a naplni informace v dodane tride ShapeFile.
        /// </summary>        
        /// <param name="shapeName">Jmeno shapefile</param>
        /// <param name="shapeFile">File Stream s informacemi o SHP souboru</param>
        /// <param name="dbfFile">File Stream s informacemi o DBF souboru</param>
        public void Read(string shapeName, Stream shapeFile, Stream dbfFile)
        {         
            Name = shapeName;
            
            using (ShapefileDataReader pSHPReader = new ShapefileDataReader(shapeFile, dbfFile, new GeometryFactory()))
            {	
                // Capacity is preset from the record count reported by the reader.
                this.Features = new List<Feature>(pSHPReader.RecordCount);
                this.DbfHeader = pSHPReader.DbaseHeader;
                this.ShpHeader = pSHPReader.ShapeHeader;
                
                while (pSHPReader.Read())
                {			
                    Feature feature = new Feature(pSHPReader.Geometry, new AttributesTable());
                    // The first reader column is skipped: values[i] is paired with the name at i +
                    // 1. For example, a reader with 4 columns yields 3 attributes.
                    int fields = pSHPReader.FieldCount - 1;
                    
                    object[] values = new object[fields];
                    pSHPReader.GetValues(values);

                    for (int i = 0; i < (fields); i++)
                    {
                        string name = pSHPReader.GetName(i + 1);
                        object value = values[i];
                        // Byte-array values are turned into strings with ConvertToUTF8String.
                        // Every other value is stored as the reader returned it.
                        if (value is byte[])
                            feature.Attributes.Add(name, ((byte[])value).ConvertToUTF8String());
                        else
                            feature.Attributes.Add(name, value);
                    }

                    this.Features.Add(feature);
                }
            }
        }

        /// <summary>
        /// Spravuje nacteni souboru a naplni informace v teto tride
        /// 
        /// </summary>
        /// <param name="shapeFile">Informace o SHP souboru</param>
        /// <param name="dbfFile">Informace o DBF souboru</param>
        public void Read(FileInfo shapeFile, FileInfo dbfFile)
        {
            FileStream cShape = null;
            FileStream cDbf = null;

            try
            {
                cShape = shapeFile.OpenRead();
                cDbf = dbfFile.OpenRead();
                this.Folder = shapeFile.DirectoryName;
                // Name gets the file name with its extension, e.g. "roads.shp", whereas the other
                // overloads take the name their caller passes.
                this.Read(shapeFile.Name, cShape, cDbf);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Both streams are disposed whether or not reading succeeds, and any exception is
                // rethrown unchanged. If opening the dbf fails, the shp stream that was already
                // opened is still closed.
                if (cShape != null)
                    cShape.Dispose();
                                
                if (cDbf != null)
                    cDbf.Dispose();
            }
        }

        
    }
}
