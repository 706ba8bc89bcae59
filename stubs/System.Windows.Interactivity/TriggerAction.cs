// Stand-in for System.Windows.Interactivity (TriggerAction): an Animatable that a trigger invokes with a
// parameter; AssociatedObject, Invoke. Works itself.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        protected DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
        }

        public void Detach()
        {
            _associatedObject = null;
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
