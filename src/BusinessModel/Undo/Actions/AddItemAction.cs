/*
 * Undoable action that adds an item through the Adder delegate on execute and removes the same
 * item through Remover on undo. The action holds only the delegates and the item; the collection
 * they act on belongs to the caller.
 */
using System;

namespace Business.BusinessModel.Undo.Actions
{
    public class AddItemAction<T> : AbstractAction
    {
        #region Constructors 

        public AddItemAction(Action<T> adder,Action<T> remover, T item)
        {
            Adder = adder;
            Remover = remover;
            Item = item;
        }

        #endregion 

        #region Public Properties 

        public Action<T> Adder { get; set; }

        public Action<T> Remover { get; set; }

        public T Item { get; set; }

        #endregion

        #region Overriden

        protected override void ExecuteCore()
        {
            Adder(Item);
        }

        protected override void UnExecuteCore()
        {
            Remover(Item);
        }

        #endregion
    }
}
