/// <summary>The start: plays Unity's part for the game's scripts (filled in by the start issue).</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
