/*
 * Gives view models property change notification that is delivered on the WPF application's
 * dispatcher thread. The expression overload takes the property name from a lambda such as () =>
 * SxT, while the string overloads take it directly; all three skip dispatching when nobody is
 * subscribed.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Solvelin.WPFTools
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged<TResult>(Expression<Func<TResult>> property)
        {
            // The lambda body must be a direct member access; its member name, "SxT" for () =>
            // SxT, is what listeners receive.
            var memberExpression = property.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;

            if (PropertyChanged != null)
            {
                DispatchPropertyChanged(propertyName);
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                DispatchPropertyChanged(propertyName);
            }
        }
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                DispatchPropertyChanged(propertyName);
            }
        }
    
        /// <summary>
        /// Raises PropertyChanged on the UI thread. Kept apart so that a model with no listener
        /// never touches the WPF dispatcher.
        /// </summary>
        private void DispatchPropertyChanged(string propertyName)
        {
            // On the dispatcher thread listeners run at once; otherwise BeginInvoke queues them,
            // so the caller returns first.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                           PropertyChanged(this, new PropertyChangedEventArgs(propertyName))));
            }
        }
    }
}
