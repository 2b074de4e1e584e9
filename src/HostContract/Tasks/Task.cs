namespace TorleLin.HostContract.Tasks
{
    /// <summary>
    /// A unit of work handed to the application's queue through <see cref="Host.EnqueueTask"/>.
    /// </summary>
    public abstract class Task
    {
        /// <summary>
        /// Runs the task; called by the application's queue.
        /// </summary>
        public abstract void Execute();
    }
}
