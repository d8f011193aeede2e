using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public static class StaticUtils
{
    /// <summary>
    /// Runs call after delay seconds, on a coroutine of mb. The delay runs in real time by default,
    /// so a pause (timeScale 0, as while an ad shows) does not hold it; ignoreTimeScale false makes
    /// it game time.
    /// </summary>
    public static void DelayToDo(this MonoBehaviour mb, float delay, UnityAction call, bool ignoreTimeScale = true)
    {
        mb.StartCoroutine(Delay(delay, call, ignoreTimeScale));
    }

    static IEnumerator Delay(float delay, UnityAction call, bool ignoreTimeScale)
    {
        if (ignoreTimeScale)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }
        call();
    }
}
