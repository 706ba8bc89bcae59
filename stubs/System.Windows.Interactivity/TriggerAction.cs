// Stand-in for System.Windows.Interactivity (TriggerAction, TriggerActionCollection): an Animatable that a
// trigger invokes with a parameter, and the trigger's collection of them; Invoke. Works itself.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Animatable
    {
        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
    }
}
