/*
 * Tests the module's string, map, iterator, pair, stack and metric helpers on zeroed blocks from
 * the module heap. Native.Set and Native.Text place each field at the offset Module1 reads. Each
 * behaviour is checked once for StringMap, ListMap and DataMap by passing their methods in as
 * delegates, so all three kinds must share one layout: links at +4 and +8, the value at +16, the
 * iterator's element at +8, and stacks with buffer, capacity and count at +4, +8 and +12.
 */
using Xunit;
using static Native;

public unsafe class StdTests
{
	/// <summary>
	/// The delegates take void*, so one helper can drive the typed methods of every map kind.
	/// </summary>
	private delegate void Rotate(void* map, void* element, void* parent);

	private delegate int Colour(void* element);

	private delegate int* Ensure(void* stack, uint element);

	private delegate int* FromTop(void* stack, uint index);

	private delegate void Assign(void* t, void* that);

	[Fact]
	public void ToManagedStringCopiesCharactersOrGivesNull()
	{
		// @new zeroes its blocks, so a bare 12-byte ZString has no character block and reads as
		// null rather than an empty string.
		Assert.Equal("text", Module1.ToManagedString(Text(Block(12), "text")));
		Assert.Null(Module1.ToManagedString((otstd.ZString*)Block(12)));
	}

	[Fact]
	public void MapsRotateAndColourTheirElements()
	{
		Rotations((m, x, p) => Module1.StringMapRotateLeft((otstd.ZStringMap*)m, (otstd.ZStringMap.ZElement*)x, (otstd.ZStringMap.ZElement*)p),
			(m, y, p) => Module1.StringMapRotateRight((otstd.ZStringMap*)m, (otstd.ZStringMap.ZElement*)y, (otstd.ZStringMap.ZElement*)p),
			element => (int)Module1.StringMapColour(null, (otstd.ZStringMap.ZElement*)element));
		Rotations((m, x, p) => Module1.ListMapRotateLeft((otstd.ZListMap*)m, (otstd.ZListMap.ZElement*)x, (otstd.ZListMap.ZElement*)p),
			(m, y, p) => Module1.ListMapRotateRight((otstd.ZListMap*)m, (otstd.ZListMap.ZElement*)y, (otstd.ZListMap.ZElement*)p),
			element => (int)Module1.ListMapColour(null, (otstd.ZListMap.ZElement*)element));
		Rotations((m, x, p) => Module1.DataMapRotateLeft((otstd.ZDataMap*)m, (otstd.ZDataMap.ZElement*)x, (otstd.ZDataMap.ZElement*)p),
			(m, y, p) => Module1.DataMapRotateRight((otstd.ZDataMap*)m, (otstd.ZDataMap.ZElement*)y, (otstd.ZDataMap.ZElement*)p),
			element => (int)Module1.DataMapColour(null, (otstd.ZDataMap.ZElement*)element));
	}

	private static void Rotations(Rotate left, Rotate right, Colour colour)
	{
		// The 16-byte elements cover the links at +4 and +8 and the colour at +12. Because they
		// start zeroed, the links are null and the colour is eRed, which is 0.
		byte* map = Block(8), parent = Block(16), x = Block(16), y = Block(16), b = Block(16);
		// x is the root, y its right child and b the left child of y.
		Set(map, 4, x);
		Set(x, 8, y);
		Set(y, 4, b);
		// With no parent, a left rotation at x makes y the map's root at +4, puts x as y's left
		// child and moves b to x's right link. The right rotation at y undoes this.
		left(map, x, null);
		Assert.Equal(new[] { (int)y, (int)x, (int)b }, new[] { Word(map, 4), Word(y, 4), Word(x, 8) });
		right(map, y, null);
		Assert.Equal(new[] { (int)x, (int)y, (int)b }, new[] { Word(map, 4), Word(x, 8), Word(y, 4) });
		// Below a parent that holds x on its left, the root stays.
		Set(parent, 4, x);
		// With a parent, the parent's left link is redirected to y and the map's root word stays
		// x.
		left(map, x, parent);
		Assert.Equal(new[] { (int)y, (int)x, (int)b, (int)x }, new[] { Word(parent, 4), Word(y, 4), Word(x, 8), Word(map, 4) });
		right(map, y, parent);
		// Rotating back puts x on the parent's left again and leaves the parent's right link at 0.
		Assert.Equal(new[] { (int)x, (int)y, (int)b, 0 }, new[] { Word(parent, 4), Word(x, 8), Word(y, 4), Word(parent, 8) });
		// A null element counts as black; a zeroed element reads as red because eRed is 0.
		Assert.Equal((int)otstd.ZStringMap.EColour.eBlack, colour(null));
		Assert.Equal((int)otstd.ZStringMap.EColour.eRed, colour(x));
	}

