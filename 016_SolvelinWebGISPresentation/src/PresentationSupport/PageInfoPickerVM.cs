/*
 * Keeps the list of page formats and the selected page for binding. SetPageInfos replaces the list
 * and sets the selection. SetPageInfo selects the listed page whose width and height equal those
 * of the given page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solvelin.WebGIS.Presentation.Layouts;
using Solvelin.AppModules.Interfaces;

namespace Solvelin.WebGIS.Presentation.PresentationSupport {
    public class PageInfoPickerVM : WPFTools.ViewModelBase {
        private ObservableCollection<IPageInfo> _PageInfos;
        public ObservableCollection<IPageInfo> PageInfos {
            get { return _PageInfos; }
            set {
                _PageInfos = value;
                NotifyPropertyChanged("PageInfos");
            }
        }

        private IPageInfo _CurrentPageInfo;
        public IPageInfo CurrentPageInfo {
            get { return _CurrentPageInfo; }
            set {
                _CurrentPageInfo = value;
                NotifyPropertyChanged("CurrentPageInfo");
            }
        }

        internal void SetPageInfos(IEnumerable<IPageInfo> Pages, IPageInfo DefaultPage) {
            PageInfos = new ObservableCollection<IPageInfo>(Pages);
            CurrentPageInfo = DefaultPage;
        }

        internal void SetPageInfo(IPageInfo PageInfo) {
            // Matching is by size rather than by reference, so a page object from elsewhere
            // selects its listed equal. If no page matches, the selection becomes null.
            // SetPageInfos must run first, since PageInfos starts out null.
            CurrentPageInfo = PageInfos.FirstOrDefault(x => (x.Width == PageInfo.Width && x.Height == PageInfo.Height));
        }
    }
}
