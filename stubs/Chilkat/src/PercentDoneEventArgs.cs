// Stand-in for Chilkat.PercentDoneEventArgs: progress of a mail transfer; setting Abort cancels it.
using System;

namespace Chilkat
{
    public class PercentDoneEventArgs : EventArgs
    {
        internal PercentDoneEventArgs(int percentDone)
        {
            PercentDone = percentDone;
        }

        public int PercentDone { get; private set; }
        public bool Abort { get; set; }
    }
}
