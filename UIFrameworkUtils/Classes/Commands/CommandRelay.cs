using System;
using System.Windows.Input;

namespace UIFrameworkUtils.Classes.Commands
{
    /// <summary>
    /// ICommand adapter that forwards Execute and CanExecute to the delegates passed to the
    /// constructor.
    /// </summary>
    internal class CommandRelay : ICommand
    {
        /// <summary>
        /// Execution action relay.
        /// </summary>
        private Action<object> m_actionExecute;

        /// <summary>
        /// can execute func relay
        /// </summary>
        private Func<object, bool> m_funcCanExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandRelay"/> class.
        /// </summary>
        /// <param name="p_execute">The execute.</param>
        /// <param name="p_canExecute">The can execute.</param>
        public CommandRelay(Action<object> p_execute, Func<object, bool> p_canExecute = null)
        {
            m_actionExecute = p_execute;
            m_funcCanExecute = p_canExecute;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="p_objParameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object p_objParameter)
        {
            // With no can-execute delegate, the command is always enabled.
            return m_funcCanExecute == null ? true : m_funcCanExecute(p_objParameter);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CanExecuteChanged is routed through CommandManager.RequerySuggested, so WPF
            // re-queries CanExecute on its own input events. No explicit raise method exists.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="p_objParameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object p_objParameter)
        {
            // The execute delegate is not checked for null, so constructing the command with a
            // null action fails only when the command is invoked.
            m_actionExecute(p_objParameter);
        }
    }
}
