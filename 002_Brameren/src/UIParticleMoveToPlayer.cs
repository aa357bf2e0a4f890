/*
 * Keeps one instance per scene in a static registry, so code can look it up by scene and spawn
 * particle emitters under it that fly from one transform to another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIParticleMoveToPlayer : MonoBehaviour {

    private static Dictionary<Scene, UIParticleMoveToPlayer> ParticlePlayers = new Dictionary<Scene, UIParticleMoveToPlayer>();

    public static UIParticleMoveToPlayer Get(Scene key){
        if (ParticlePlayers.ContainsKey(key)){
            return ParticlePlayers[key];
        }
        else{
            return null;
        }
    }

    void Awake(){
        // Dictionary.Add throws if another instance has already registered for this scene.
        ParticlePlayers.Add(this.gameObject.scene, this);
    }

    void OnDestroy(){
        Scene scene = this.gameObject.scene;
        // Removes the entry only if it still points to this instance.
        if (ParticlePlayers.ContainsKey(scene) &&
                ParticlePlayers[scene] == this){
            ParticlePlayers.Remove(scene);
        }
    }

    public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, Transform from, ParticleToTarget toTarget){
        ParticleToTargetEmitter particle = Instantiate(particlePrefab, this.transform);
        particle.transform.position = from.position;
        // Each arriving particle triggers the target's throttled effect.
        particle.SetTarget(toTarget.transform, toTarget.OnParticleReachedTarget);
        particle.Play();
    }

    public Coroutine PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, Transform from, Transform to, System.Action onSingleParticleReachedTarget = null){
        ParticleToTargetEmitter particle = Instantiate(particlePrefab, this.transform);
        particle.transform.position = from.position;
        particle.SetTarget(to, onSingleParticleReachedTarget);
        // Returns the emitter's coroutine so callers can wait for it to finish.
        return particle.Play();
    }
}
