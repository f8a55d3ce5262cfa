/*
 * Event data carrying an error message string that is passed to the constructor.
 */
using System;

namespace TRN
{
    public class DataProcessingErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }

        public DataProcessingErrorEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }
}
