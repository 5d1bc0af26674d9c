using System;
using System.Collections;
using UnityEngine;

public class Timer
{
    /// <summary>
    /// Runs action after delay seconds of game time, on a coroutine of owner: a stopped time holds
    /// it, and it ends with owner.
    /// </summary>
    public static void Schedule(MonoBehaviour owner, float delay, Action action)
    {
        owner.StartCoroutine(Wait(delay, action));
    }

    private static IEnumerator Wait(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
