using System;
using System.Windows;

namespace Zennevia.Wpf.Triggers
{
    /// <summary>
    /// Trigger fired by the provided binded property
    /// </summary>
    public class PropertyChangedTrigger : System.Windows.Interactivity.TriggerBase<FrameworkElement>
    {
        #region Constantes

        /// <summary>
        /// Must match the registered name of BindingProperty and the CLR property name, so bindings
        /// set from XAML resolve.
        /// </summary>
        public const string BindingPropertyName = "Binding";

        #endregion

        #region Dependecies properties

        /// <summary>
        /// Binding value
        /// </summary>
        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register(BindingPropertyName, typeof(object), typeof(PropertyChangedTrigger), new PropertyMetadata(null, Binding_ValueChanged));

        #endregion

        #region Public Properties

        /// <summary>
        /// Binded property
        /// </summary>
        public object Binding
        {
            // Goes straight through GetValue/SetValue; bindings bypass this wrapper, so no logic
            // may be added here.
            get { return GetValue(BindingProperty); }
            set { SetValue(BindingProperty, value); }
        }

        #endregion

        #region Methods protégées

        /// <summary>
        /// When element will be attached
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
        }

        /// <summary>
        /// When element will be detached dettaché
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Fired when the binding value changes
        /// </summary>
        /// <param name="obj">trigger instance</param>
        /// <param name="args">Event args containing new and old values for the binding.</param>
        private static void Binding_ValueChanged(System.Windows.DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var trigger = obj as PropertyChangedTrigger;

            // The trigger only reacts to real changes of the dependency property; setting the same
            // value again raises no callback, so the actions do not run twice for a repeated
            // value.
            if (trigger != null && trigger.ShouldTriggerFire(args.NewValue))
                trigger.OnPropertyTrigger(args.NewValue);
        }

        #endregion

        #region Méthodes publics

        /// <summary>
        /// Idc if the trigger should fire or not
        /// </summary>
        /// <param name="newValue">newValue</param>
        /// <returns>if the TRigger should be fired</returns>
        protected virtual bool ShouldTriggerFire(object newValue)
        {
            // The base trigger fires on every change, including a change to null.
            return true;
        }

        protected virtual void OnPropertyTrigger(Object value)
        {
            // The new value is passed as the parameter of each attached action.
            InvokeActions(value);
        }

        #endregion
    }

    /// <summary>
    /// Trigger which fires when property value is equals to a specified value
    /// </summary>
    /// <typeparam name="TValue">Triggered Value</typeparam>
    public class EqualsPropertyTrigger<TValue> : PropertyChangedTrigger
    {
        #region Public Properties

        /// <summary>
        /// Value fired by the trigger
        /// </summary>
        public TValue TriggerValue { get; set; }

        #endregion

        #region PropertyChangedTrigger

        /// <summary>
        /// Return true if value are equals
        /// </summary>
        /// <param name="newValue">the value which return the property</param>
        /// <returns>true if value are equals</returns>
        protected override bool ShouldTriggerFire(object newValue)
        {
            // A null new value fires only when TriggerValue is null too; for
            // BooleanPropertyTrigger TriggerValue is never null, so a null binding never fires it.
            if (newValue == null)
                return TriggerValue == null;
            else
                return newValue.Equals(TriggerValue);
        }

        #endregion
    }

    /// <summary>
    /// Trigger which fires when property value is equals to a specified value
    /// </summary>
    public class PropertyTrigger : EqualsPropertyTrigger<object>
    {
    }

    /// <summary>
    /// Trigger which fires when property value is equals to a specified boolean value
    /// </summary>
    public class BooleanPropertyTrigger : EqualsPropertyTrigger<Boolean>
    {
    }

    /// <summary>
    /// Trigger which fires when property value is equals to a specified string value
    /// </summary>
    public class StringPropertyTrigger : EqualsPropertyTrigger<String>
    {
    }
}
