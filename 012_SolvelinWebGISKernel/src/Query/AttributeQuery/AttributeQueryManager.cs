/*
 * Keeps an observable list of attribute query units and passes on requests to run one of them.
 * AddUnit and RemoveUnit edit whichever collection QueryUnits currently holds. PerformQuery runs
 * no query itself: it only raises OnPerformQuery with the chosen unit so that a subscriber can
 * execute it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Solvelin.WebGIS.Kernel.General;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.Query.AttributeQuery
{
    /// <summary>
    /// 屬性查詢管理員
    /// </summary>
    public class AttributeQueryManager : INotifyPropertyChanged
    {
        private AttributeQueryManagerEventHandler _PerformQuery;


        /// <summary>
        /// 請求執行事件
        /// </summary>
        public event AttributeQueryManagerEventHandler OnPerformQuery
        {
            add
            {
                _PerformQuery += value;
            }
            remove
            {
                _PerformQuery -= value;
            }
        }

        /// <summary>
        /// 查詢單元清單
        /// </summary>
        /// <value></value>
        public ObservableCollection<AttributeQueryUnit> QueryUnits
        {
            get { return _QueryUnits ; }
            set
            {
                // Replacing the collection raises PropertyChanged so that bound views switch to
                // the new list. Later AddUnit and RemoveUnit calls act on the replacement, and a
                // null value makes them throw.
                _QueryUnits = value;
                NotifyPropertyChanged("QueryUnits");
            }
        }
        /// <summary>
        /// 新增執行功能單元
        /// </summary>
        /// <param name="UnitName"></param>
        /// <param name="LayerName"></param>
        /// <param name="LayerUrl"></param>
        /// <param name="SublayerName"></param>
        /// <param name="WhereClause"></param>
        public void AddUnit(string UnitName, string LayerName, string LayerUrl, string SublayerName, string WhereClause)
        {
            AttributeQueryUnit _ExecuteUnit = new AttributeQueryUnit();
            _ExecuteUnit.UnitName = UnitName;
            _ExecuteUnit.LayerName = LayerName;
            _ExecuteUnit.LayerUrl = LayerUrl;
            _ExecuteUnit.SubLayerName = SublayerName;
            _ExecuteUnit.WhereClause = WhereClause;

            // There is no duplicate check, so adding the same values twice gives two separate
            // units.
            this.QueryUnits.Add(_ExecuteUnit);
            
        }

        /// <summary>
        /// 移除查詢單元
        /// </summary>
        /// <param name="QueryUnit"></param>
        public void RemoveUnit(AttributeQueryUnit QueryUnit)
        {
            // Matching is by reference, because AttributeQueryUnit does not override Equals. A
            // unit that is not in the list is ignored.
            if (this.QueryUnits.Contains(QueryUnit))
            {
                this.QueryUnits.Remove(QueryUnit);
            }
        }

        /// <summary>
        /// 執行查詢
        /// </summary>
        /// <param name="CurrQueryUnit"></param>
        public void PerformQuery(AttributeQueryUnit CurrQueryUnit)
        {
            // With no subscriber nothing happens. The unit is not checked against QueryUnits and
            // may be null.
            if( _PerformQuery != null)
            {
                _PerformQuery(this , new AttributeQueryManagerEventArgs(){QueryUnit=CurrQueryUnit}   );
            }
        }

        /// <summary>
        /// 屬性查詢單元集合
        /// </summary>
        private ObservableCollection<AttributeQueryUnit> _QueryUnits = new ObservableCollection<AttributeQueryUnit>();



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
                _PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        } 
        #endregion
    }

    /// <summary>
    /// 屬性查詢管理員事件引數定義
    /// </summary>
    public class AttributeQueryManagerEventArgs : EventArgs
    {
        /// <summary>
        /// 查詢單元
        /// </summary>
        /// <value></value>
        public AttributeQueryUnit  QueryUnit { get; set; }
    }
}
