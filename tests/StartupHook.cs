// Test-only start-up hook: a host started with DOTNET_STARTUP_HOOKS naming the Tests assembly runs
// Initialize before its Main, which sets the billing stand-in's private paid state, so that the
// store takes the player's money in that start alone. Nothing outside tests/ sets it.
using System.Reflection;

internal class StartupHook
{
	public static void Initialize()
	{
		Assembly.Load("Stubs").GetType("GoogleIAB").GetField("paid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
	}
}
