// Stand-in for psock, the socket library outside this project: it checks and records what
// PsockInitialise is handed, and PsockShutdown forgets it.
internal partial class Module1
{

	internal static psock.tlspolicy_t PsockPolicy;

	internal static unsafe psock.allocator_t* PsockAllocator;

	/// <summary>
	/// Refuses a missing allocator or one with a zero word.
	/// </summary>
	public static unsafe partial bool PsockInitialise(psock.tlspolicy_t p0, psock.allocator_t* p1, bool p2)
	{
		if (p1 == null || *(int*)p1 == 0 || *(int*)((int)p1 + 4) == 0 || *(int*)((int)p1 + 8) == 0)
		{
			return false;
		}
		PsockPolicy = p0;
		PsockAllocator = p1;
		return true;
	}



	public static partial void PsockShutdown()
	{
		unsafe
		{
			PsockAllocator = null;
		}
	}
}
