internal partial class Module1
{

	// The allocate, free and reallocate words handed to psock. Each holds the metadata token of
	// the stdlib allocator's function, which ResolveFunctionPointer maps back to its entry point.
	internal static int tz = typeof(Module1).GetMethod(nameof(StdlibAllocate)).MetadataToken;

	internal static int ua = typeof(Module1).GetMethod(nameof(StdlibFree)).MetadataToken;

	internal static int ub = typeof(Module1).GetMethod(nameof(StdlibReallocate)).MetadataToken;

	internal static unsafe otstd.ZInitializer* SocketInitializer;

	/// <summary>
	/// The module's one ZInitializer, made on first use; making it registers vw for the unload.
	/// </summary>
	internal static unsafe otstd.ZInitializer* aka()
	{
		if (SocketInitializer == null)
		{
			SocketInitializer = (otstd.ZInitializer*)@new((uint)sizeof(otstd.ZInitializer));
			RegisterAppDomainExit();
		}
		return SocketInitializer;
	}



	internal static unsafe void vw()
	{
		if (*(byte*)((int)SocketInitializer + 4) != 0)
		{
			PsockShutdown();
		}
	}
}
