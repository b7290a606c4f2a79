/*
 * Worker states from Idle (0) through Running to Stopped (5).
 */
namespace App.Resources {
    public enum WorkerState : int {
        Idle = 0,
        Starting = 1,
        Running = 2,
        Paused = 3,
        Stopping = 4,
        Stopped = 5,
    }
}
