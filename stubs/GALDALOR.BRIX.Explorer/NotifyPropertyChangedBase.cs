// Stand-in for the maker's WPF application framework (GALDALOR.BRIX.Explorer.NotifyPropertyChangedBase):
// the base of the view models; it raises PropertyChanged for a property named by a lambda
// (() => Name) or by its name ("" for all properties).
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GALDALOR.BRIX.Explorer
{
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
