using System;

namespace ElsaRa
{
    /// <summary>
    /// GetLock runs the lock action at once and the unlock action when the returned object is
    /// disposed.
    /// </summary>
    public class WrappedLock<T>
    {
        private readonly Action<T> actionOnLock;
        private readonly Action<T> actionOnUnlock;

        public WrappedLock(Action<T> actionOnLock, Action<T> actionOnUnlock)
        {
            this.actionOnLock = actionOnLock;
            this.actionOnUnlock = actionOnUnlock;
        }

        public IDisposable GetLock(T param)
        {
            actionOnLock(param);
            return new ActionOnDispose(() => actionOnUnlock(param));
        }
    }
}
