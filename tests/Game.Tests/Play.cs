using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the host's Runner, with fresh prefs, as a new run of the game would.</summary>
public static class Play
{
	public static Runner Scene(string scene, int seed = 1)
	{
		File.Delete("PlayerPrefs.txt");
		return new Runner(scene, seed);
	}
}
