namespace Business.BusinessModel.Undo
{
    /// <summary>
    /// An edit that can be undone and made again.
    /// </summary>
    public interface IAction
    {
        void Execute();

        void UnExecute();

        /// <summary>
        /// Folds followingAction into this one and returns true, or returns false when it cannot.
        /// </summary>
        bool TryToMerge(IAction followingAction);
    }
}
