/*
 * Wraps a found reference as a runnable task. The constructor stores the manager, the matched row
 * and the found results, and Execute passes that row back to the manager's reference-link handler.
 */
using JalveVex.ILOMD;

namespace Decompiler
{
    internal partial class DecompileAction : DecompileTaskBase
    {
        internal DecompileAction(DecompilerManager parent, object resRow, object resFounds)
            : base(string.Empty, ResourceStrings.FoundString())
        {
            // The title shows the row's source file path when the row is a SourceNode; otherwise
            // the format gets an empty string.
            WindowName = string.Format(ResourceStrings.FoundInFile(),
                (resRow as SourceNode)?.GetSourceFilePath() ?? string.Empty);
            ownParent = parent;
            ownResRow = resRow;
            ownResFounds = resFounds;
        }

        protected override void Execute()
        {
            ownParent.OnReferenceLink(this, ownResRow);
        }
    }
}