	[Fact]
	public void IteratorsTellTheEndAndTheirValue()
	{
		// A zeroed iterator has 0 in its element word at +8, so it is at the end and not valid.
		byte* iterator = Block(12), element = Block(48);
		Assert.True(Module1.StringMapIteratorAtEnd((otstd.ZStringMap.ZIterator*)iterator) && !Module1.StringMapIteratorValid((otstd.ZStringMap.ZIterator*)iterator));
		Assert.True(Module1.ListMapIteratorAtEnd((otstd.ZListMap.ZIterator*)iterator) && !Module1.ListMapIteratorValid((otstd.ZListMap.ZIterator*)iterator));
		Assert.True(Module1.DataMapIteratorAtEnd((otstd.ZDataMap.ZIterator*)iterator) && !Module1.DataMapIteratorValid((otstd.ZDataMap.ZIterator*)iterator));
		Set(iterator, 8, element);
		Assert.True(!Module1.StringMapIteratorAtEnd((otstd.ZStringMap.ZIterator*)iterator) && Module1.StringMapIteratorValid((otstd.ZStringMap.ZIterator*)iterator));
		Assert.True(!Module1.ListMapIteratorAtEnd((otstd.ZListMap.ZIterator*)iterator) && Module1.ListMapIteratorValid((otstd.ZListMap.ZIterator*)iterator));
		Assert.True(!Module1.DataMapIteratorAtEnd((otstd.ZDataMap.ZIterator*)iterator) && Module1.DataMapIteratorValid((otstd.ZDataMap.ZIterator*)iterator));
		// The value is the pair inside the element, 16 bytes past its start.
		Assert.True(Module1.StringMapIteratorValue((otstd.ZStringMap.ZIterator*)iterator) == element + 16);
		Assert.True(Module1.ListMapIteratorValue((otstd.ZListMap.ZIterator*)iterator) == element + 16);
		Assert.True(Module1.DataMapIteratorValue((otstd.ZDataMap.ZIterator*)iterator) == element + 16);
		byte* outer = Block(16), copy = Block(16);
		Set(outer, 4, (void*)0x10);
		Set(outer, 8, (void*)0x20);
		Set(outer, 12, element);
		// The ZMap iterator's words at +4, +8 and +12 are copied; word +0 of the copy stays 0.
		Module1.MapIteratorAssign((otstd.ZMap.ZIterator*)copy, (otstd.ZMap.ZIterator*)outer);
		Assert.Equal(new[] { 0, 0x10, 0x20, (int)element }, new[] { Word(copy, 0), Word(copy, 4), Word(copy, 8), Word(copy, 12) });
	}

	[Fact]
	public void PairsAndEntriesCopyKeyAndValue()
	{
		StringsAssigned((t, that) => Module1.StringPairAssign((otstd.ZStringPair*)t, (otstd.ZStringPair*)that));
		StringsAssigned((t, that) => Module1.StringEntryAssign((otstd.ZStringEntry*)t, (otstd.ZStringEntry*)that));
		ListsAssigned((t, that) => Module1.ListPairAssign((otstd.ZListPair*)t, (otstd.ZListPair*)that));
		ListsAssigned((t, that) => Module1.ListEntryAssign((otstd.ZListEntry*)t, (otstd.ZListEntry*)that));
		DataAssigned((t, that) => Module1.DataPairAssign((otstd.ZDataPair*)t, (otstd.ZDataPair*)that));
		DataAssigned((t, that) => Module1.DataEntryAssign((otstd.ZDataEntry*)t, (otstd.ZDataEntry*)that));
	}

