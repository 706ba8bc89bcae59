/*
 * Carries one ActivationEnum outcome to handlers of Licence.ActivationProcessed, which sets Action
 * when it raises the event.
 */
namespace Zennevia.Activation {
    public class ActivationArgs : System.EventArgs {
        private ActivationEnum _action;
        public ActivationArgs() {
        }
        public ActivationEnum Action {
            get {
                return _action;
            }
            set {
                _action = value;
            }
        }
    }
}
