internal partial class Module1
{

	// The allocate, free and reallocate words handed to psock. Each holds the metadata token of
	// the stdlib allocator's function, which ResolveFunctionPointer maps back to its entry point.
	internal static int StdlibAllocateToken = typeof(Module1).GetMethod(nameof(StdlibAllocate)).MetadataToken;

	internal static int StdlibFreeToken = typeof(Module1).GetMethod(nameof(StdlibFree)).MetadataToken;

	internal static int StdlibReallocateToken = typeof(Module1).GetMethod(nameof(StdlibReallocate)).MetadataToken;

	internal static unsafe otstd.ZInitializer* SocketInitializer;

	/// <summary>
	/// The module's one ZInitializer, made on first use; making it registers ShutdownSockets for
	/// the unload.
	/// </summary>
	internal static unsafe otstd.ZInitializer* GetSocketInitializer()
	{
		if (SocketInitializer == null)
		{
			SocketInitializer = (otstd.ZInitializer*)@new((uint)sizeof(otstd.ZInitializer));
			RegisterAppDomainExit();
		}
		return SocketInitializer;
	}



	internal static unsafe void ShutdownSockets()
	{
		if (*(byte*)((int)SocketInitializer + 4) != 0)
		{
			PsockShutdown();
		}
	}
}
