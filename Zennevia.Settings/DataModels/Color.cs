using System;
using System.Collections.Generic;
using System.Linq;
using Zennevia.Collections;

namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// <see cref="Control"/> qui gère la conversion, si elle doit avoir lieu, en hexadecimal pour les couleurs
    /// </summary>
    public class Color : Control, IColor
    {

        public override object Value
        {
            get { return base.Value; }
            set
            {
                // Throws on a null value, so the null check below never applies to a null value.
                string strColor = value.ToString();
                if (strColor != null && strColor.StartsWith("0x")) //Cas particulier pour la couleur, car photoshop récupère le noir avec un noir pas hexa 
                {
                    // Every "0x" in the text is replaced, not only the prefix; "0x336699" becomes
                    // "#FF336699".
                    strColor = strColor.Replace("0x", "#FF");
                }

                base.Value = strColor;
            }
        }


        public override IEnumerable<Zennevia.Collections.Tuple<string, object>> GetKeysValues()
        {
            // Substring(3) drops "#" and the alpha pair, so "#FF336699" is reported as "0x336699";
            // a stored string shorter than three characters throws.
            yield return new Zennevia.Collections.Tuple<string, object>() { Item1 = Name, Item2 = Value as string != null ? "0x" + (Value as string).Substring(3) : Value };

        }


        public override object GetValue(string key)
        {
            // Yields null for any key other than Name, and also when the stored value is not a
            // string.
            return (key == Name) ? Value as string != null ? "0x" + (Value as string).Substring(3) : null : null;
        }
    }


    /// <summary>
    /// <see cref="Color"/> qui gère une couleur avec un niveau d'alpha associé.
    /// Merci de ne pas rajouter du hexadecimal dans les classes héritées d'AlphaColor
    /// </summary>
    public class AlphaColor : Color, IAlphaColor
    {
        private object _alphaValue;

        private string _hexAlphaValue = "FF";

        public override object Value
        {
            get
            {
                // Rebuilds the colour from the separate alpha: with _hexAlphaValue "80" and a
                // stored "#FF336699" this returns "#80336699". Before any alpha is set the alpha
                // pair is "FF", the one a "0x" colour is stored with.
                return string.Format("#{0}{1}", _hexAlphaValue, base.Value.ToString().Substring(3));
            }
            set
            {
                
                // The base setter runs first, so a "0x" value is stored as "#FF..." while the
                // alpha is left unchanged.
                base.Value = value;
                string strValue = value.ToString();
                // Only "#AARRGGBB" input carries an alpha, read from the two characters after "#":
                // "#80336699" gives 128 / 255 ≈ 0.502.
                if (strValue != null && !strValue.StartsWith("0x"))
                {
                    //Pour les couleurs pas besoin de parser chaque octet pour récupérer l'alpha
                    double alphaValue = (double)int.Parse(strValue.Substring(1, 2), System.Globalization.NumberStyles.HexNumber) / 255;

                    //L'alpha est un double, l'egalité stricte pose problème (ex : en passant de PS a Ktoolbox)
                    if (AlphaValue == null || (double)AlphaValue - 0.005 > alphaValue || (double)AlphaValue + 0.005 < alphaValue)
                    {
                        // Reached only when no alpha is set yet or the difference exceeds 0.005,
                        // so this test always passes.
                        if(AlphaValue == null || alphaValue != (double)AlphaValue)
                        {
                            // Throws if AlphaValue is not a boxed double, because of the casts in
                            // the test above.
                            AlphaValue = alphaValue;
                        } 
                    }
                    
                }

               


            }
        } 

        #region "AlphaProperties"

        public string AlphaName { get; set; }

        /// <summary>
        /// Expected to hold a boxed double between 0 and 1; other types make the casts throw.
        /// </summary>
        public object AlphaValue
        {
            get
            {
                return _alphaValue;
            }
            set
            {
                //La valeur d'alpha est un double, l'opérateur == pose problème (cas convertie en hexa)
                if (_alphaValue != null && value != null)
                {
                    double alpha = (double)_alphaValue;
                    double val = (double)value;
                    // Changes within 0.005 of the current alpha are dropped, so rounding through
                    // two hex digits does not shift the stored value.
                    if (alpha - 0.005 > val || alpha + 0.005 < val)
                        _alphaValue = value;
                }
                else
                {
                    _alphaValue = value;
                }

                // Recomputed and raised even when the new value was dropped; 0.502 × 255 truncates
                // to 128, giving "80". A null alpha keeps the pair as it was.
                if (AlphaValue != null)
                    _hexAlphaValue = string.Format("{0:X2}", (int)((double)AlphaValue * 255));
                OnPropertyChanged("AlphaValue");
            }
        }

        #endregion


        public override void Copy(IControl c)
        {
            base.Copy(c);
            //Pour tout ce qui est photoshop, les actions ont besoin des alphas sous forme int (on l'a discretement abregé, sans dependence)
            //Si la gestion des couleurs sort dans la partie zennevia.presentation, on pourra la rapatrier ici
            AlphaColor aC = c as AlphaColor;
            if (aC != null)
            {
                // Only copied from another AlphaColor; for other controls the alpha stays as it
                // was.
                AlphaValue = aC.AlphaValue;
            }
        }


        /// <summary>
        /// Nécessaire pour eviter le code dupliqué à cause du yield return
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Zennevia.Collections.Tuple<string, object>> GetKeysValuesEnumerator()
        {
            return base.GetKeysValues();
        }

        public override IEnumerable<Zennevia.Collections.Tuple<string, object>> GetKeysValues()
        {
            foreach (var kv in GetKeysValuesEnumerator())
            {
                yield return kv;
            }
            // Reported after the colour pair, under AlphaName, as the stored double rather than
            // hex.
            yield return new Zennevia.Collections.Tuple<string, object>() { Item1 = AlphaName, Item2 = AlphaValue };
        }


        public override List<string> GetNames()
        {
            return new List<string> { Name, AlphaName };
        }


        public override void Init(Dictionary<string, object> values)
        {
            base.Init(values);

            // Throws if AlphaName is null; without this key the alpha stays unchanged.
            if (values.Keys.Contains(AlphaName))
            {
                AlphaValue = values[AlphaName];
            }
        }

        public override object GetValue(string key)
        {
            
            return (key == AlphaName) ? AlphaValue : base.GetValue(key);
        }
    }
}
