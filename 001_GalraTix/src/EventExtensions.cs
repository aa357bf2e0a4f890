using System;

/// <summary>
/// This class provides extensions to easily fire off events such as OnMyEventOccurred.Raise(); or OnEventWithArgument.Raise(arg1)
/// </summary>
public static class EventExtensions
{
	/// <summary>
	/// An extension for all Action events with and without parameters, just call ExampleEvent.Raise() if you're directly calling it from code.
	/// This is a null safe function, it will check if the event is null before it calls itself
	/// </summary>
	public static void Raise(this Action handler)
	{
		// handler is a copy of the delegate, so an unsubscribe on another thread cannot null it
		// between the check and the call. If one subscriber throws, later ones in the list do not
		// run.
		handler?.Invoke();
	}
	public static void Raise<T1>(this Action<T1> handler, T1 arg1)
	{
		handler?.Invoke(arg1);
	}
	public static void Raise<T1, T2>(this Action<T1, T2> handler, T1 arg1, T2 arg2)
	{
		handler?.Invoke(arg1, arg2);
	}
	public static void Raise<T1, T2, T3>(this Action<T1, T2, T3> handler, T1 arg1, T2 arg2, T3 arg3)
	{
		handler?.Invoke(arg1, arg2, arg3);
	}
	public static void Raise<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> handler, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
	{
		handler?.Invoke(arg1, arg2, arg3, arg4);
	}
}
