/*
 * Runs a given action once, when disposed. Interlocked.Exchange takes the delegate and clears it
 * in one atomic step, so repeated or concurrent Dispose calls cannot run it twice, and a later
 * call fails the already-disposed check.
 */
using System;
using System.Threading;

namespace ElsaRa
{
    public sealed class ActionOnDispose : IDisposable
    {
        private Action m_unlockDelegate;

        public ActionOnDispose(Action unlockAction)
        {
            Contract.Requires(unlockAction != null);
            m_unlockDelegate = unlockAction;
        }

        public void Dispose()
        {
            var unlockDelegate = Interlocked.Exchange(ref m_unlockDelegate, null);
            Util.ThrowUnless<ObjectDisposedException>(unlockDelegate != null, "Dispose has already been called on this object.");
            unlockDelegate();
        }
    }
}
