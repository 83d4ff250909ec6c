/*
 * Runs callbacks after a delay by starting coroutines on one shared host GameObject, which is
 * created the first time it is needed. Execute starts an Exe coroutine that waits, invokes the
 * callback and then calls StopExe. Callers need no MonoBehaviour of their own.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Delayed : MonoBehaviour
{
    #region Singleton

    private static Delayed _instance = null;

    public static Delayed Instance
    {
        get
        {
            // This also fires after the host object has been destroyed, because Unity's null
            // comparison treats a destroyed object as null, so a fresh host is made.
            if (_instance == null)
            {
                var go = new GameObject(typeof (Delayed).Name);
                _instance = go.AddComponent<Delayed>();
                return _instance;
            }
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// Runs function once after delayTime seconds on the shared object's coroutine. WaitForSeconds uses
    /// scaled time, so pausing through timeScale also holds the call.
    /// </summary>
    public static void Execute(Action function,float delayTime)
    {
        if (Instance == null)
        {
            Debug.LogError("Deleyed MonoObject Null!!");
            return;
        }
        Instance.StartCoroutine(Instance.Exe(function,delayTime));
    }

    /// <summary>
    /// Generic form: arg is captured when the call is scheduled and passed to function after
    /// delayTime.
    /// </summary>
    public static void Execute<T>(Action<T> function,float delayTime,T arg)
    {
        if (Instance == null)
        {
            Debug.LogError("Deleyed MonoObject Null!!");
            return;
        }
        Instance.StartCoroutine(Instance.Exe<T>(function, delayTime,arg ));
    }

    private IEnumerator Exe(Action function, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        function();
        // This runs only after the callback returns. If function throws, the coroutine ends there
        // and this line is not reached.
        StopExe();
    }
    
    private IEnumerator Exe<T>(Action<T> function, float delayTime,T arg)
    {
        yield return new WaitForSeconds(delayTime);
        function(arg);
        StopExe();
    }

    public static void StopExe()
    {
        Instance.StopCoroutine("Exe");
    }

}
