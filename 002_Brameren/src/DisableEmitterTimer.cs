/*
 * Counts a timer down each frame and stops the given ParticleSystem once it reaches zero.
 * InstantiateTimer adds a new timer component to the particle system's own GameObject.
 */
using UnityEngine;

public class DisableEmitterTimer : MonoBehaviour {
	[SerializeField] ParticleSystem particleSystemComponent;
	[SerializeField] float timeTillDisable;

	void Update() {
		timeTillDisable -= Time.deltaTime;
		if (timeTillDisable <= 0) {
			particleSystemComponent.Stop();
		}
	}
	
	public static void InstantiateTimer(ParticleSystem particleSystemComponent, float timeTillDisable = 2.0f)
	{
		DisableEmitterTimer timer = particleSystemComponent.gameObject.AddComponent<DisableEmitterTimer>();
		timer.particleSystemComponent = particleSystemComponent;
		timer.timeTillDisable = timeTillDisable;
	}
}
