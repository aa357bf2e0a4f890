/*
 * Draws the sibling ParticleSystem's live particles as UI quads, so they render and mask inside a
 * Canvas. Each frame Update asks for a geometry rebuild, which runs OnPopulateMesh; that copies
 * the particles into a buffer sized in Awake and emits one textured, tinted quad per particle.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleGraphic : MaskableGraphic
{
    /// <summary>
    /// Corners of a unit quad centred on the particle, counter-clockwise from bottom-left; they are
    /// scaled by particle size, so a size of 10 gives corners at ±5.
    /// </summary>
    private static readonly Vector3[] vertPos =
    {
        new Vector3(-.5f, -.5f),
        new Vector3(.5f, -.5f),
        new Vector3(.5f, .5f),
        new Vector3(-.5f, .5f)
    };

    private static readonly Vector2[] vertUVs =
    {
        new Vector2(0, 0),
        new Vector2(1, 0),
        new Vector2(1, 1),
        new Vector2(0, 1)
    };

    private ParticleSystem particleSystem;
    private ParticleSystemRenderer particleSystemRenderer;
    private ParticleSystem.Particle[] particles;

    private ParticleSystem ParticleSystem
    {
        get
        {
            if (!particleSystem)
                particleSystem = GetComponent<ParticleSystem>();
            return particleSystem;
        }
    }

    private ParticleSystemRenderer ParticleSystemRenderer
    {
        get
        {
            if (!particleSystemRenderer)
                particleSystemRenderer = GetComponent<ParticleSystemRenderer>();
            return particleSystemRenderer;
        }
    }

    private int particleCount;
    private readonly UIVertex[] verts = new UIVertex[4];

    /// <summary>
    /// Reports a hit for every point it is asked about, ignoring the base class's raycast filter
    /// checks.
    /// </summary>
    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();

        // GetParticles fills at most this many entries, so the buffer's length caps how many
        // particles are drawn.
        particles = new ParticleSystem.Particle[ParticleSystem.main.maxParticles];
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();

        particleCount = ParticleSystem.GetParticles(particles);

        for (var i = 0; i < particleCount; i++)
        {
            var particle = particles[i];
            var particleSize = particle.GetCurrentSize(ParticleSystem);
            var particleColor = particle.GetCurrentColor(ParticleSystem);

            Vector3 particlePosition;
            Quaternion particleRotation;

            // World-space positions are moved into this RectTransform's local space, while
            // local-space ones are used as they are; Z rotation is negated in both cases.
            if (ParticleSystem.main.simulationSpace == ParticleSystemSimulationSpace.World)
            {
                particlePosition = rectTransform.InverseTransformPoint(particle.position);
                var euler = particle.rotation3D;
                particleRotation = Quaternion.Inverse(rectTransform.rotation) *
                                   Quaternion.Euler(euler.x, euler.y, -euler.z);
            }
            else
            {
                particlePosition = particle.position;
                var euler = particle.rotation3D;
                particleRotation = Quaternion.Euler(euler.x, euler.y, -euler.z);
            }

            for (var v = 0; v < 4; v++)
            {
                verts[v].position = particleRotation * vertPos[v] * particleSize + particlePosition;
                verts[v].color = color * particleColor;
                verts[v].uv0 = vertUVs[v];
            }

            vh.AddUIVertexQuad(verts);
        }
    }

    private void Update()
    {
        UpdateGeometry();
    }
}
