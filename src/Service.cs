/*
 * Base service with a running flag: Begin sets it, End clears it, and Dispose calls End.
 */
using System;

public abstract class Service : IDisposable
{
    public virtual void Begin()
    {
        IsRunning = true;
    }

    public virtual void End()
    {
        IsRunning = false;
    }

    protected void ThrowIfNotRunning()
    {
        // Reads the field directly, so an overridden IsRunning getter does not change this check.
        if (!_isRunning)
        {
            throw new Exception("Service " + GetType().Name + " is not running");
        }
    }

    public virtual void Dispose()
    {
        End();
    }


    public virtual bool IsRunning
    {
        get
        {
            return _isRunning;
        }

        protected set
        {
            _isRunning = value;
        }
    }

    private bool _isRunning;
}
