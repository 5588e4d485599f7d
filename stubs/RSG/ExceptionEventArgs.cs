// Stand-in for RSG's ExceptionEventArgs (C-Sharp-Promise): the argument of Promise.UnhandledException, working.
using System;

namespace RSG
{
    public class ExceptionEventArgs : EventArgs
    {
        internal ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
