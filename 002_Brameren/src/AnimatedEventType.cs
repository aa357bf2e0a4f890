/*
 * Attribute that tags members with two flags: idle state and exit to idle.
 */
using System;

public class AnimatedEventType : Attribute
{
    public bool isIdleState;

    public bool exitToIdle;

    public AnimatedEventType(bool isIdleState, bool exitToIdle)
    {
        this.isIdleState = isIdleState;
        this.exitToIdle = exitToIdle;
    }
}
