using UnityEngine;
using System;

//Service class that is instanced.  This abstract class removes all the boilerplate
//code that is typically added to a MonoBehaviour singleton.
[DisallowMultipleComponent]
public abstract class Service<TService> : MonoBehaviour
    where TService : Service<TService>
{
    private static TService _instance;
    protected abstract void InitService ();

    public static TService I
    {
        // Null until the instance's Awake has run.
        get { return _instance; }
    }

    //Awake is called on object instantiation.  Ensures the instnace is singleton and passes
    //control off to be init'd.
    protected void Awake ()
    {
        // A second instance throws instead of being destroyed.
        if (_instance != null)
            throw new InvalidOperationException ();

        _instance = this as TService;
        InitService ();
    }
}
