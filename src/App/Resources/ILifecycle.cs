/*
 * Initialize, Shutdown and Reset hooks for an object's lifetime.
 */
namespace App.Resources {
    #region Using directives


    #endregion

    public interface ILifecycle {
        void Initialize();
        void Shutdown();

        void Reset();

    }
}
