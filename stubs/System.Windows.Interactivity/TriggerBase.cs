// Stand-in for System.Windows.Interactivity (TriggerBase, TriggerBase<T>): an Animatable attached to one element
// of type T that invokes its Actions; OnAttached, OnDetaching, InvokeActions. Works itself.
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly("Actions",
            typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal TriggerBase(Type associatedType)
        {
            _associatedType = associatedType;
            // Held as a dependency property value so the actions share the trigger's inheritance
            // context (bindings inside them resolve).
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsPropertyKey.DependencyProperty); }
        }

        protected DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Attaches the trigger and its actions to one element only; an element that is not of the
        /// trigger's type throws.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }
            if (_associatedObject != null)
            {
                throw new InvalidOperationException("The trigger is already attached to another element.");
            }
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(string.Format("{0} can only be attached to a {1}.", GetType().Name, _associatedType.Name));
            }
            _associatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
            Actions.Detach();
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        protected TriggerBase()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
