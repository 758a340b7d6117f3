/*
 * Checks socket start-up. The module's initializer is made once and gives psock an allocator of
 * three method tokens at +8, +12 and +16. An initializer that is already set stays accepted even
 * after a token is zeroed. Unloading shuts the sockets down, and a socket set keeps its count and
 * its (socket, data) pairs.
 */
using System;
using System.Linq;
using Xunit;

public unsafe class SocketTests
{
	[Fact]
	public void SocketsInitialiseOnceThroughTheModuleInitializer()
	{
		otstd.ZInitializer* initializer = Module1.GetInitializer(null);
		Assert.True(Module1.InitializeSockets(initializer));
		Assert.True(initializer == Module1.GetInitializer(null));
		Assert.True(Module1.PsockAllocator == (psock.allocator_t*)((int)initializer + 8));
		// Each allocator word is a metadata token, so ResolveMethod maps +8, +12 and +16 back to
		// allocate, free and reallocate.
		Assert.Equal(new[] { nameof(Module1.StdlibAllocate), nameof(Module1.StdlibFree), nameof(Module1.StdlibReallocate) },
			new[] { 8, 12, 16 }.Select(offset => typeof(Module1).Module.ResolveMethod(Native.Word(initializer, offset)).Name));
		int allocate = Module1.StdlibAllocateToken;
		try
		{
			Module1.StdlibAllocateToken = 0;
			// The initializer that is already set succeeds with a zero token, but a fresh block
			// does not, because PsockInitialise refuses an allocator with any zero word.
			Assert.True(Module1.InitializeSockets(initializer));
			var fresh = (otstd.ZInitializer*)Native.Block(20);
			Assert.False(Module1.InitializeSockets(fresh));
			Module1.StdlibAllocateToken = allocate;
			Assert.True(Module1.InitializeSockets(fresh));
		}
		finally
		{
			Module1.StdlibAllocateToken = allocate;
		}
	}

	[Fact]
	public void UnloadShutsSocketsDown() => Native.InChildDomain(Unload);

	private static void Unload()
	{
		Assert.True(Module1.InitializeSockets(Module1.GetInitializer(null)));
		Module1.DomainUnload(null, EventArgs.Empty);
		// ShutdownSockets calls PsockShutdown because the byte at +4 is set, and PsockShutdown
		// clears PsockAllocator.
		Assert.True(Module1.PsockAllocator == null);
	}

	[Fact]
	public void SocketSetHoldsWhatWasAdded()
	{
		var set = (psock.psockset_t*)Native.Block(4 + 3 * 8);
		*(int*)set = 3;
		Module1.SocketSetClear(set);
		var first = (psock.psock_private*)0x1000;
		var second = (psock.psock_private*)0x2000;
		Assert.False(Module1.SocketSetContains(set, first));
		Module1.SocketSetAdd(set, first, (void*)0x11);
		Module1.SocketSetAdd(set, second, (void*)0x22);
		Assert.True(Module1.SocketSetContains(set, first));
		Assert.True(Module1.SocketSetContains(set, second));
		Assert.False(Module1.SocketSetContains(set, (psock.psock_private*)0x3000));
		Assert.Equal(new[] { 2, 0x1000, 0x11, 0x2000, 0x22 }, new[] { Native.Word(set, 0), Native.Word(set, 4), Native.Word(set, 8), Native.Word(set, 12), Native.Word(set, 16) });
	}
}