	private static void StringsAssigned(Assign assign)
	{
		// Pairs and entries keep their key at +4 and their value at +16, each a 12-byte ZString.
		byte* t = Block(28), that = Block(28);
		Text(t + 4, "old key");
		Text(that + 4, "key");
		Text(that + 16, "value");
		assign(t, that);
		Assert.Equal(new[] { "key", "value" }, new[] { Read(t + 4), Read(t + 16) });
		// StringAssign gives t its own new character block, so t's pointer must differ from
		// that's.
		Assert.NotEqual(Word(that, 8), Word(t, 8));
		// Assigning a pair to itself keeps its text, because StringAssign reads the source into a
		// managed string before it frees the target's characters.
		assign(t, t);
		Assert.Equal(new[] { "key", "value" }, new[] { Read(t + 4), Read(t + 16) });
	}

	private static void ListsAssigned(Assign assign)
	{
		byte* t = Block(32), that = Block(32);
		// t's list holds 3 strings and that's holds 2, so StringListAssign frees the third string
		// and sets the count to 2.
		string[] before = { "p", "q", "r" }, after = { "x", "y" };
		List(t + 16, before);
		List(that + 16, after);
		Text(that + 4, "key");
		assign(t, that);
		Assert.Equal("key", Read(t + 4));
		// The list starts at +16 and keeps its count at +12 within it, so the count lies at +28.
		Assert.Equal(2, Word(t, 28));
		Assert.Equal(after, new[] { Read(Module1.ListString((otstd.ZStringList*)(t + 16), 0)), Read(Module1.ListString((otstd.ZStringList*)(t + 16), 1)) });
	}

	private static void List(byte* list, string[] texts)
	{
		// A list buffer holds 12-byte ZStrings; both the capacity and the count are set to the
		// number of texts.
		byte* buffer = Block((uint)texts.Length * 12u);
		Set(list, 4, buffer);
		Set(list, 8, (void*)texts.Length);
		Set(list, 12, (void*)texts.Length);
		for (int n = 0; n < texts.Length; n++)
		{
			Text(buffer + n * 12, texts[n]);
		}
	}

	private static void DataAssigned(Assign assign)
	{
		byte* t = Block(20), that = Block(20);
		Text(that + 4, "key");
		// The data value is copied as a plain word.
		Set(that, 16, (void*)0x40);
		assign(t, that);
		Assert.Equal("key", Read(t + 4));
		Assert.Equal(0x40, Word(t, 16));
	}

	[Fact]
	public void KeysAloneOrderAndMatchOrdinally()
	{
		byte* lower = Block(28), upper = Block(28), same = Block(28);
		// Text returns the key's ZString pointer, and adding 1 to a 12-byte ZString* moves to +16,
		// so the value string lands at +16 of the pair.
		Text(Text(lower + 4, "a") + 1, "one");
		Text(Text(upper + 4, "B") + 1, "two");
		Text(Text(same + 4, "a") + 1, "three");
		otstd.ZStringPair* a = (otstd.ZStringPair*)lower, b = (otstd.ZStringPair*)upper, a2 = (otstd.ZStringPair*)same;
		// The comparison is ordinal: "B" (0x42) sorts before "a" (0x61). Only keys are compared,
		// so two pairs with key "a" and different values are equal and neither is less.
		Assert.True(Module1.KeyLess(null, b, a) && !Module1.KeyLess(null, a, b) && !Module1.KeyLess(null, a, a2));
		Assert.True(Module1.PairLess(b, a) && !Module1.PairLess(a, b) && !Module1.PairLess(a, a2));
		Assert.True(Module1.KeyEquals(null, a, a2) && !Module1.KeyEquals(null, a, b));
		Assert.True(Module1.PairEquals(a, a2) && !Module1.PairEquals(a, b));
	}

