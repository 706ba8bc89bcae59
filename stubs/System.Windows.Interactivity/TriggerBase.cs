// Stand-in for System.Windows.Interactivity (TriggerBase, TriggerBase<T>): an Animatable that invokes its
// Actions; OnAttached and OnDetaching are there to be overridden, and nothing attaches a trigger, as Interaction
// holds Behaviors only. Works itself.
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly("Actions",
            typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

        internal TriggerBase()
        {
            // Held as a dependency property value so the actions share the trigger's inheritance
            // context (bindings inside them resolve).
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsPropertyKey.DependencyProperty); }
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

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
    }
}
