using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Zennevia.Wpf.Commands
{
    /// <summary>
    /// Command that calls a delegate. CanExecuteChanged is raised only by RaiseCanExecuteChanged.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand"/> class that can always execute.
        /// </summary>
        /// <param name="executeMethod">The execute method.</param>
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand"/> class.
        /// </summary>
        /// <param name="executeMethod">The execute method.</param>
        /// <param name="canExecuteMethod">The can execute method, null for always.</param>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Returns whether the command can execute; the parameter is ignored.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        /// <summary>
        /// Calls the execute method; the parameter is ignored.
        /// </summary>
        public void Execute(object parameter)
        {
            _executeMethod();
        }

        /// <summary>
        /// Raises CanExecuteChanged.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Command that calls a delegate with its parameter as a <typeparamref name="T"/>. A null
    /// parameter gives default(T); a parameter of another type, such as a string written in XAML, is
    /// converted with the type converter of <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The parameter type.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand{T}"/> class that can always execute.
        /// </summary>
        /// <param name="executeMethod">The execute method.</param>
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand{T}"/> class.
        /// </summary>
        /// <param name="executeMethod">The execute method.</param>
        /// <param name="canExecuteMethod">The can execute method, null for always.</param>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Returns whether the command can execute with the converted parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(ConvertParameter(parameter));
        }

        /// <summary>
        /// Calls the execute method with the converted parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            _executeMethod(ConvertParameter(parameter));
        }

        private static T ConvertParameter(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T)
            {
                return (T)parameter;
            }
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(parameter);
        }
    }
}
