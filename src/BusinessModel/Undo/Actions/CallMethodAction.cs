/*
 * Undoable action built from two delegates: execute runs the first and undo runs the second.
 */
using System;

namespace Business.BusinessModel.Undo.Actions
{
    public class CallMethodAction:AbstractAction
    {
        #region Constructors

        public CallMethodAction(Action execute,Action unexecute)
        {
            ExecuteDelegate = execute;
            UnexecuteDelegate = unexecute;
        }

        #endregion

        #region Public Properties

        public Action ExecuteDelegate { get; set; }

        public Action UnexecuteDelegate { get; set; }


        #endregion 
        #region Overriden


        protected override void ExecuteCore()
        {
            // Either delegate may be null, and that direction then does nothing, so a one-way
            // action needs no dummy delegate.
            if (ExecuteDelegate != null)
            {
                ExecuteDelegate();

            }
        }

        protected override void UnExecuteCore()
        {
            if (UnexecuteDelegate != null)
            {
                UnexecuteDelegate();
            }
        }

        #endregion

    }
}
