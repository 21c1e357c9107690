/*
 * Counts up in whole seconds for subclasses. StartTimer runs a coroutine that calls
 * OnTimerAppear(0), waits the delay, calls OnTimerStart, then increments seconds about once per
 * second and reports through OnTimerChanged. The pause flag is checked before and after each
 * one-second wait. A pause during a wait therefore holds the tick until resume, and it then lands
 * at once.
 */
using UnityEngine;
using System.Collections;

public abstract class ARVideoTimer : MonoBehaviour
{
    protected abstract void OnTimerFinished();
    protected abstract void OnTimerChanged(int value);
    protected abstract void OnTimerAppear(int value);
    protected abstract void OnTimerStart();

    private IEnumerator timerCo;
    [HideInInspector] public int seconds = 0;
    private bool paused = false;

    public void StartTimer(float delay)
    {
        // Restarting stops the previous coroutine, so only one counter runs.
        if (timerCo != null)
            StopCoroutine(timerCo);

        timerCo = CountUp(delay);
        StartCoroutine(timerCo);

        seconds = 0;
        paused = false;
    }

    public bool ShouldShow()
    {
        // Stays false until the first tick after the delay.
        return seconds > 0;
    }

    public void StopTimer()
    {
        if (timerCo != null)
            StopCoroutine(timerCo);

        timerCo = null;
    }

    public void ResumeTimer()
    {
        paused = false;
    }

    public void PauseTimer()
    {
        paused = true;
    }

    IEnumerator CountUp(float delay)
    {
        seconds = 0;

        OnTimerAppear(seconds);

        yield return new WaitForSeconds(delay);

        OnTimerStart();

        while (true)
        {
            while (paused)
                yield return null;

            yield return new WaitForSeconds(1.0f);

            while (paused)
                yield return null;

            ++seconds;

            if (seconds == 0)
                OnTimerFinished();
            else
                OnTimerChanged(seconds);
        }
    }
}
