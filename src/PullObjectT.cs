/*
 * Pairs an object with an availability flag; the flag starts false and is set by callers, while
 * the wrapped object can't be replaced after construction.
 */
using UnityEngine;

public class PullObject<T>
{
    private bool isAvailable;
    private T pullObject;

    public PullObject(T pullObject)
    {
        this.pullObject = pullObject;
    }

    public bool IsAvailable
    {
        get
        {
            return isAvailable;
        }
        set
        {
            isAvailable = value;
        }
    }

    public T Object
    {
        get
        {
            return pullObject;
        }
    }
}
