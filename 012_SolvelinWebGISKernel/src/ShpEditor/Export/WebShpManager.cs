/*
 * Converts layer descriptions into shapefile sets and collects them either as entries of an
 * in-memory zip or in a ShapeFileData dictionary. For each layer, the field list becomes dbf
 * column descriptors and the features are converted to NTS features and written. The resulting
 * dbf, shp and shx bytes are stored together with a prj file under a unique base name. Base names
 * are remembered for the life of one manager instance. Reusing an instance therefore keeps names
 * unique across calls, while a fresh instance starts over.
 */
using Solvelin.NetTopologySuiteContribSL.IO;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using Ionic.Zip;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    public class WebShpManager
    {
        #region public WebShpEditorOutputArgs WriteSHPMultiple(string ZipName, IList<WebShapeFile> SHPCollection)
        /// <summary>
        /// Per-layer errors are collected as lines prefixed by the layer name, and they do not stop
        /// the other layers. An exception while saving the archive leaves ZipFile null. ErrMessage
        /// is an empty string when everything succeeded.
        /// </summary>
        public WebShpEditorOutputArgs WriteSHPMultiple(string ZipName, IList<WebShapeFile> SHPCollection)
        {
            WebShpEditorOutputArgs result = new WebShpEditorOutputArgs();
            string writeMess = string.Empty;
            StringBuilder errMess = new StringBuilder();
            try
            {                
                using(MemoryStream pStream = new MemoryStream())
                {
                    using (ZipFile zip = new ZipFile())
                    {
                        zip.Name = ZipName;

                        //every shp will be add to zip
                        foreach (WebShapeFile shp in SHPCollection)
                        {
                            this.WriteSHP(shp, zip, out writeMess);
                            if (!string.IsNullOrWhiteSpace(writeMess))
                                errMess.AppendLine(string.Format("{0}.shp: {1}", shp.Name, writeMess));
                        }

                        // This must run before the ZipFile is disposed and before ToArray reads
                        // the stream; otherwise the returned bytes would be empty.
                        zip.Save(pStream); //here is write to MemoryStream
                    }

                    result.ZipFile = pStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                errMess.AppendLine(ex.Message);
            }
            result.ErrMessage = errMess.ToString();
            return result;
        }            
        #endregion

        #region private void WriteSHP(WebShapeFile SHP, ZipFile Zip, out string ErrMessage)
        /// <summary>
        /// The writer's output is stored in the finally block whenever dbf and shp bytes exist. A
        /// layer that fails partway can therefore still add entries, while its error is reported
        /// through ErrMessage.
        /// </summary>
        private void WriteSHP(WebShapeFile SHP, ZipFile Zip, out string ErrMessage)
        {
            ErrMessage = string.Empty;

            DbaseFieldDescriptor[] fields = this.GetFields(SHP);

            // The header's record count comes from Features.Count, the same list that is written
            // afterwards.
            ShapefileDataWriter writer = new ShapefileDataWriter();
            try
            {
                //Create Write heather
                writer.Header = ShapefileDataWriter.GetHeader(fields, SHP.Features.Count);

                //Write data
                writer.Write(SHP.Features.Select(x => x.ToNTSFeature()).ToList());                
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;                
            }
            finally
            {
                if(writer.DbfOutput!=null && writer.ShpOutput!=null)
                {
                    // This runs only when output exists, so a layer that wrote nothing does not
                    // use up a name.
                    string FileName = this.CheckFileName(SHP.Name);
                    Zip.AddEntry(string.Format("{0}.dbf", FileName), writer.DbfOutput);
                    Zip.AddEntry(string.Format("{0}.shp", FileName), writer.ShpOutput);
                    Zip.AddEntry(string.Format("{0}.shx", FileName), writer.ShxOutput);
                    Zip.AddEntry(string.Format("{0}.prj", FileName), this.GetPrjFileContent());
                }
            }            
        }
        #endregion

        #region public void WriteSHP(WebShapeFile SHP, ShapeFileData Data, out string ErrMessage)
        /// <summary>
        /// Follows the same steps as the zip variant but stores the four files in Data.
        /// Dictionary.Add throws if Data already holds one of the generated keys. This can happen
        /// when Data is shared with a different manager instance, and such an exception leaves the
        /// finally block.
        /// </summary>
        public void WriteSHP(WebShapeFile SHP, ShapeFileData Data, out string ErrMessage)
        {
            ErrMessage = string.Empty;

            DbaseFieldDescriptor[] fields = this.GetFields(SHP);

            ShapefileDataWriter writer = new ShapefileDataWriter();

            try
            {
                //Create Write heather
                writer.Header = ShapefileDataWriter.GetHeader(fields, SHP.Features.Count);

                //Write data
                writer.Write(SHP.Features.Select(x => x.ToNTSFeature()).ToList());
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;
            }
            finally
            {
                if (writer.DbfOutput != null && writer.ShpOutput != null)
                {
                    string FileName = this.CheckFileName(SHP.Name);
                    Data.Add(string.Format("{0}.dbf", FileName), writer.DbfOutput);
                    Data.Add(string.Format("{0}.shp", FileName), writer.ShpOutput);
                    Data.Add(string.Format("{0}.shx", FileName), writer.ShxOutput);
                    Data.Add(string.Format("{0}.prj", FileName), this.GetPrjFileContent());
                }
            }
        }
        #endregion

        #region private DbaseFieldDescriptor [] GetFields(WebShapeFile SHP)
        private DbaseFieldDescriptor[] GetFields(WebShapeFile SHP)
        {
            // Descriptors keep the order of SHP.Fields, which becomes the dbf column order. An
            // empty field list gives an empty array.
            DbaseFieldDescriptor[] result = new DbaseFieldDescriptor[SHP.Fields.Count];
            for (int i = 0; i < SHP.Fields.Count; i++)
            {
                result[i] = SHP.Fields[i].ToNTSFieldDescriptor();
            }
            return result;
        }
            #endregion

        #region private byte[] GetPrjFileContent() 
        private byte[] GetPrjFileContent() 
        {            
            // The same projection text is written for every layer, whatever coordinates the
            // features hold, and it is encoded as UTF-8.
            return Encoding.UTF8.GetBytes("PROJCS[\"S-JTSK_Krovak_East_North\",GEOGCS[\"GCS_S_JTSK\",DATUM[\"D_S_JTSK\",SPHEROID[\"Bessel_1841\",6377397.155,299.1528128]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Krovak\"],PARAMETER[\"False_Easting\",0.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Pseudo_Standard_Parallel_1\",78.5],PARAMETER[\"Scale_Factor\",0.9999],PARAMETER[\"Azimuth\",30.28813975277778],PARAMETER[\"Longitude_Of_Center\",24.83333333333333],PARAMETER[\"Latitude_Of_Center\",49.5],PARAMETER[\"X_Scale\",-1.0],PARAMETER[\"Y_Scale\",1.0],PARAMETER[\"XY_Plane_Rotation\",90.0],UNIT[\"Meter\",1.0]]");
        }
            #endregion

        /// <summary>
        /// Base names already handed out by this instance; lookups ignore case.
        /// </summary>
        List<string> _FileNames=new List<string>();
        private string CheckFileName(string Name)
        {
            int i = 1;
            string newName = Name;            
            // Appends a growing suffix to the original name until the name is free. For example,
            // "roads", "Roads", "roads" become "roads", "Roads_1" and "roads_2", because "roads_1"
            // matches "Roads_1" when case is ignored.
            while (_FileNames.FirstOrDefault(x=>x.Equals(newName, StringComparison.CurrentCultureIgnoreCase)) != null)
            {
                newName = string.Format("{0}_{1}", Name, i++);
            }
            _FileNames.Add(newName);

            return newName;            
        }
    }
}
