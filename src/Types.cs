using System;
using System.Runtime.InteropServices;

// Native types of the module and of its libraries. The sizes follow the offsets that
// Module1 reads: a word at +0, then the fields from +4.

internal struct _EXCEPTION_POINTERS
{
}

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

namespace CrtImplementationDetails
{
	internal struct Progress
	{
		internal enum State
		{
			Undertake,
			Started,
			Completed
		}
	}

	/// <summary>
	/// Its first word is the StringRoot of the message that a load failure reports.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct LanguageSupport
	{
	}

	/// <summary>
	/// The int value of a GCHandle to a string.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct StringRoot
	{
	}

	/// <summary>
	/// The int value of a GCHandle to an object.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct HandleRoot
	{
	}

	internal class ThisModule
	{
	}

	internal class ModuleLoadException : Exception
	{
		internal ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The exception that a cleanup after the load failure raised in turn.
		/// </summary>
		internal Exception NestedException;
	}
}

namespace otstd
{
	/// <summary>
	/// A block from @new with UTF-16 characters, NUL-terminated, at +4; zero when it has none.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ZString
	{
	}

	internal struct ZMemoryPooledObject
	{
	}

	internal struct IAllocator
	{
	}

	internal struct ZStdlibAllocator
	{
	}

	/// <summary>
	/// The byte at +4 is set once the sockets are initialised; the allocator words follow at +8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 20)]
	internal struct ZInitializer
	{
	}

	/// <summary>
	/// Ordered map from string to string; its root element is at +4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ZStringMap
	{
		/// <summary>
		/// Left link at +4, right link at +8, colour at +12 and the ZStringPair at +16.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 44)]
		internal struct ZElement
		{
		}

		/// <summary>
		/// The element at +8, zero at the end.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 12)]
		internal struct ZIterator
		{
		}

		internal enum EColour
		{
			eRed,
			eBlack
		}
	}

	/// <summary>
	/// Ordered map from string to a list of strings.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ZListMap
	{
		[StructLayout(LayoutKind.Sequential, Size = 48)]
		internal struct ZElement
		{
		}

		[StructLayout(LayoutKind.Sequential, Size = 12)]
		internal struct ZIterator
		{
		}

		internal enum EColour
		{
			eRed,
			eBlack
		}
	}

	/// <summary>
	/// Ordered map from string to stored metric data.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ZDataMap
	{
		[StructLayout(LayoutKind.Sequential, Size = 36)]
		internal struct ZElement
		{
		}

		[StructLayout(LayoutKind.Sequential, Size = 12)]
		internal struct ZIterator
		{
		}

		internal enum EColour
		{
			eRed,
			eBlack
		}
	}

	internal struct ZMap
	{
		/// <summary>
		/// The map iterator at +4.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 16)]
		internal struct ZIterator
		{
		}
	}

	/// <summary>
	/// Pairs and entries: the key string at +4 and the value at +16.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	internal struct ZStringPair
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct ZListPair
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 20)]
	internal struct ZDataPair
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 28)]
	internal struct ZStringEntry
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct ZListEntry
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 20)]
	internal struct ZDataEntry
	{
	}

	/// <summary>
	/// List of strings, laid out as a stack of 12-byte ZString elements.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZStringList
	{
	}

	internal struct ZKeyComparer
	{
	}

	/// <summary>
	/// Stacks: the buffer at +4, the capacity at +8 and the count at +12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZStringMapStack
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZListMapStack
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZDataMapStack
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZStringMapStackBase
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZListMapStackBase
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZDataMapStackBase
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct ZPointerStack
	{
	}

	/// <summary>
	/// Traversal: the current element at +4 and the ancestor stack at +8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ZTraversal
	{
	}

	internal struct fh
	{
	}

	/// <summary>
	/// The count at +4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ei
	{
	}
}

namespace otmetrics
{
	internal struct ZMetric
	{
		internal struct IStoredData
		{
		}

		/// <summary>
		/// String data, the string at +4.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 16)]
		internal struct ZStringData
		{
		}

		internal struct m
		{
		}

		internal struct n
		{
		}

		internal struct o
		{
		}

		internal struct p
		{
		}
	}

	internal struct ZQueue
	{
	}

	internal struct ITransmitter
	{
	}

	internal struct ZHttpTransmitter
	{
	}
}

namespace otnet
{
	internal struct ZUrl
	{
	}
}

namespace psock
{
	internal struct ipv4addr_t
	{
	}

	internal struct proxy_t
	{
	}

	internal struct psock_private
	{
	}

	internal struct protocol_t
	{
	}

	internal struct err_t
	{
	}

	/// <summary>
	/// A count at +0, then 8-byte entries of socket and user data.
	/// </summary>
	internal struct psockset_t
	{
	}

	internal enum tlspolicy_t
	{
		TLSPOLICY_ALLOW
	}

	/// <summary>
	/// The allocate, free and reallocate words.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct allocator_t
	{
	}
}
