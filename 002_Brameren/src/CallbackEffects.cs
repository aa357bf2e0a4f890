/*
 * Board-act effect that, when performed, invokes the stored callback with the argument array
 * captured at construction.
 */
using System;

public class CallbackEffects : NewBoardActEffects
{
    Action<object[]> callback;
    object[] data;

    public CallbackEffects(NewBoardAct boardAct, Action<object[]> callback, params object[] data) : base(boardAct)
    {
        this.callback = callback;
        this.data = data;
    }

    public override void Perform()
    {
        callback(data);
    }
}
