/*
 * A base class raises PropertyChanged for a named property. An extension method lets callers name
 * that property with a lambda such as x => x.Title instead of a string literal.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    [Serializable]
    [XmlRoot(IsNullable = true)]
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public static class PropertyChangedBaseEx
    {
        public static void NotifyPropertyChanged<T, TProperty>(this T propertyChangedBase,
        Expression<Func<T, TProperty>> expression) where T : PropertyChangedBase
        {
            // Only a plain member access is accepted: for x => x.Title the name is "Title". Any
            // other lambda body, such as a method call, throws NotImplementedException.
            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression != null)
            {
                var name = memberExpression.Member.Name;
                propertyChangedBase.NotifyPropertyChanged(name);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }
}
