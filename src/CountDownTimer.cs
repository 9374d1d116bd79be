using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts a time down in game time and shows what is left as m:ss on its Text child.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
    private float timeLeft;
    // Set while the timer runs.
    private Action onTimeOut;

    public void StartTimer(float time, Action onTimeOut)
    {
        timeLeft = time;
        this.onTimeOut = onTimeOut;
        ShowTime();
    }

    /// <summary>
    /// Stops the timer and hides its children; the timer object stays active.
    /// </summary>
    public void Disable()
    {
        onTimeOut = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A negative delta takes time away.
    /// </summary>
    public void ChangeTime(float delta)
    {
        timeLeft += delta;
        ShowTime();
    }

    void Update()
    {
        if (onTimeOut == null)
            return;
        timeLeft -= Time.deltaTime;
        if (timeLeft > 0)
        {
            ShowTime();
            return;
        }
        timeLeft = 0;
        ShowTime();
        Action timeOut = onTimeOut;
        onTimeOut = null;
        timeOut();
    }

    void ShowTime()
    {
        int seconds = (int)Math.Ceiling(Math.Max(timeLeft, 0f));
        GetComponentInChildren<Text>(true).text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
