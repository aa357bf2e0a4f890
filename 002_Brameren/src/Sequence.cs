/*
 * Runs a graph of steps as coroutines in which each step waits for every step that lists it as a
 * followup. Sequence.Start gathers the step and everything reachable through its followups, passes
 * them through DistinctSafeList, rebuilds every step's waiting list from those followup links, and
 * starts one coroutine per step on the given MonoBehaviour. Each coroutine idles until its waiting
 * list is empty, runs its Run body, then removes itself from its followups' waiting lists. The
 * subclasses wrap a callback, a coroutine function, an effects group, a delay or nothing.
 */
using System.Collections;
using System.Collections.Generic;
using LinqExtensions;
using FENRIREX;
using UnityEngine;

/// <summary>
/// Runs its action and finishes in the same frame as it starts.
/// </summary>
public class CallbackSequence : Sequence {
	private System.Action action;

	public CallbackSequence(System.Action action) {
		this.action = action;
	}

	public override IEnumerator Run() {
		action();
		yield break;
	}
}

public class CallbackSequence<T1> : Sequence {
	private System.Action<T1> action;
	private T1 valueOne;

	public CallbackSequence(System.Action<T1> action, T1 valueOne) {
		this.action = action;
		this.valueOne = valueOne;
	}

	public override IEnumerator Run() {
		action(valueOne);
		yield break;
	}
}

public class CallbackSequence<T1, T2> : Sequence {
	private System.Action<T1, T2> action;
	private T1 valueOne;
	private T2 valueTwo;

	public CallbackSequence(System.Action<T1, T2> action, T1 valueOne, T2 valueTwo) {
		this.action = action;
		this.valueOne = valueOne;
		this.valueTwo = valueTwo;
	}

	public override IEnumerator Run() {
		action(valueOne, valueTwo);
		// Yields once, so this variant finishes a frame after its action, unlike the other two
		// callback sequences.
		yield return null;
	}
}

public class CustomSequence : Sequence {
	private System.Func<IEnumerator> function;

	public CustomSequence(System.Func<IEnumerator> function) {
		this.function = function;
	}

	public override IEnumerator Run() {
		// Unity runs the returned IEnumerator as a nested coroutine, so the step ends when that
		// routine does.
		yield return function();
	}
}

public class CustomSequence<T1> : Sequence {
	private System.Func<T1, IEnumerator> function;
	private T1 valueOne;

	public CustomSequence(System.Func<T1, IEnumerator> function, T1 valueOne) {
		this.function = function;
		this.valueOne = valueOne;
	}

	public override IEnumerator Run() {
		yield return function(valueOne);
	}
}

public class CustomSequence<T1, T2> : Sequence {
	private System.Func<T1, T2, IEnumerator> function;
	private T1 valueOne;
	private T2 valueTwo;

	public CustomSequence(System.Func<T1, T2, IEnumerator> function, T1 valueOne, T2 valueTwo) {
		this.function = function;
		this.valueOne = valueOne;
		this.valueTwo = valueTwo;
	}

	public override IEnumerator Run() {
		yield return function(valueOne, valueTwo);
	}
}

public class CustomSequence<T1, T2, T3> : Sequence {
	private System.Func<T1, T2, T3, IEnumerator> function;
	private T1 valueOne;
	private T2 valueTwo;
	private T3 valueThree;

	public CustomSequence(System.Func<T1, T2, T3, IEnumerator> function, T1 valueOne, T2 valueTwo, T3 valueThree) {
		this.function = function;
		this.valueOne = valueOne;
		this.valueTwo = valueTwo;
		this.valueThree = valueThree;
	}

	public override IEnumerator Run() {
		yield return function(valueOne, valueTwo, valueThree);
	}
}

public class EffectsGroupSequence : Sequence {
	private TSEffectsGroup effectsGroup;

	public EffectsGroupSequence(TSEffectsGroup effectsGroup) {
		this.effectsGroup = effectsGroup;
	}

	public override IEnumerator Run() {
		effectsGroup.Play(true);
		// Checked each frame until the group stops playing.
		while(effectsGroup.IsPlaying) {
			yield return null;
		}
	}
}

public class EmptySequence : Sequence {
	public EmptySequence() {}

	public override IEnumerator Run() {
		yield break;
	}
}

public abstract class Sequence {
	/// <summary>
	/// Followups are successors; the waiting list holds predecessors that have not yet finished.
	/// </summary>
	private List<Sequence> followupSequences;
	private List<Sequence> waitingSequences;

	public abstract IEnumerator Run();

	public Sequence() {
		this.followupSequences = new List<Sequence>();
		this.waitingSequences = new List<Sequence>();
	}

	public void RemoveFollowupSequence(Sequence sequence) {
		followupSequences.Remove(sequence);
	}

	public void AddFollowupSequence(Sequence sequence) {
		followupSequences.Add(sequence);
	}

	public List<Coroutine> Start(MonoBehaviour coroutineManager) {
		List<Sequence> sequences = GetAllSequences();

		foreach(Sequence sequence in sequences) {
			// All lists are cleared before any are filled, since a step's list is filled by the
			// other steps; clearing inside the fill loop would erase entries already added.
			sequence.ResetSequence();
		}

		foreach(Sequence sequence in sequences) {
			sequence.InitializeSequence();
		}

		List<Coroutine> coroutines = new List<Coroutine>();
		foreach(Sequence sequence in sequences) {
			// All coroutines start now; order does not matter because each waits on its own list.
			// For A with followups B and C, both followed by D, D runs only after B and C finish.
			coroutines.Add(coroutineManager.StartCoroutine(sequence.Start()));
		}
		return coroutines;
	}

	private List<Sequence> GetAllSequences() {
		List<Sequence> sequences = new List<Sequence>();
		InsertSequences(ref sequences);
		sequences = sequences.DistinctSafeList();
		return sequences;
	}

	private void InsertSequences(ref List<Sequence> sequences) {
		sequences.Add(this);

		foreach(Sequence sequence in followupSequences) {
			sequence.InsertSequences(ref sequences);
		}
	}

	private void ResetSequence() {
		waitingSequences.Clear();
	}

	private void InitializeSequence() {
		foreach(Sequence sequence in followupSequences) {
			sequence.waitingSequences.Add(this);
		}
	}

	private IEnumerator Start() {
		// A step whose predecessor lies outside the gathered graph does not wait for it, since
		// only reachable steps fill waiting lists.
		while(waitingSequences.Count > 0) {
			yield return null;
		}
		yield return Run();

		foreach(Sequence sequence in followupSequences) {
			sequence.waitingSequences.Remove(this);
		}
	}
}

public struct SequenceCollection {
	public Sequence firstSequence;
	public Sequence lastSequence;

	public SequenceCollection(Sequence firstSequence, Sequence lastSequence) {
		this.firstSequence = firstSequence;
		this.lastSequence = lastSequence;
	}
}

public class WaitSequence : Sequence {
	private float duration;

	public WaitSequence(float duration) {
		this.duration = duration;
	}

	public override IEnumerator Run() {
		// WaitForSeconds uses scaled time, so Time.timeScale stretches the delay.
		yield return new WaitForSeconds(duration);
	}
}
