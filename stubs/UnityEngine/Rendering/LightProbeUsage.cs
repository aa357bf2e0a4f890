// Stand-in for UnityEngine.Rendering (Unity is the host and is not rebuilt): LightProbeUsage, kept on renderers.
namespace UnityEngine.Rendering
{
	public enum LightProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
		UseProxyVolume = 2,
		CustomProvided = 4,
	}
}
