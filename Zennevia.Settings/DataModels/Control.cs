using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Zennevia.Collections;

namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Permet de configurer l'affichage d'un écran de configuration :
    ///  - associe un label (titre) et un nom de binding
    /// </summary>
    public class Control : IControl, IVisibility, INotifyPropertyChanged
    {
        /// <summary>
        /// Le titre de ce contrôle
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Le nom du binding associé à ce contrôle
        /// </summary>
        public string Name { get; set; }

        private object _value;
        /// <summary>
        /// La valeur en cours
        /// </summary>
        public virtual object Value
        {
            get { return _value; }
            set
            {
                // Static Equals handles a null on either side, and PropertyChanged fires only on a
                // real change, so rebinding the same value raises no notification.
                if (!Equals(_value, value))
                {
                    _value = value; 
                    OnPropertyChanged("Value");
                }
            }
        }

        public bool? Hidden { get; set; }

        public bool? Dependant { get; set; }

        public ISettings Settings { get; set; }

        public Visibility Visibility
        {
            // A null Hidden counts as visible; only an explicit true collapses the control.
            get { return Hidden.HasValue && Hidden.Value ? Visibility.Collapsed : Visibility.Visible; }
        }

        public virtual void Copy(IControl c)
        {
            // A null source value never overwrites, so Copy cannot clear this control's value.
            if (c.Value != null)
                Value = c.Value;
        }

        #region PropertyChanged 

        /// <summary>
        /// Notifie quand une propriété change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Déclenche PropertyChanged pour la propriété indiquée
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {            
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        
        /// <summary>
        /// récupère les clés / valeurs sous forme de paires.
        /// </summary>
        public virtual IEnumerable<Zennevia.Collections.Tuple<string, object>> GetKeysValues()
        {
            yield return new Zennevia.Collections.Tuple<string, object>() {Item1 = Name, Item2 = Value};
        }

        public virtual List<string> GetNames()
        {
            return new List<string>() {Name};
        }

        public virtual void Init(Dictionary<string, object> values)
        {
            if (values.Keys.Contains(Name))
            {
                // The value is taken only when Hidden is explicitly false; a null Hidden, unlike
                // in Visibility, leaves Value unchanged.
                if (Hidden.HasValue && Hidden.Value == false)
                    Value = values[Name];
            }
        }

        public virtual object GetValue(string key)
        {
            if (key == Name)
                return Value;
            // An unknown key and a null Value both return null.
            return null;
        }
    }
}
