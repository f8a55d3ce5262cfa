/*
 * Event data carrying an integer process count that is passed to the constructor.
 */
using System;

namespace TRN
{
    public class DataProcessingStartEventArgs : EventArgs
    {
        public int ProcessCount { get; set; }

        public DataProcessingStartEventArgs(int processCount)
        {
            ProcessCount = processCount;
        }
    }
}
