using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Persistent runner for delayed actions, so that objects without their own coroutines, or about
/// to change scene, can wait for a time or a condition.
/// </summary>
public class CoroutineHandler : MonoBehaviour
{
    public static CoroutineHandler Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Waits the given seconds, then acts.
    /// </summary>
    public void PlayCoroutineWithTime(Action action, float time)
    {
        StartCoroutine(WaitThenAct(action, () => true, time));
    }

    /// <summary>
    /// Waits until the condition is true, then acts.
    /// </summary>
    public void PlayCoroutineWithCondition(Action action, Func<bool> condition)
    {
        StartCoroutine(WaitThenAct(action, condition, 0));
    }

    /// <summary>
    /// Waits until the condition is true, then the given seconds, then acts.
    /// </summary>
    public void PlayCoroutineWithTimeAndCondition(Action action, Func<bool> condition, float time)
    {
        StartCoroutine(WaitThenAct(action, condition, time));
    }

    private IEnumerator WaitThenAct(Action action, Func<bool> condition, float time)
    {
        while (!condition())
        {
            yield return null;
        }

        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }

        action();
    }
}
