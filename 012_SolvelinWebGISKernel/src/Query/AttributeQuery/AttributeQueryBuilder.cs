/*
 * Holds the state of one attribute query being composed: the target layer, its sublayer, the
 * sublayer's queryable fields and a where clause, with change notifications for data binding.
 * After SetMapManager, each OnSubLayerQueryPrepare from the manager goes to SetSubLayer.
 * SetSubLayer fills in the layer name and URL, assigns the sublayer and clears the old where
 * clause. Assigning SubLayer in turn derives SubLayerName and the filtered SubLayerFields.
 * NotifyQueryCompleted then packs these values into an AttributeQueryUnit and raises
 * OnQueryCompleted with the manager's active map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client;
using System.Collections.ObjectModel;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Project;

namespace Solvelin.WebGIS.Kernel.Query.AttributeQuery
{
    /// <summary>
    /// 屬性查詢建構者
    /// </summary>
    public class AttributeQueryBuilder : INotifyPropertyChanged
    {

        /// <summary>
        /// 建構模式
        /// </summary>
        public enum BuilderMode { Execute, Save, SaveAndExecute };

       
        #region 查詢事件


        /// <summary>
        /// 查詢事件處理常式
        /// </summary>
        private AttributeQueryBuilderEventHandler _QueryCompleted;

        /// <summary>
        /// 查詢事件
        /// </summary>
        public event AttributeQueryBuilderEventHandler OnQueryCompleted
        {
            add
            {
                _QueryCompleted += value;
            }
            remove
            {
                _QueryCompleted -= value;
            }
        }
    

        /// <summary>
        /// 通知進行了查詢操作
        /// </summary>
        internal void NotifyQueryCompleted( BuilderMode Mode )
        {
            // The event is raised only when a handler exists and both LayerUrl and WhereClause are
            // non-blank; otherwise the call does nothing. TargetMapManager is dereferenced below,
            // so SetMapManager must have been called first.
            if (_QueryCompleted != null && !string.IsNullOrWhiteSpace(this.LayerUrl) && ! string.IsNullOrWhiteSpace(this.WhereClause))
            {
                // The unit's SubLayerName comes from the SubLayer object, not from the
                // SubLayerName property, and is null when no sublayer is set.
                AttributeQueryUnit _QueryDef = new AttributeQueryUnit(){LayerName=this.LayerName , LayerUrl=this.LayerUrl, SubLayerName=this.SubLayer != null ? this.SubLayer.LayerName : null,  WhereClause=this.WhereClause};
                // AutoSaveExpression overrides the requested mode: when it is on, even Execute is
                // reported as SaveAndExecute. When it is off, Mode passes through unchanged. Map
                // is the manager's ActiveMap at the moment of raising.
                AttributeQueryBuilderEventArgs _Args = new AttributeQueryBuilderEventArgs(this.TargetMapManager.ActiveMap,_QueryDef, AutoSaveExpression ? BuilderMode.SaveAndExecute : Mode );
                _QueryCompleted(this ,  _Args);
            }
        }

        #endregion




        #region 建構定義


        /// <summary>
        /// 圖層名稱
        /// </summary>
        /// <value></value>
        public string LayerName
        {
            get { return _LayerName; }
            set 
            { 
                _LayerName = value;
                NotifyPropertyChanged("LayerName");
            }
        }

        /// <summary>
        /// 圖層網址
        /// </summary>
        /// <value></value>
        public string LayerUrl
        {
            get { return _LayerURL; }
            set
            {
                _LayerURL = value;
                NotifyPropertyChanged("LayerUrl");
            }
        }

       

        /// <summary>
        /// 子圖層屬性欄
        /// </summary>
        /// <value></value>
        public ObservableCollection<SubLayerField> SubLayerFields
        {
            get { return _SubLayerFields; }
            set 
            { 
                _SubLayerFields = value;
                NotifyPropertyChanged("SubLayerFields");
            }
        }

      

        /// <summary>
        /// 子圖層名稱
        /// </summary>
        /// <value></value>
        public string SubLayerName
        {
            get { return _SubLayerName; }
            set 
            { 
                _SubLayerName = value;
                NotifyPropertyChanged("SubLayerName");
            }
        }

        /// <summary>
        /// 查詢條件
        /// </summary>
        /// <value></value>
        public string WhereClause
        {
            get { return _WhereClause; }
            set 
            { 
                _WhereClause = value;
                NotifyPropertyChanged("WhereClause");
            }
        }

     

        /// <summary>
        /// 自動保存建構結果
        /// </summary>
        /// <value></value>
        public bool AutoSaveExpression
        {
            get { return _AutoSaveExpression; }
            set 
            { 
                _AutoSaveExpression = value;
                NotifyPropertyChanged("AutoSaveExpression");
            }
        }

        

        /// <summary>
        /// 子圖層
        /// </summary>
        /// <value></value>
        public SubLayer SubLayer
        {
            get { return _SubLayer; }
            set 
            { 
                _SubLayer = value;
                // Unlike the other setters, this raises no PropertyChanged for SubLayer itself.
                // Instead, NotifySubLayerChanged sets SubLayerName and SubLayerFields, whose
                // setters raise their own notifications.
                NotifySubLayerChanged();
            }
        }
    

        /// <summary>
        /// 通知屬性欄轉換
        /// </summary>
        private void NotifySubLayerChanged()
        {
            // A sublayer without a FieldCollection is treated like no sublayer, and both the name
            // and the field list are cleared.
            if(this.SubLayer != null && SubLayer.FieldCollection != null)
            {
                
                this.SubLayerName = this.SubLayer.LayerName;
                this.SubLayerFields = FilterFields(this.SubLayer.FieldCollection.Fields);
            }
            else
            {
               
                this.SubLayerName = null;
                this.SubLayerFields = null;
            }
        }

        /// <summary>
        /// 重設
        /// </summary>
        private void Reset()
        {
           
            // Setting SubLayer to null also clears SubLayerName and SubLayerFields through
            // NotifySubLayerChanged. AutoSaveExpression keeps its value.
            this.LayerName = null;
            this.LayerUrl = null;
            this.SubLayer = null;
            this.WhereClause = null;
        }


        /// <summary>
        /// 設定目標子圖層
        /// </summary>
        /// <param name="Layer"></param>
        /// <param name="SubLayer"></param>
        private void SetSubLayer(MapLayerProxy Layer, SubLayer SubLayer)
        {
            // Both queryable proxy kinds are handled the same way. Any other layer type, and also
            // null, resets the builder.
            if (Layer is StructuredQueryableLayerProxy)
            {
                StructuredQueryableLayerProxy _Layer = (StructuredQueryableLayerProxy)Layer;
                this.LayerName = _Layer.LayerName;
                this.LayerUrl = _Layer.Url;
                this.SubLayer = SubLayer;
                
                // SubLayer is assigned first, so the field list is already refreshed. Clearing the
                // where clause keeps a clause from the previous layer from carrying over.
                this.WhereClause = null;

            }
            else if (Layer is SimpleQueryableLayerProxy)
            {
                SimpleQueryableLayerProxy _Layer = (SimpleQueryableLayerProxy)Layer;
                this.LayerName = _Layer.LayerName;
                this.LayerUrl = _Layer.Url;
                this.SubLayer = SubLayer;
                this.WhereClause = null;
            }
            else
            {
                Reset();
            }
        }

        /// <summary>
        /// 過濾屬性欄位
        /// </summary>
        /// <param name="Fields"></param>
        /// <returns></returns>
        private ObservableCollection<SubLayerField> FilterFields(List<SubLayerField> Fields)
        {


            ObservableCollection<SubLayerField> _Results = new ObservableCollection<SubLayerField>();
            
            foreach (SubLayerField _OF in Fields)
            {
                // Only numeric, string and date fields are kept, in their original order. Any
                // other type, such as geometry or object ID, is dropped. For example, Name
                // (String), Shape (Geometry) and Area (Double) yield Name and Area.
                switch (_OF.FieldType)
                {
                    case ESRI.ArcGIS.Client.Field.FieldType.SmallInteger:
                    case ESRI.ArcGIS.Client.Field.FieldType.Integer:
                    case ESRI.ArcGIS.Client.Field.FieldType.Single:
                    case ESRI.ArcGIS.Client.Field.FieldType.Double:
                    case ESRI.ArcGIS.Client.Field.FieldType.String:
                    case ESRI.ArcGIS.Client.Field.FieldType.Date:

                        _Results.Add (_OF);

                        break;
                }
            }

           
            return _Results;

        }
        
        /// <summary>
        /// 目標地圖管理員
        /// </summary>
        /// <value></value>
        public MapManager TargetMapManager
        {
            get { return _TargetMapManager; }
        }

        /// <summary>
        /// 設定地圖管理員
        /// </summary>
        /// <param name="MapManager"></param>
        public void SetMapManager(MapManager MapManager)
        {


            // The handler is removed from the previous manager first, so the builder never reacts
            // to two managers. Passing the same manager again does not subscribe twice.
            if(this._TargetMapManager!=null)
            {
                this._TargetMapManager.OnSubLayerQueryPrepare -= new EventHandler<MapManagerSubLayerEventArgs>(_TargetMapManager_OnSubLayerQueryPrepare);
            }

            this._TargetMapManager = MapManager;
            // MapManager must not be null, or this subscription throws NullReferenceException.
            this._TargetMapManager.OnSubLayerQueryPrepare += new EventHandler<MapManagerSubLayerEventArgs>(_TargetMapManager_OnSubLayerQueryPrepare);
        }

        /// <summary>
        /// 地圖管理員進行子圖層查詢準備事件      
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _TargetMapManager_OnSubLayerQueryPrepare(object sender, MapManagerEventArgs e)
        {

            // The cast holds because the handler was subscribed as
            // EventHandler<MapManagerSubLayerEventArgs>.
            MapManagerSubLayerEventArgs _Args = (MapManagerSubLayerEventArgs)e;
            SetSubLayer(_Args.TargetServiceLayer, _Args.TargetSubLayer);

          


        }



        
        /// <summary>
        /// 圖層名稱
        /// </summary>
        private string _LayerName;

        /// <summary>
        /// 圖層網址
        /// </summary>
        private string _LayerURL;

        /// <summary>
        /// 子圖層屬性欄位集合
        /// </summary>
        private ObservableCollection<SubLayerField> _SubLayerFields;

        /// <summary>
        /// 目標子圖層
        /// </summary>
        private string _SubLayerName;

        /// <summary>
        /// 查詢條件
        /// </summary>
        private string _WhereClause;

        /// <summary>
        /// 自動保存屬性查詢
        /// </summary>
        private bool _AutoSaveExpression;

        /// <summary>
        /// 查詢目標子圖層
        /// </summary>
        private SubLayer _SubLayer;

        /// <summary>
        /// 目標地圖管理員
        /// </summary>
        private MapManager _TargetMapManager;

        #endregion

        #region 檢查圖層狀態

        /// <summary>
        /// 進行圖層狀態檢查(例如目前進行屬性查詢的子圖層，在選定後是否被關閉比方說)
        /// </summary>
        /// <param name="Layer"></param>
        private void CheckLayerState(MapLayerProxy Layer)
        {
            if(Layer is ServiceLayerProxy)
            {
                StructuredLayerProxy _Layer = (StructuredLayerProxy)Layer;
                foreach(SubLayer _Ly in _Layer.SelectedSubLayers)
                {
                    if( _Ly == this.SubLayer)
                    {
                        this.Reset();
                    }
                }
            }
        }

        #endregion

        #region 屬性變更事件

        /// <summary>
        /// 屬性變更事件處理常式
        /// </summary>
        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>
        /// 屬性變更事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _PropertyChanged += value;
            }
            remove
            {
                _PropertyChanged -= value;
            }
        }

        /// <summary>
        /// 通知屬性變更
        /// </summary>
        /// <param name="info"></param>
        protected void NotifyPropertyChanged(string info)
        {
            if(_PropertyChanged!=null)
            {
                _PropertyChanged(this, new PropertyChangedEventArgs( info ));
            }
        }

        #endregion


    }

    /// <summary>
    /// 屬性查詢建構者事件引數定義
    /// </summary>
    public class AttributeQueryBuilderEventArgs : EventArgs
    {
        /// <summary>
        /// 目標地圖
        /// </summary>
        /// <value></value>
        public MapProxy Map { get; set; }

        /// <summary>
        /// 查詢定義
        /// </summary>
        /// <value></value>
        public AttributeQueryUnit  QueryDefintion { get; set; }

        /// <summary>
        /// 建構模式
        /// </summary>
        /// <value></value>
        public AttributeQueryBuilder.BuilderMode BuilderMode { get; set; }

        /// <summary>
        /// 建構方式
        /// </summary>
        /// <param name="Map"></param>
        /// <param name="QueryDef"></param>
        /// <param name="BuilderMode"></param>
        public AttributeQueryBuilderEventArgs( MapProxy Map ,  AttributeQueryUnit QueryDef  , AttributeQueryBuilder.BuilderMode BuilderMode    )
        {
           

            this.Map = Map;
            this.QueryDefintion = QueryDef;
          
            this.BuilderMode = BuilderMode;
          
        }
    }
}
