/*
 * Gives wall-clock seconds from DateTime ticks (100 ns each, hence ×1e-7) and seconds since static
 * initialisation.
 */
using System;

public static class SystemTime
{
    public static double time
    {
        get
        {
            long ticks = DateTime.Now.Ticks;

            double dt = ticks * .0000001;
            return dt;
        }
    }

    public static double timeSinceLaunch
    {
        get { return time - _timeAtLaunch; }
    }

    static double _timeAtLaunch = time;
}
