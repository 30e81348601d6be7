/*
 * Immutable event data holding the horizontal and vertical offset changes; the constructor is
 * internal, so only this assembly can create it.
 */
using System;

namespace ElsaRa
{
    public sealed class OffsetChangedEventArgs : EventArgs
    {
        private readonly double horizontal;
        private readonly double vertical;

        internal OffsetChangedEventArgs(double horizontal, double vertical)
        {
            this.horizontal = horizontal;
            this.vertical = vertical;
        }

        public double HorizontalChange
        {
            get { return this.horizontal; }
        }

        public double VerticalChange
        {
            get { return this.vertical; }
        }

    }
}
