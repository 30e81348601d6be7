/*
 * Throws a TException built through Activator with the message when the condition is false.
 * TException needs a constructor that takes one string.
 */
using System;

namespace ElsaRa
{
    public static class Util
    {
        public static void ThrowUnless<TException>(bool condition, string message) where TException : Exception
        {
            if (!condition)
            {
                throw (TException)Activator.CreateInstance(typeof(TException), message);
            }
        }
    }
}
