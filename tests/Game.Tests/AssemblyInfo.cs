using Xunit;

// The engine stand-in is one process-wide world (scenes, objects, clock): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class ThisMachine
{
	/// <summary>
	/// As the start does: the public-IP lookup of every ServerMessenger a test makes asks this machine's local server
	/// (the code's default local server address), never the live host the code names.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void PointThePublicIpLookupHere()
	{
		Brameren.ServerMessenger.serverForPublicIp = "http://localhost:9001";
	}
}
