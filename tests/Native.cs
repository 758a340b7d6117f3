using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Native blocks from the module's heap, their words, and a child domain to run a test in.
/// </summary>
internal static unsafe class Native
{
	internal static byte* Block(uint size) => (byte*)Module1.@new(size);

	internal static int Word(void* block, int offset) => *(int*)((int)block + offset);

	internal static void Set(void* block, int offset, void* value) => *(int*)((int)block + offset) = (int)value;

	/// <summary>
	/// Gives the ZString at <paramref name="at"/> the characters of <paramref name="text"/>.
	/// </summary>
	internal static otstd.ZString* Text(void* at, string text)
	{
		char* chars = (char*)Block((uint)(text.Length + 1) * 2u);
		for (int n = 0; n < text.Length; n++)
		{
			chars[n] = text[n];
		}
		Set(at, 4, chars);
		return (otstd.ZString*)at;
	}

	internal static string Read(void* at) => Module1.ToManagedString((otstd.ZString*)at);

	internal static void InChildDomain(CrossAppDomainDelegate body)
	{
		AppDomain domain = AppDomain.CreateDomain("child", null, AppDomain.CurrentDomain.SetupInformation);
		try
		{
			domain.DoCallBack(body);
		}
		finally
		{
			AppDomain.Unload(domain);
		}
	}
}
