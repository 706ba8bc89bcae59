using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Zennevia.Collections
{
    /// <summary>
    /// Observable collection whose Add, Insert, indexer and Remove can be overridden. FilteredAdd
    /// and FilteredInsert change the list without going through those overrides, so a derived
    /// class can do its own work in Add and put the item in later.
    /// </summary>
    public class FilteredCollection<T> : CustomObservableCollection<T>
    {
        /// <summary>
        /// Predicate kept for the owner of the collection.
        /// </summary>
        public Func<T, bool> FilterRemove { get; set; }

        /// <summary>
        /// The base collection's notification, made public; it also carries OnNotifyPropertyChanged.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        public new virtual void Add(T item)
        {
            base.Add(item);
        }

        public new virtual void Insert(int index, T item)
        {
            base.Insert(index, item);
        }

        /// <summary>
        /// Setting an item goes through SetItem.
        /// </summary>
        public new virtual T this[int index]
        {
            get { return base[index]; }
            set { base[index] = value; }
        }

        public new virtual bool Remove(T item)
        {
            return base.Remove(item);
        }

        protected void FilteredAdd(T item)
        {
            base.Add(item);
        }

        protected void FilteredInsert(int index, T item)
        {
            base.Insert(index, item);
        }

        /// <summary>
        /// Raises PropertyChanged for the property named in the expression, as in
        /// OnNotifyPropertyChanged(() => IsBusy).
        /// </summary>
        protected void OnNotifyPropertyChanged(Expression<Func<object>> property)
        {
            Expression body = property.Body;
            UnaryExpression conversion = body as UnaryExpression;
            if (conversion != null)
            {
                // Value-type properties are boxed to object.
                body = conversion.Operand;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(((MemberExpression)body).Member.Name));
        }
    }
}
