using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;
using System.Text;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    internal class AGSQueryUnit : QueryUnitBase
    {
        private List<ESRI.ArcGIS.Client.Tasks.Query> _QueryList = new List<ESRI.ArcGIS.Client.Tasks.Query>();

        private string _Token;

        public AGSQueryUnit(SubLayer cSubLayer, string cURL, Action<QueryUnitBase> cCompletedCallback)
            :base(cSubLayer, cURL, cCompletedCallback)
        {
        }

        /// <summary>
        /// Prida Query do seznamu query, ktere maji byt provedeny na URL v teto jednotce.
        /// </summary>
        /// <param name="Query"></param>
        internal void AddQuery(ESRI.ArcGIS.Client.Tasks.Query Query)
        {
            _QueryList.Add(Query);
        }

        /// <summary>
        /// Přetížená metoda Execute, nastaví token. 
        /// </summary>
        /// <param name="Token"></param>
        internal void Execute(string Token)
        {
            _Token = Token;
            Execute();
        }

        internal override void Execute()
        {
            foreach (var lQuery in _QueryList)
            {
                lQuery.OutFields = GetSubLayerOutFields();
                QueryTask lTask = new QueryTask(URL);
                lTask.Token = _Token;
                lTask.ExecuteCompleted += Task_ExecuteCompleted;
                lTask.Failed += Task_Failed;
                lTask.ExecuteAsync(lQuery);
            }
        }

        /// <summary>
        /// Z definice SubVrstvy se získají názvy všech atributů kromě geometrie,
        /// které budou použity jako OutFields.
        /// </summary>
        /// <returns></returns>
        private OutFields GetSubLayerOutFields()
        {
            ESRI.ArcGIS.Client.Tasks.OutFields lOutFields = new ESRI.ArcGIS.Client.Tasks.OutFields();
            foreach (var lField in SubLayer.FieldCollection.Fields)
            {
                if (lField.FieldType != ESRI.ArcGIS.Client.Field.FieldType.Geometry)
                {
                    lOutFields.Add(lField.Name);
                }
            }
            return lOutFields;
        }

        /// <summary>
        /// Zpracuje se odpověď serveru.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Task_ExecuteCompleted(object sender, QueryEventArgs e)
        {
            if (e != null)
            {
                //Mapuje se graphic objekt z Query odpovědi je tedy: Features
                foreach (Graphic lFeature in e.FeatureSet)
                {
                    Features.Add(lFeature);
                }
            }
            //Test na dokončení
            CheckCompletion();
        }

        /// <summary>
        /// Chyba při vyhledávání. Místo jedné chyby jich může být v této jednotce nahromaděno více.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Task_Failed(object sender, TaskFailedEventArgs e)
        {
            StringBuilder lMsg = new StringBuilder(e.Error.Message);
            if (e.Error.InnerException != null)
            {
                lMsg.AppendFormat(" {0}", e.Error.InnerException.Message);
            }
            ErrMessage = lMsg.ToString();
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
