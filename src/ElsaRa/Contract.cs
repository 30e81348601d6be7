/*
 * Checks a precondition by throwing ArgumentException with a fixed message when it is false.
 */
using System;

namespace ElsaRa
{
    public static class Contract
    {
        public static void Requires(bool condition)
        {
            Util.ThrowUnless<ArgumentException>(condition, "Precondition failed.");
        }
    }
}
