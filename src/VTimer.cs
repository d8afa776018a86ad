/*
 * Countdown: Check subtracts dt and returns true once timer_ reaches zero, and keeps returning
 * true until Reset restores time_. With isEnd true, the timer starts expired.
 */
using UnityEngine;

public class VTimer
{
    public float time_;
    public float timer_;


    public VTimer(float time, bool isEnd = false)
    {
        time_ = time;

        if (isEnd)
            timer_ = 0;
        else
            timer_ = time ;
    }

    public bool Check(float dt)
    {
        timer_ -= dt;
        if (timer_ <= 0)
            return true;

        return false;
    }

    public void Reset()
    {
        timer_ = time_;
    }

    public bool IsEnd
    {
        get { return timer_ <= 0; }
    }
}
