/*
 * Declares an effects component that adds nothing to BaseEffects.
 */
using UnityEngine;

public class EmoteEffects : BaseEffects {
	
}
