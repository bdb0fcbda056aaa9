/*
 * Fetches the missing geometry of query result features one at a time. Start collects the graphics
 * whose Geometry is null, asks for confirmation when there are more than 20, and queues them. Run
 * then passes one object ID per call to the feedback callback and waits for that query's
 * completion callback before taking the next. Total and Completed notify on change so a bound view
 * can show progress. The completed callback fires when the queue empties, when a stop is
 * requested, or when the user cancels the prompt.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Map.Query.Feedback
{
    /// <summary>
    /// Říidí postupné načítání zákresů
    /// </summary>
    public class MultipleFeedbackManager : ViewModelBase
    {
        private SubLayer _SubLayer;
        IList<ESRI.ArcGIS.Client.Graphic> _Features;
        Action<QueryOutputFeedbackArgs> _FeedbackCallback;
        Action _CompletedCallback;
        /// <summary>
        /// Pending graphics. Start fills this queue once, and each Run call removes one item.
        /// </summary>
        Queue<ESRI.ArcGIS.Client.Graphic> _Items = new Queue<ESRI.ArcGIS.Client.Graphic>();

        /// <summary>
        /// Checked only at the start of Run, so a query already handed out still finishes and
        /// increments Completed before the chain ends.
        /// </summary>
        bool _Stop;
        public int Total
        {
            get { return _Total; }
            set
            {
                if (!Object.Equals(value, _Total))
                {
                    _Total = value;
                    //  nemá být dole, ale tady - nastava vyjimka v onPropertyChanged - "NotifyPropertyChanged" takže musí tady
                    NotifyPropertyChanged(() => Total);
                }
            }
        }
        int _Total;
        public int Completed
        {
            get { return _Completed; }
            set
            {
                if (!Object.Equals(value, _Completed))
                {
                    _Completed = value;
                    //  nemá být dole, ale tady - nastava vyjimka v onPropertyChanged - "NotifyPropertyChanged" takže musí tady
                    NotifyPropertyChanged(() => Completed);
                }
            }
        }
        int _Completed;
        public System.Windows.Input.ICommand MultipleFeedbackManagerDefaultCommand { get; set; }
        /// <summary>
        /// Dispatches on the string form of the command parameter. Only "Stop" has an effect; any
        /// other value is ignored.
        /// </summary>
        private void MultipleFeedbackManagerDefault(Object cParam)
        {
            switch (cParam.ToString())
            {

                case "Stop":
                    Stop();
                    break;
            }
        }
        private Boolean MultipleFeedbackManagerDefaultCanExecute(Object cParam)
        {
            return true;
        }

        /// <summary>
        /// Only stores its arguments. Nothing is queued or queried until Start is called.
        /// </summary>
        public MultipleFeedbackManager(SubLayer cSubLayer, IList<ESRI.ArcGIS.Client.Graphic> cFeatures, Action<QueryOutputFeedbackArgs> cOnFeedback, Action cCompletedCallback)
        {
            _SubLayer = cSubLayer;
            _Features = cFeatures;
            _FeedbackCallback = cOnFeedback;
            _CompletedCallback = cCompletedCallback;

            MultipleFeedbackManagerDefaultCommand = new GeneralCommand(MultipleFeedbackManagerDefault, MultipleFeedbackManagerDefaultCanExecute);
        }
        /// <summary>
        /// vykona zacatecni rutinu a spusti Run
        /// </summary>
        public void Start()
        {
            /// Vybere zakresy bez geometrie - ty se budou dotahovat.
            IEnumerable<ESRI.ArcGIS.Client.Graphic> lNotEmptyFeatures = _Features.Where(x => x.Geometry == null);
            /// Zjisti Pocet
            Total = lNotEmptyFeatures.Count();
            /// Zeptej se, zda na velky pocet zakresu
            if (Total > 20 && !MsgBox.ShowOKCancel(String.Format("Opravdu hromadně stáhnout {0} zákresů?", Total), "Hromadné stažení zákresů"))
            {
                NotifyCompleted();
                return;
            }
            // lNotEmptyFeatures is a deferred query and is evaluated again here, so the queue gets
            // the same graphics counted in Total as long as _Features is unchanged in between.
            foreach (var item in lNotEmptyFeatures)
            {
                _Items.Enqueue(item);
            }
            Run();



        }
        /// <summary>
        /// One step of the chain. If the queue is empty or a stop was requested, it reports
        /// completion. Otherwise it sends one query and returns, and the next step runs from
        /// OIDQueryCompleted, so queries never overlap.
        /// </summary>
        private void Run()
        {
            if (_Items.Count() == 0 || _Stop)
            {
                NotifyCompleted();
                return; ;
            }
            var lGraphic = _Items.Dequeue();
            // The object ID is read using the OID field's Name, while the query below filters on
            // its DBName.
            var lOIDValue = Convert.ToInt32(lGraphic.Attributes[_SubLayer.OIDField.Name]);

            QueryOutputFeedbackArgs lFeedbackArgs = new QueryOutputFeedbackArgs()
            {
                SubLayer = _SubLayer,
                FieldName = _SubLayer.OIDField.DBName,
                Features = new Kernel.Map.Query.FeedbackGraphic[]{
                        new Kernel.Map.Query.FeedbackGraphic(null, lOIDValue, null, null)
                    },
                CompletedCallback = OIDQueryCompleted
            };
            if (_FeedbackCallback != null)
            {
                _FeedbackCallback(lFeedbackArgs);
            }


        }
        /// <summary>
        /// Output is not inspected, so every completion counts as done. For example, with Total 3
        /// the third completion sets Completed to 3, and the following Run finds the queue empty
        /// and notifies.
        /// </summary>
        private void OIDQueryCompleted(MapQueryOutput Output)
        {
            Completed++;
            Run();
        }
        private void NotifyCompleted()
        {


            if (_CompletedCallback != null)
            {
                _CompletedCallback();
            }

        }
        private void Stop()
        {
            _Stop = true;
        }
    }
}
