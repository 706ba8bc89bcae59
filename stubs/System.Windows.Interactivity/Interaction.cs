// Stand-in for System.Windows.Interactivity (Interaction): the attached Behaviors collection, made on first get
// and attached to its element. Works itself.
namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        // Registered under another name than Behaviors, so XAML goes through the getter, which makes
        // the collection on first use.
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors",
            typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(OnCollectionChanged));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            IAttachedObject oldCollection = e.OldValue as IAttachedObject;
            if (oldCollection != null)
            {
                oldCollection.Detach();
            }
            IAttachedObject newCollection = e.NewValue as IAttachedObject;
            if (newCollection != null)
            {
                newCollection.Attach(obj);
            }
        }
    }
}
