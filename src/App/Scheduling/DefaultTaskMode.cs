namespace App.Scheduling
{
    /// <summary>
    /// An exit statement that always reports the same fixed kind of exit.
    /// </summary>
    internal class DefaultTaskMode : ExitStatement
    {
        /// <summary>
        /// Overriding this fixes the reported kind, so callers treat it as any exit statement.
        /// </summary>
        protected override ExitKind GetExitKind()
        {
            return ExitKind.Default;
        }

        public DefaultTaskMode()
        {
        }
    }
}
