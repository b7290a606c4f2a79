/*
 * Lists a task's lifecycle states; Unstarted is 0, the default.
 */
namespace JalveVex.Utils
{
    public enum TaskState
    {
        Unstarted,
        Running,
        Suspended,
        Terminated,
        Finished
    }
}
