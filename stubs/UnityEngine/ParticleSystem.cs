// Stand-in for UnityEngine (Unity is the host and is not rebuilt): ParticleSystem and its modules. It keeps its
// settings and whether it is playing; it simulates nothing, so no particle is ever alive.
using System;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1,
		Custom = 2,
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1,
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class ParticleSystem : Component
	{
		float duration = 5f;
		int maxParticles = 1000;
		ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
		MinMaxGradient startColor = new MinMaxGradient(Color.white);
		bool emissionEnabled = true;
		float rateOverTimeMultiplier = 10f;

		public bool isPlaying { get; private set; }

		/// <summary>The main module: a view that reads and writes this system's settings, so a copy of it works too.</summary>
		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);

		public void Play() => Play(true);
		public void Play(bool withChildren) => isPlaying = true;
		public void Stop() => Stop(true);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => isPlaying = false;

		/// <summary>Nothing is simulated here, so emitted particles never come alive.</summary>
		public void Emit(int count) { }

		/// <summary>Copies the live particles into <paramref name="particles"/> and returns their number: always 0 here.</summary>
		public int GetParticles(Particle[] particles) => 0;

		/// <summary>Nothing is simulated here, so particles set on the system are not kept alive.</summary>
		public void SetParticles(Particle[] particles, int size) { }

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }

			public float duration { get => system.duration; set => system.duration = value; }
			public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
			public ParticleSystemSimulationSpace simulationSpace { get => system.simulationSpace; set => system.simulationSpace = value; }
			public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
			public float rateOverTimeMultiplier { get => system.rateOverTimeMultiplier; set => system.rateOverTimeMultiplier = value; }
		}

		[Serializable]
		public struct MinMaxGradient
		{
			public MinMaxGradient(Color color) { this.color = color; }

			public Color color { get; set; }

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 rotation3D { get; set; }
			public Color32 startColor { get; set; }
			public float startSize { get; set; }

			public float GetCurrentSize(ParticleSystem system) => startSize;
			public Color32 GetCurrentColor(ParticleSystem system) => startColor;
		}
	}
}
