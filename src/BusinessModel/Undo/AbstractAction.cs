/*
 * Base for undoable actions: Execute and UnExecute only forward to the subclass's cores, and by
 * default no action merges.
 */
namespace Business.BusinessModel.Undo
{
    public abstract class AbstractAction : IAction
    {
        public void Execute()
        {
            ExecuteCore();
        }

        public void UnExecute()
        {
            UnExecuteCore();
        }

        protected abstract void ExecuteCore();

        protected abstract void UnExecuteCore();

        public virtual bool TryToMerge(IAction followingAction)
        {
            return false;
        }
    }
}
