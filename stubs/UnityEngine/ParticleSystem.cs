// Plain stand-in for the engine's particle system: it holds its settings and whether it plays; no particle is made.
// The modules are handles, as in the engine: setting a value on a copy changes the system.
namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Starts false and changes only through Play and Stop; playOnAwake is stored but never
		/// starts the system, unlike Unity, which plays it on enable.
		/// </summary>
		public bool isPlaying { get; private set; }
		public bool isEmitting { get { return isPlaying; } }

		// The settings, kept on the system and reached through its modules.
		public bool loop = true;
		public float startSize = 1;
		bool playOnAwake = true;
		float duration = 5;
		MinMaxCurve startRotation;
		MinMaxCurve rateOverTime = new MinMaxCurve(10);
		SkinnedMeshRenderer shapeSkinnedMeshRenderer;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Mirrors isPlaying, since no particles exist; in Unity, IsAlive stays true after Stop
		/// while particles remain.
		/// </summary>
		public bool IsAlive()
		{
			return isPlaying;
		}

		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem system;

			public MainModule(ParticleSystem system) { this.system = system; }

			public bool loop { get { return system.loop; } set { system.loop = value; } }
			public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
			/// <summary>
			/// Read-only in this stub, unlike Unity, where duration can be set while the system is
			/// stopped.
			/// </summary>
			public float duration { get { return system.duration; } }
			public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value.constant; } }
			public MinMaxCurve startRotation { get { return system.startRotation; } set { system.startRotation = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			public EmissionModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem system;

			public ShapeModule(ParticleSystem system) { this.system = system; }

			public SkinnedMeshRenderer skinnedMeshRenderer { get { return system.shapeSkinnedMeshRenderer; } set { system.shapeSkinnedMeshRenderer = value; } }
		}

		public struct RotationOverLifetimeModule
		{
			readonly ParticleSystem system;

			public RotationOverLifetimeModule(ParticleSystem system) { this.system = system; }
		}
	}
}
