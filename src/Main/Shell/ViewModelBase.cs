using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace MarketingPlatform.Client
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; nothing happens when no one is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The property that the lambda reads, e.g. GetMemberName(() => Website).Name is "Website".
        /// </summary>
        protected static MemberInfo GetMemberName<T>(Expression<Func<T>> expression)
        {
            // The lambda body must be a plain member access. Anything else, such as a method call
            // or a boxing conversion, makes this cast throw InvalidCastException.
            return ((MemberExpression)expression.Body).Member;
        }
    }
}
