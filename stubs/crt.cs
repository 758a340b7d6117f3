// Stand-in for the C runtime that the module links natively: its heap (@new, delete), pointer
// encoding (_encode_pointer, _decode_pointer, _encoded_null) and termination without exit
// (_cexit). The module keeps pointers in 4-byte words, so the heap hands out blocks below 2 GB.
using System;
using System.Runtime.InteropServices;
internal partial class Module1
{

	[DllImport("libc", SetLastError = true)]
	private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

	[DllImport("libc")]
	private static extern int munmap(IntPtr addr, UIntPtr length);

	// PROT_READ | PROT_WRITE; MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE.
	private const int HeapProtection = 0x3;

	private const int HeapFlags = 0x22 | 0x100000;

	// The next address to ask for: it rises from 256 MB and starts over below 2 GB.
	private static long HeapHint = 0x10000000L;

	private static readonly object HeapLock = new object();

	private static readonly IntPtr PointerCookie = (IntPtr)new Random().Next(1, int.MaxValue);

	/// <summary>
	/// Maps a zeroed block below 2 GB, its length kept in the 16 bytes before it.
	/// </summary>
	public static unsafe partial void* @new(uint p0)
	{
		ulong length = p0 + 16ul;
		long step = (long)((length + 0xffful) & ~0xffful);
		lock (HeapLock)
		{
			for (long passed = 0L; passed < 0x80000000L; passed += step)
			{
				if (HeapHint + step > 0x80000000L)
				{
					HeapHint = 0x10000000L;
				}
				// An address that is taken already is passed over.
				var hint = (IntPtr)HeapHint;
				HeapHint += step;
				IntPtr block = mmap(hint, (UIntPtr)length, HeapProtection, HeapFlags, -1, IntPtr.Zero);
				if (block == hint)
				{
					*(ulong*)block = length;
					return (byte*)block + 16;
				}
				if (block != (IntPtr)(-1))
				{
					munmap(block, (UIntPtr)length);
				}
			}
		}
		throw new OutOfMemoryException();
	}



	public static unsafe partial void delete(void* p0)
	{
		if (p0 != null)
		{
			byte* block = (byte*)p0 - 16;
			munmap((IntPtr)block, (UIntPtr)(*(ulong*)block));
		}
	}



	public static unsafe partial void* _encode_pointer(void* p0)
	{
		return (void*)((long)p0 ^ (long)PointerCookie);
	}



	public static unsafe partial void* _decode_pointer(void* p0)
	{
		return (void*)((long)p0 ^ (long)PointerCookie);
	}



	public static unsafe partial void* _encoded_null()
	{
		return _encode_pointer(null);
	}



	public static partial void _cexit()
	{
		Console.Out.Flush();
		Console.Error.Flush();
	}
}
