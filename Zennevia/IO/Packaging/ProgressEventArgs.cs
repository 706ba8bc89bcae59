/*
 * Carries one integer progress value with an event, and either side may set it.
 */
using System;

namespace Zennevia.IO.Packaging
{
    public class ProgressEventArgs : EventArgs
    {
        public int Progress { get; set; }
    }
}
