using System.ComponentModel;

namespace Solvelin.WebGIS.Kernel.Query.AttributeQuery
{
    /// <summary>
    /// 屬性查詢單元
    /// </summary>
    public class AttributeQueryUnit : INotifyPropertyChanged
    {
        /// <summary>
        /// 單元名稱
        /// </summary>
        /// <value></value>
        public string UnitName { get; set; }

        /// <summary>
        /// 圖層名稱
        /// </summary>
        /// <value></value>
        public string LayerName { get; set; }

        /// <summary>
        /// 圖層網址
        /// </summary>
        /// <value></value>
        public string LayerUrl { get; set; }

        /// <summary>
        /// 子圖層名稱
        /// </summary>
        /// <value></value>
        public string SubLayerName { get; set; }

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
        /// 查詢條件
        /// </summary>
        private string _WhereClause;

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
}
