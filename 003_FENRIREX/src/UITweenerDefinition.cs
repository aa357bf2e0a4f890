using UnityEngine;

namespace FENRIREX
{
	/// <summary>
	/// A tween preset placed on a TSTweenFab object: how long it runs and how it repeats. Each kind
	/// adds its from and to values and creates its runtime UITweener for an effects group.
	/// </summary>
	[System.Serializable]
	public abstract class UITweenerDefinition : MonoBehaviour
	{
		public enum Style
		{
			Once,
			Loop,
			PingPong,
		}

		/// <summary>
		/// Seconds from start to end; zero or less jumps to the end on the first update.
		/// </summary>
		public float duration = 1f;
		/// <summary>
		/// Seconds to wait after a (re)start before the tween moves.
		/// </summary>
		public float delay = 0f;
		/// <summary>
		/// Once stops at the end and reports finished; Loop and PingPong never finish.
		/// </summary>
		public Style style = Style.Once;
		/// <summary>
		/// Set: the tween runs on real time, so it also moves while the game is paused.
		/// </summary>
		public bool ignoreTimeScale = true;

		public abstract UITweener Create (TSEffectsGroup owner);
	}
}
