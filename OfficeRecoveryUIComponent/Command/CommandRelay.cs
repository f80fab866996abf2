using System;
using System.Windows.Input;

namespace OfficeRecoveryUIComponent.Command
{
    /// <summary>
    /// Class to relay the command
    /// </summary>
    internal class CommandRelay : ICommand
    {
        private Action<object> m_actionExecute;

        private Func<object, bool> m_funcCanExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandRelay"/> class.
        /// </summary>
        /// <param name="p_execute">delegate execute</param>
        /// <param name="p_canExecute">delegate canExecute</param>
        public CommandRelay(Action<object> p_execute, Func<object, bool> p_canExecute = null)
        {
            m_actionExecute = p_execute;
            m_funcCanExecute = p_canExecute;
        }

        /// <summary>
        /// CanExecute event
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Tying to CommandManager.RequerySuggested lets WPF re-query CanExecute on its own
            // input events without this class raising anything.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// check whether the command can be executed.
        /// </summary>
        /// <param name="p_objParameter">Object Parameter</param>
        /// <returns>boolean</returns>
        public bool CanExecute(object p_objParameter)
        {
            // With no predicate given, the command is always enabled.
            return m_funcCanExecute == null || m_funcCanExecute(p_objParameter);
        }

        /// <summary>
        /// Execute the command action.
        /// </summary>
        /// <param name="p_objParameter">Object Parameter</param>
        public void Execute(object p_objParameter)
        {
            // No null check: a relay built with a null execute delegate throws when invoked.
            m_actionExecute(p_objParameter);
        }
    }
}
