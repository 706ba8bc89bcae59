/*
 * Serializable record of a saved activation that Licence writes to and reads from isolated storage
 * as XML, holding the code, the e-mail, a machine-bound key and two registration flags.
 */
namespace Zennevia.Activation {
    [System.Serializable]
    public class ActivationDetails {
        private string _activationCode;
        public ActivationDetails() {
        }
        public string ActivationCode {
            get {
                return _activationCode;
            }
            set {
                _activationCode = value;
                // Setting the code also recomputes Key as its machine-bound hash, which
                // IsActivated later compares against a fresh hash of the same code; assigning Key
                // afterwards replaces it.
                Key = Licence.HashActivationCode(value);
            }
        }
        public string Email {
            get;
            set;
        }
        public string Key {
            get;
            set;
        }
        public bool SerialRegistration {
            get;
            set;
        }
        public bool ActivationCodeRegistration {
            get;
            set;
        }
    }
}
