/*
 * Suspends a coroutine that yields it until Complete is called, then notifies onCompleted
 * subscribers.
 */
using System;
using UnityEngine;

public class AsyncOperation : CustomYieldInstruction
{
    bool _isCompleted;

    public event Action onCompleted;

    public AsyncOperation ()
    {
        _isCompleted = false;
    }

    public void Complete()
    {
        // Set before the event is raised, so handlers already see keepWaiting as false.
        _isCompleted = true;
        if(onCompleted != null)
        {
            onCompleted();
        }
    }

    public override bool keepWaiting
    {
        get
        {
            return !_isCompleted;
        }
    }
}
