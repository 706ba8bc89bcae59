using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Zennevia.Wpf.Events;

namespace Zennevia.Wpf.MVVM
{
    /// <summary>
    /// Base of the view models: property change notification from property expressions and a
    /// collection of command bindings the view model fills for its view.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private readonly CommandBindingCollection _commandBindings = new CommandBindingCollection();

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the command bindings of this view model.
        /// </summary>
        public CommandBindingCollection CommandBindings
        {
            get { return _commandBindings; }
        }

        /// <summary>
        /// Raises PropertyChanged for the property read by the expression.
        /// </summary>
        /// <param name="property">The property, as <c>() => Name</c>.</param>
        protected void OnNotifyPropertyChanged(Expression<Func<object>> property)
        {
            PropertyChanged.Notify(property);
        }
    }
}
