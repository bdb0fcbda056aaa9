/*
 * Runs ArcXML query strings against one ArcIMS URL and turns each reply into Graphic features for
 * the sub-layer held by the base class. Callers add strings with AddQuery and then call Execute,
 * which sends each one through its own ArcXMLQuery. Every reply, whether parsed or failed, ends in
 * one CheckCompletion call, so the base class fires its callback once the number of replies equals
 * the number of queued queries. Features from all replies build up in the shared Features list,
 * and each error overwrites ErrMessage.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.IMS.ArcXML;
using ESRI.ArcGIS.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    internal class IMSQueryUnit : QueryUnitBase
    {
        private List<string> _QueryList = new List<string>();

        public IMSQueryUnit(SubLayer cSubLayer, string cURL, Action<QueryUnitBase> cCompletedCallback)
            : base(cSubLayer, cURL, cCompletedCallback)
        {
        }

        /// <summary>
        /// Each string added here counts toward QueryListCount, so each must produce one reply for
        /// completion to be reached.
        /// </summary>
        internal void AddQuery(string Query)
        {
            _QueryList.Add(Query);
        }

        internal override void Execute()
        {
            foreach (string lQuery in _QueryList)
            {
                ArcXMLQuery lQueryComunicator = new ArcXMLQuery(URL, lQuery);
                // Both handlers end with CheckCompletion, so each query adds one to the completion
                // count whichever way it ends.
                lQueryComunicator.OnExecuteCompleted += Comunicator_OnExecuteCompleted;
                lQueryComunicator.OnFailed += Comunicator_OnFailed;
                lQueryComunicator.Execute(-1);
            }
        }

        private void Comunicator_OnExecuteCompleted(NetComunicator sender, string e)
        {
            try
            {
                // Every FEATURE element anywhere in the reply becomes one Graphic; a reply with
                // none adds nothing but still counts as completed.
                XDocument lDoc = XDocument.Parse(e);
                var lFeatures = lDoc.Descendants("FEATURE");
                foreach (var lR in lFeatures)
                {
                    // A failure while building one feature is caught here: that feature is
                    // dropped, the fixed message goes to ErrMessage, and the loop moves on to the
                    // next FEATURE.
                    try
                    {
                        Graphic lFeature = new Graphic();
                        foreach (var lFEATUREelement in lR.Elements())
                        {
                            //Nastaveni atributu Graphic objektu
                            if (lFEATUREelement.Name == "FIELDS")
                            {
                                ParseFields(lFEATUREelement, ref lFeature);
                            }
                            else
                            {
                                // Any child other than FIELDS is parsed as geometry; if a feature
                                // has several such children, the last one parsed is kept.
                                lFeature.Geometry = ArcXMLGeometryParser.ParseArcXMLShape(lFEATUREelement); ;
                            }
                        }
                        Features.Add(lFeature);
                    }
                    catch (System.Exception)
                    {
                        ErrMessage = "Chyba při zpracování záznamu.";
                    }

                }
                CheckCompletion();
            }
            catch (Exception ex)
            {
                // Reached when the reply is not well-formed XML or other processing fails; the
                // message, with any inner message appended, is stored and the reply still counts
                // toward completion.
                StringBuilder lMsg = new StringBuilder(ex.Message);
                if (ex.InnerException != null)
                {
                    lMsg.AppendFormat(" {0}", ex.InnerException.Message);
                }
                ErrMessage = lMsg.ToString();
                CheckCompletion();
            }
        }

        private void ParseFields(XElement FieldCollection, ref Graphic Feature)
        {
            string lName;
            // A FIELD missing its name or value attribute makes .Value fail, which drops the whole
            // feature in the caller's catch.
            foreach (var lField in FieldCollection.Descendants("FIELD"))
            {
                lName = lField.Attribute("name").Value;
                // A qualified name is cut to the part after its last dot unless that short name is
                // already on this feature, e.g. fields A.ID then B.ID give keys ID and B.ID.
                if (lName.Contains('.') && !Feature.Attributes.ContainsKey(lName.Substring(lName.LastIndexOf('.') + 1)))
                {
                    lName = lName.Substring(lName.LastIndexOf('.') + 1);
                }
                Feature.Attributes.Add(lName, lField.Attribute("value").Value);
            }
        }

        private void ParseShape(XElement XMLShape, ref Graphic Feature)
        {
            ESRI.ArcGIS.Client.Geometry.Geometry lGeom = null;
            foreach (var lR in XMLShape.Elements())
            {
                lGeom = ArcXMLGeometryParser.ParseArcXMLShape(lR);
            }
            Feature.Geometry = lGeom;
        }

        /// <summary>
        /// Zpracování odpovědi serveru.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Comunicator_OnExecuteCompletedX(NetComunicator sender, string e)
        {
            XDocument lDoc = XDocument.Parse(e);
            var lFeatures = lDoc.Descendants("FEATURE")
                                .Select(pX => new
                                {
                                    Fields = pX.Descendants("FIELD").Select(pF => new
                                    {
                                        name = pF.Attribute("name").Value,
                                        value = pF.Attribute("value").Value
                                    })
                                });
            foreach (var lR in lFeatures)
            {
                Graphic lFeature = new Graphic();
                foreach (var lField in lR.Fields)
                {
                    string lName = lField.name;
                    if (lName.Contains('.'))
                    {
                        lName = lName.Substring(lName.LastIndexOf('.') + 1);
                    }
                    lFeature.Attributes.Add(lName, lField.value);
                }
                Features.Add(lFeature);
            }
            CheckCompletion();
        }

        /// <summary>
        /// Zpracování chyby při komunikaci.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Comunicator_OnFailed(NetComunicator sender, string e)
        {
            // The communicator's failure text replaces any earlier ErrMessage, and the query still
            // counts as done.
            ErrMessage = e;
            CheckCompletion();
        }

        protected override int QueryListCount
        {
            get
            {
                return _QueryList.Count;
            }
        }
    }
}
