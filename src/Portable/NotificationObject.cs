/*
 * Gives derived classes property-change notification: a lambda that names a property is reduced to
 * that member's name, which is then raised through PropertyChanged with this object as sender.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;


namespace Portable
{
    /// <summary>NotificationObject</summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        #region Implementation of INotifyPropertyChanged

        /// <summary>PropertyChanged</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Usefuls

        /// <summary>
        /// The lambda's body must be a member access, e.g. () =&gt; Title gives "Title"; a body
        /// such as () =&gt; GetTitle() is a call and raises nothing.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            if (expression.Body.NodeType != ExpressionType.MemberAccess)
            {
                return;
            }

            var body = expression.Body as MemberExpression;
            if (body == null)
            {
                return;
            }

            var name = body.Member.Name;
            RaisePropertyChanged(name);
        }

        protected void RaisePropertyChanged(string name)
        {
            // Copying the handler to a local keeps an unsubscribe between the null check and the
            // call from invoking null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
