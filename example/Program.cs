using System;
using System.Reflection;
using System.Runtime.CompilerServices;

// What the runtime does as the module's host: it starts the module in a new application domain,
// then unloads the domain, which runs the module's exit callbacks.
internal static class Program
{
	private const BindingFlags Internal = BindingFlags.Static | BindingFlags.NonPublic;

	private static void Main()
	{
		AppDomain domain = AppDomain.CreateDomain("module", null, AppDomain.CurrentDomain.SetupInformation);
		domain.DoCallBack(Start);
		AppDomain.Unload(domain);
		Console.WriteLine("domain unloaded");
	}

	private static void Start()
	{
		Type module = Assembly.Load("Module1").GetType("Module1");
		RuntimeHelpers.RunClassConstructor(module.TypeHandle);
		foreach (string name in new[] { "Initialized", "InitializedVtables", "InitializedNative", "InitializedPerProcess", "InitializedPerAppDomain" })
		{
			Console.WriteLine(name + " = " + module.GetField(name, Internal).GetValue(null));
		}
		// Added after the module's own handler, so it runs after the exit callbacks.
		AppDomain.CurrentDomain.DomainUnload += (sender, arguments) =>
			Console.WriteLine("unload ran the exit callbacks: Uninitialized = " + module.GetField("Uninitialized", Internal).GetValue(null));
	}
}
