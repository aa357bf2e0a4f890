/*
 * Emits a fixed number of particles and steers each one to a target transform from a coroutine,
 * overriding the particle system's own motion. Awake sizes a particle buffer and one timing record
 * per emitted particle. SetTarget must supply the target before Play, because the routine reads
 * target.position immediately. Each frame the routine emits a batch, copies the live particles
 * into the buffer, holds each one for its random wait, moves it along the animation curve and
 * writes the buffer back, all on unscaled time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleToTargetEmitter : MonoBehaviour {
    [Header("References")]
    [SerializeField] private ParticleSystem pSystem = null;
    /// <summary>
    /// When true the target is re-read every frame and particles chase it; otherwise they travel
    /// along a fixed line from the point where they started moving.
    /// </summary>
    [SerializeField] private bool updateTargetPositionEveryFrame = false;
    [SerializeField] private AnimationCurve curve = null;
    [SerializeField] private float timeUntilParticleMoveMin = 0;
    [SerializeField] private float timeUntilParticleMoveMax = 0;

    private Transform target;
    private Action onSingleParticleReachedTarget;

    private ParticleSystem.Particle[] particleCache;
    private ParticleTiming[] particleTimings;
    private int emitCountLeft;

    [Header("Emission")]
    [SerializeField] private int totalEmitCount = 1;
    [SerializeField] private int emitPerFrame = 1;

    [Header("Move Settings")]
    [SerializeField] private float travelDuration = 1;
    [SerializeField] private string SFXPlayedOnStart = String.Empty;

    void Awake(){
        Initialize();
    }

    private void Initialize(){
        emitCountLeft = totalEmitCount;
        // Both arrays hold totalEmitCount entries, so GetParticles cannot return more particles
        // than there are timing records.
        particleCache = new ParticleSystem.Particle[totalEmitCount];
        particleTimings = new ParticleTiming[totalEmitCount];

        for (int i = 0; i < particleTimings.Length; i++){
            // Each delay is drawn once here, so replaying the emitter reuses the same delay for
            // each slot.
            particleTimings[i] = new ParticleTiming(timeUntilParticleMoveMin, timeUntilParticleMoveMax);
        }
    }

    public void SetTarget(Transform target, Action onSingleParticleReachedTarget){
        this.target = target;
        this.onSingleParticleReachedTarget = onSingleParticleReachedTarget;
    }

    public Coroutine Play(){
        emitCountLeft = totalEmitCount;
        // Resetting the records lets the same emitter play again; a startTime of 0 marks a
        // particle that has not started moving yet.
        for (int i = 0; i < particleTimings.Length; i++){
            particleTimings[i].InUse = false;
            particleTimings[i].IsFinished = false;
            particleTimings[i].startTime = 0;
        }
        AudioController.Play(SFXPlayedOnStart);
        return StartCoroutine(MoveParticlesToRoutine());
    }

    public IEnumerator MoveParticlesToRoutine(){
        Vector3 targetPosition = target.position;
        float progress = 0;
        float relativeProgress = 0;

        int particleCount = 0;
        // particleCount starts at 0, so emitCountLeft keeps the first pass going; the loop ends
        // once emission is done and the system reports no live particles.
        while(particleCount > 0 || emitCountLeft > 0){
            //spawn particles
            if (emitCountLeft > 0){
                int diff = emitCountLeft - emitPerFrame;
                // Emits emitPerFrame each frame until fewer remain: with 10 to emit and 4 per
                // frame, the frames emit 4, then 4, then 2.
                int emitCount = (diff >= 0) ? emitPerFrame : emitCountLeft;

                pSystem.Emit(emitCount);
                emitCountLeft -= emitCount;
            }
            
            //update cache
            particleCount = pSystem.GetParticles(particleCache);

            //cache current time to avoid unnecessary system calls
            float curTime = Time.unscaledTime;

            //update target position
            if (updateTargetPositionEveryFrame){
                targetPosition = target.position;
            }

            ParticleTiming currentTiming;

            //do initial setups
            for (int i = 0; i < particleCount; i++){
                // Timing records are matched to particles by buffer index, not by particle
                // identity.
                currentTiming = particleTimings[i];

                if (!currentTiming.InUse){
                    currentTiming.StartUse(curTime);
                }
            }

            //update particles
            for (int i = 0; i < particleCount; i++){
                currentTiming = particleTimings[i];
                
                //continue for particles that finished
                if (currentTiming.IsFinished){
                    continue;
                }

                // A zero startTime means the particle is still waiting; once its wait has passed,
                // it records its current position and the start time.
                if (currentTiming.startTime == 0){
                    if (currentTiming.timeToStartMoving > curTime){
                        continue;
                    }

                    currentTiming.StartMove(curTime, particleCache[i].position);
                }

                //calculate progress
                progress = (curTime - currentTiming.startTime) / travelDuration;
                // Elapsed time over travelDuration gives the curve input: 0.5 s into a 1 s trip
                // gives 0.5, and the curve maps that to the blend factor.
                relativeProgress = curve.Evaluate(progress);

                //move particle to target
                if (updateTargetPositionEveryFrame){
                    // Chasing mode blends from the current position by 30% of the curve value each
                    // frame: a curve value of 0.5 moves the particle 15% of the remaining gap.
                    particleCache[i].position = Vector3.LerpUnclamped(
                    particleCache[i].position,
                    targetPosition,
                    relativeProgress * 0.3f);
                }
                else{ 
                    particleCache[i].position = Vector3.LerpUnclamped(
                    currentTiming.initialPosition,
                    targetPosition,
                    relativeProgress);
                }


                //finish particle
                if (relativeProgress >= 1f){
                    // A curve that never reaches 1 leaves the particle unfinished, so it keeps
                    // moving and the callback never fires for it.
                    currentTiming.Finish();
                    onSingleParticleReachedTarget?.Invoke();
                }
            }

            //set to system
            pSystem.SetParticles(particleCache, particleCount);

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// InUse and timeToStartMoving are set when a slot first holds a particle, startTime and
    /// initialPosition when it starts moving, and IsFinished when it arrives.
    /// </summary>
    public class ParticleTiming{
        public bool InUse;
        public bool IsFinished;
        public Vector3 initialPosition;
        public float startTime;

        public float timeToStartMoving;
        private float randomizedWaitToStartMove;

        public ParticleTiming(float timeToStartMovingMin, float timeToStartMovingMax){
            if (timeToStartMovingMin == timeToStartMovingMax){
                randomizedWaitToStartMove = timeToStartMovingMin;
            }
            else{
                randomizedWaitToStartMove = UnityEngine.Random.Range(timeToStartMovingMin, timeToStartMovingMax);
            }
        }

        public void StartMove(float curTime, Vector3 initialPosition){
            this.initialPosition = initialPosition;
            this.startTime = curTime;
        }

        public void StartUse(float curTime){
            InUse = true;
            timeToStartMoving = curTime + randomizedWaitToStartMove;
        }

        public void Finish(){
            IsFinished = true;
        }
    }
}