	[Fact]
	public void StacksGrowKeepingTheirElements()
	{
		Grows((s, n) => (int*)Module1.StringMapStackEnsure((otstd.ZStringMapStackBase*)s, n), (s, n) => (int*)Module1.StringMapStackFromTop((otstd.ZStringMapStack*)s, n),
			(t, that) => Module1.StringMapStackAssign((otstd.ZStringMapStack*)t, (otstd.ZStringMapStack*)that));
		Grows((s, n) => (int*)Module1.ListMapStackEnsure((otstd.ZListMapStackBase*)s, n), (s, n) => (int*)Module1.ListMapStackFromTop((otstd.ZListMapStack*)s, n),
			(t, that) => Module1.ListMapStackAssign((otstd.ZListMapStack*)t, (otstd.ZListMapStack*)that));
		Grows((s, n) => (int*)Module1.DataMapStackEnsure((otstd.ZDataMapStackBase*)s, n), (s, n) => (int*)Module1.DataMapStackFromTop((otstd.ZDataMapStack*)s, n),
			(t, that) => Module1.DataMapStackAssign((otstd.ZDataMapStack*)t, (otstd.ZDataMapStack*)that));
		// A pointer stack has no FromTop or Assign, so only its growth is checked.
		Grows((s, n) => (int*)Module1.PointerStackEnsure((otstd.ZPointerStack*)s, n), null, null);
	}

	private static void Grows(Ensure ensure, FromTop fromTop, Assign assign)
	{
		// A zeroed stack has capacity 0 and count 0; ensuring slot 0 must raise the count to 1.
		byte* stack = Block(16);
		*ensure(stack, 0u) = 0x10;
		Assert.Equal(1, Word(stack, 12));
		// Each growth takes Math.Max(nElement, 2 * capacity) slots and copies the old elements
		// into the larger block, so the earlier values must survive.
		for (uint n = 1u; n < 40u; n++)
		{
			*ensure(stack, n) = 0x10 + (int)n;
		}
		// PointerStackCount reads the same count word at +12 for every stack kind.
		Assert.Equal(40u, Module1.PointerStackCount((otstd.ZPointerStack*)stack));
		Assert.True(Word(stack, 8) >= 40);
		// Slot 39 holds 0x10 + 39 = 0x37.
		Assert.Equal(new[] { 0x10, 0x11, 0x37 }, new[] { *(int*)Word(stack, 4), *ensure(stack, 1u), *ensure(stack, 39u) });
		if (fromTop != null)
		{
			// FromTop counts down from the last element: index 0 gives 0x37 and index 1 gives
			// 0x36.
			Assert.Equal(new[] { 0x37, 0x36 }, new[] { *fromTop(stack, 0u), *fromTop(stack, 1u) });
			byte* copy = Block(16);
			*ensure(copy, 0u) = 0x99;
			// Assigning over a stack of one element copies all 40 elements and the count,
			// overwriting the 0x99.
			assign(copy, stack);
			Assert.Equal(40, Word(copy, 12));
			Assert.Equal(new[] { 0x10, 0x37 }, new[] { *fromTop(copy, 39u), *fromTop(copy, 0u) });
		}
	}

	[Fact]
	public void MetricsAreValidWithCharactersAndCountsTellEmpty()
	{
		byte* metric = Block(16), text = Block(12);
		// A metric whose string at +4 has no characters is invalid, whether checked alone or with
		// a value string.
		Assert.False(Module1.IsValid((otmetrics.ZMetric.ZStringData*)metric));
		Assert.False(Module1.IsValid((otmetrics.ZMetric.ZStringData*)metric, (otstd.ZString*)text));
		Text(metric + 4, "name");
		Text(text, "value");
		Assert.True(Module1.IsValid((otmetrics.ZMetric.ZStringData*)metric));
		Assert.True(Module1.IsValid((otmetrics.ZMetric.ZStringData*)metric, (otstd.ZString*)text));
		// The m, n, o and p variants must report valid for this block, both alone and with a null
		// second argument.
		Assert.True(Module1.IsValid((otmetrics.ZMetric.m*)metric) && Module1.IsValid((otmetrics.ZMetric.n*)metric)
			&& Module1.IsValid((otmetrics.ZMetric.o*)metric) && Module1.IsValid((otmetrics.ZMetric.p*)metric));
		Assert.True(Module1.IsValid((otmetrics.ZMetric.m*)metric, null) && Module1.IsValid((otmetrics.ZMetric.n*)metric, null)
			&& Module1.IsValid((otmetrics.ZMetric.o*)metric, null) && Module1.IsValid((otmetrics.ZMetric.p*)metric, null));
		byte* counted = Block(8);
		// The count of an ei sits at +4: 0 reads as empty and 2 does not.
		Assert.True(Module1.IsEmpty((otstd.ei*)counted));
		Set(counted, 4, (void*)2);
		Assert.False(Module1.IsEmpty((otstd.ei*)counted));
	}
}
