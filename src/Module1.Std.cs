using System;
using System.Runtime.InteropServices;
internal partial class Module1
{

	/// <summary>
	/// Copies the characters of p1 into a new block of p0 and frees the old one. A string with no
	/// characters copies as none.
	/// </summary>
	public static unsafe partial otstd.ZString* StringAssign(otstd.ZString* p0, otstd.ZString* p1)
	{
		string text = ToManagedString(p1);
		char* chars = null;
		if (text != null)
		{
			// The block from @new is zeroed, so the copy is NUL-terminated.
			chars = (char*)@new((uint)(text.Length + 1) * 2u);
			Marshal.Copy(text.ToCharArray(), 0, (IntPtr)chars, text.Length);
		}
		delete(StringChars(p0));
		*(int*)((int)p0 + 4) = (int)chars;
		return p0;
	}



	public static unsafe partial char* StringChars(otstd.ZString* p0)
	{
		return (char*)(*(int*)((int)p0 + 4));
	}



	public static unsafe partial bool StringEquals(otstd.ZString* p0, otstd.ZString* p1)
	{
		return string.CompareOrdinal(ToManagedString(p0), ToManagedString(p1)) == 0;
	}



	public static unsafe partial bool StringLess(otstd.ZString* p0, otstd.ZString* p1)
	{
		return string.CompareOrdinal(ToManagedString(p0), ToManagedString(p1)) < 0;
	}



	internal static unsafe void StringMapIteratorAssign(otstd.ZStringMap.ZIterator* t, otstd.ZStringMap.ZIterator* that)
	{
		*t = *that;
	}



	/// <summary>
	/// Copies a list of strings: the strings past the new count are freed, the others assigned.
	/// </summary>
	internal static unsafe void StringListAssign(otstd.ZStringList* t, otstd.ZStringList* that)
	{
		uint count = (uint)(*(int*)((int)that + 12));
		for (uint n = count; n < (uint)(*(int*)((int)t + 12)); n++)
		{
			delete(StringChars(ListString(t, n)));
		}
		StackResize(t, count, 12u);
		*(int*)((int)t + 12) = (int)count;
		for (uint n = 0u; n < count; n++)
		{
			StringAssign(ListString(t, n), ListString(that, n));
		}
	}



	internal static unsafe otstd.ZString* ListString(otstd.ZStringList* pList, uint nElement)
	{
		return (otstd.ZString*)((int)(nElement * 12u) + *(int*)((int)pList + 4));
	}



	internal static unsafe void StringMapStackCopy(otstd.ZStringMapStackBase* t, otstd.ZStringMapStackBase* that)
	{
		StackCopy(t, that);
	}



	internal static unsafe void ListMapStackCopy(otstd.ZListMapStackBase* t, otstd.ZListMapStackBase* that)
	{
		StackCopy(t, that);
	}



	internal static unsafe void DataMapStackCopy(otstd.ZDataMapStackBase* t, otstd.ZDataMapStackBase* that)
	{
		StackCopy(t, that);
	}



	internal static unsafe void StringMapStackResize(otstd.ZStringMapStackBase* pStack, uint nElement)
	{
		StackResize(pStack, nElement, 4u);
	}



	internal static unsafe void ListMapStackResize(otstd.ZListMapStackBase* pStack, uint nElement)
	{
		StackResize(pStack, nElement, 4u);
	}



	internal static unsafe void DataMapStackResize(otstd.ZDataMapStackBase* pStack, uint nElement)
	{
		StackResize(pStack, nElement, 4u);
	}



	internal static unsafe void PointerStackResize(otstd.ZPointerStack* pStack, uint nElement)
	{
		StackResize(pStack, nElement, 4u);
	}



	/// <summary>
	/// Copies the elements and the count of one stack of pointers into another.
	/// </summary>
	internal static unsafe void StackCopy(void* t, void* that)
	{
		uint count = (uint)(*(int*)((int)that + 12));
		StackResize(t, count, 4u);
		*(int*)((int)t + 12) = (int)count;
		Buffer.MemoryCopy((void*)(*(int*)((int)that + 4)), (void*)(*(int*)((int)t + 4)), count * 4u, count * 4u);
	}



	/// <summary>
	/// Makes a stack (buffer at +4, capacity at +8, count at +12) hold at least nElement elements
	/// of nSize bytes: a full buffer is replaced by a larger one from @new, whose new slots are
	/// zero, and the count is raised to nElement.
	/// </summary>
	internal static unsafe void StackResize(void* pStack, uint nElement, uint nSize)
	{
		uint capacity = (uint)(*(int*)((int)pStack + 8));
		if (capacity < nElement)
		{
			void* buffer = (void*)(*(int*)((int)pStack + 4));
			uint grown = Math.Max(nElement, 2u * capacity);
			void* larger = @new(grown * nSize);
			Buffer.MemoryCopy(buffer, larger, grown * nSize, capacity * nSize);
			delete(buffer);
			*(int*)((int)pStack + 4) = (int)larger;
			*(int*)((int)pStack + 8) = (int)grown;
		}
		if ((uint)(*(int*)((int)pStack + 12)) < nElement)
		{
			*(int*)((int)pStack + 12) = (int)nElement;
		}
	}
}
