// Stand-in for System.Windows.Interactivity (AttachableCollection<T>, BehaviorCollection): collections whose
// items are attached to the collection's element, when it has one, as they are added, and detached as they
// leave. Works itself.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        private DependencyObject _associatedObject;
        private List<T> _attached = new List<T>();

        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }
            if (_associatedObject != null)
            {
                throw new InvalidOperationException("The collection is already attached to another element.");
            }
            _associatedObject = dependencyObject;
            Synchronize();
        }

        public void Detach()
        {
            foreach (T item in _attached)
            {
                item.Detach();
            }
            _attached.Clear();
            _associatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_associatedObject != null)
            {
                Synchronize();
            }
        }

        /// <summary>
        /// Detaches the items that left since the last call and attaches the new ones.
        /// </summary>
        private void Synchronize()
        {
            foreach (T item in _attached)
            {
                if (!Contains(item))
                {
                    item.Detach();
                }
            }
            foreach (T item in this)
            {
                if (!_attached.Contains(item))
                {
                    item.Attach(_associatedObject);
                }
            }
            _attached = new List<T>(this);
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
    }
}
