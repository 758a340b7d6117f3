using Xunit;
using static Native;

public unsafe class StdTests
{
	private delegate void Rotate(void* map, void* element, void* parent);

	private delegate int Colour(void* element);

	private delegate int* Ensure(void* stack, uint element);

	private delegate int* FromTop(void* stack, uint index);

	private delegate void Assign(void* t, void* that);

	[Fact]
	public void ToManagedStringCopiesCharactersOrGivesNull()
	{
		Assert.Equal("text", Module1.ToManagedString(Text(Block(12), "text")));
		Assert.Null(Module1.ToManagedString((otstd.ZString*)Block(12)));
	}

	[Fact]
	public void MapsRotateAndColourTheirElements()
	{
		Rotations((m, x, p) => Module1.StringMapRotateLeft((otstd.v*)m, (otstd.v.ZElement*)x, (otstd.v.ZElement*)p),
			(m, y, p) => Module1.StringMapRotateRight((otstd.v*)m, (otstd.v.ZElement*)y, (otstd.v.ZElement*)p),
			element => (int)Module1.StringMapColour(null, (otstd.v.ZElement*)element));
		Rotations((m, x, p) => Module1.ListMapRotateLeft((otstd.ae*)m, (otstd.ae.ZElement*)x, (otstd.ae.ZElement*)p),
			(m, y, p) => Module1.ListMapRotateRight((otstd.ae*)m, (otstd.ae.ZElement*)y, (otstd.ae.ZElement*)p),
			element => (int)Module1.ListMapColour(null, (otstd.ae.ZElement*)element));
		Rotations((m, x, p) => Module1.DataMapRotateLeft((otstd.al*)m, (otstd.al.ZElement*)x, (otstd.al.ZElement*)p),
			(m, y, p) => Module1.DataMapRotateRight((otstd.al*)m, (otstd.al.ZElement*)y, (otstd.al.ZElement*)p),
			element => (int)Module1.DataMapColour(null, (otstd.al.ZElement*)element));
	}

	private static void Rotations(Rotate left, Rotate right, Colour colour)
	{
		byte* map = Block(8), parent = Block(16), x = Block(16), y = Block(16), b = Block(16);
		// x is the root, y its right child and b the left child of y.
		Set(map, 4, x);
		Set(x, 8, y);
		Set(y, 4, b);
		left(map, x, null);
		Assert.Equal(new[] { (int)y, (int)x, (int)b }, new[] { Word(map, 4), Word(y, 4), Word(x, 8) });
		right(map, y, null);
		Assert.Equal(new[] { (int)x, (int)y, (int)b }, new[] { Word(map, 4), Word(x, 8), Word(y, 4) });
		// Below a parent that holds x on its left, the root stays.
		Set(parent, 4, x);
		left(map, x, parent);
		Assert.Equal(new[] { (int)y, (int)x, (int)b, (int)x }, new[] { Word(parent, 4), Word(y, 4), Word(x, 8), Word(map, 4) });
		right(map, y, parent);
		Assert.Equal(new[] { (int)x, (int)y, (int)b, 0 }, new[] { Word(parent, 4), Word(x, 8), Word(y, 4), Word(parent, 8) });
		Assert.Equal((int)otstd.v.EColour.eBlack, colour(null));
		Assert.Equal((int)otstd.v.EColour.eRed, colour(x));
	}

	[Fact]
	public void IteratorsTellTheEndAndTheirValue()
	{
		byte* iterator = Block(12), element = Block(48);
		Assert.True(Module1.StringMapIteratorAtEnd((otstd.v.ZIterator*)iterator) && !Module1.StringMapIteratorValid((otstd.v.ZIterator*)iterator));
		Assert.True(Module1.ListMapIteratorAtEnd((otstd.ae.ZIterator*)iterator) && !Module1.ListMapIteratorValid((otstd.ae.ZIterator*)iterator));
		Assert.True(Module1.DataMapIteratorAtEnd((otstd.al.ZIterator*)iterator) && !Module1.DataMapIteratorValid((otstd.al.ZIterator*)iterator));
		Set(iterator, 8, element);
		Assert.True(!Module1.StringMapIteratorAtEnd((otstd.v.ZIterator*)iterator) && Module1.StringMapIteratorValid((otstd.v.ZIterator*)iterator));
		Assert.True(!Module1.ListMapIteratorAtEnd((otstd.ae.ZIterator*)iterator) && Module1.ListMapIteratorValid((otstd.ae.ZIterator*)iterator));
		Assert.True(!Module1.DataMapIteratorAtEnd((otstd.al.ZIterator*)iterator) && Module1.DataMapIteratorValid((otstd.al.ZIterator*)iterator));
		Assert.True(Module1.StringMapIteratorValue((otstd.v.ZIterator*)iterator) == element + 16);
		Assert.True(Module1.ListMapIteratorValue((otstd.ae.ZIterator*)iterator) == element + 16);
		Assert.True(Module1.DataMapIteratorValue((otstd.al.ZIterator*)iterator) == element + 16);
		byte* outer = Block(16), copy = Block(16);
		Set(outer, 4, (void*)0x10);
		Set(outer, 8, (void*)0x20);
		Set(outer, 12, element);
		Module1.MapIteratorAssign((otstd.s.ZIterator*)copy, (otstd.s.ZIterator*)outer);
		Assert.Equal(new[] { 0, 0x10, 0x20, (int)element }, new[] { Word(copy, 0), Word(copy, 4), Word(copy, 8), Word(copy, 12) });
	}

	[Fact]
	public void PairsAndEntriesCopyKeyAndValue()
	{
		StringsAssigned((t, that) => Module1.StringPairAssign((otstd.x*)t, (otstd.x*)that));
		StringsAssigned((t, that) => Module1.StringEntryAssign((otstd.aq*)t, (otstd.aq*)that));
		ListsAssigned((t, that) => Module1.ListPairAssign((otstd.ag*)t, (otstd.ag*)that));
		ListsAssigned((t, that) => Module1.ListEntryAssign((otstd.au*)t, (otstd.au*)that));
		DataAssigned((t, that) => Module1.DataPairAssign((otstd.an*)t, (otstd.an*)that));
		DataAssigned((t, that) => Module1.DataEntryAssign((otstd.ax*)t, (otstd.ax*)that));
	}

	private static void StringsAssigned(Assign assign)
	{
		byte* t = Block(28), that = Block(28);
		Text(t + 4, "old key");
		Text(that + 4, "key");
		Text(that + 16, "value");
		assign(t, that);
		Assert.Equal(new[] { "key", "value" }, new[] { Read(t + 4), Read(t + 16) });
		Assert.NotEqual(Word(that, 8), Word(t, 8));
		assign(t, t);
		Assert.Equal(new[] { "key", "value" }, new[] { Read(t + 4), Read(t + 16) });
	}

	private static void ListsAssigned(Assign assign)
	{
		byte* t = Block(32), that = Block(32);
		string[] before = { "p", "q", "r" }, after = { "x", "y" };
		List(t + 16, before);
		List(that + 16, after);
		Text(that + 4, "key");
		assign(t, that);
		Assert.Equal("key", Read(t + 4));
		Assert.Equal(2, Word(t, 28));
		Assert.Equal(after, new[] { Read(Module1.ListString((otstd.ac*)(t + 16), 0)), Read(Module1.ListString((otstd.ac*)(t + 16), 1)) });
	}

	private static void List(byte* list, string[] texts)
	{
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
		Set(that, 16, (void*)0x40);
		assign(t, that);
		Assert.Equal("key", Read(t + 4));
		Assert.Equal(0x40, Word(t, 16));
	}

	[Fact]
	public void KeysAloneOrderAndMatchOrdinally()
	{
		byte* lower = Block(28), upper = Block(28), same = Block(28);
		Text(Text(lower + 4, "a") + 1, "one");
		Text(Text(upper + 4, "B") + 1, "two");
		Text(Text(same + 4, "a") + 1, "three");
		otstd.x* a = (otstd.x*)lower, b = (otstd.x*)upper, a2 = (otstd.x*)same;
		Assert.True(Module1.KeyLess(null, b, a) && !Module1.KeyLess(null, a, b) && !Module1.KeyLess(null, a, a2));
		Assert.True(Module1.PairLess(b, a) && !Module1.PairLess(a, b) && !Module1.PairLess(a, a2));
		Assert.True(Module1.KeyEquals(null, a, a2) && !Module1.KeyEquals(null, a, b));
		Assert.True(Module1.PairEquals(a, a2) && !Module1.PairEquals(a, b));
	}

	[Fact]
	public void StacksGrowKeepingTheirElements()
	{
		Grows((s, n) => (int*)Module1.StringMapStackEnsure((otstd.bg*)s, n), (s, n) => (int*)Module1.StringMapStackFromTop((otstd.ba*)s, n),
			(t, that) => Module1.StringMapStackAssign((otstd.ba*)t, (otstd.ba*)that));
		Grows((s, n) => (int*)Module1.ListMapStackEnsure((otstd.bh*)s, n), (s, n) => (int*)Module1.ListMapStackFromTop((otstd.bb*)s, n),
			(t, that) => Module1.ListMapStackAssign((otstd.bb*)t, (otstd.bb*)that));
		Grows((s, n) => (int*)Module1.DataMapStackEnsure((otstd.bi*)s, n), (s, n) => (int*)Module1.DataMapStackFromTop((otstd.bc*)s, n),
			(t, that) => Module1.DataMapStackAssign((otstd.bc*)t, (otstd.bc*)that));
		Grows((s, n) => (int*)Module1.PointerStackEnsure((otstd.dz*)s, n), null, null);
	}

	private static void Grows(Ensure ensure, FromTop fromTop, Assign assign)
	{
		byte* stack = Block(16);
		*ensure(stack, 0u) = 0x10;
		Assert.Equal(1, Word(stack, 12));
		for (uint n = 1u; n < 40u; n++)
		{
			*ensure(stack, n) = 0x10 + (int)n;
		}
		Assert.Equal(40u, Module1.PointerStackCount((otstd.dz*)stack));
		Assert.True(Word(stack, 8) >= 40);
		Assert.Equal(new[] { 0x10, 0x11, 0x37 }, new[] { *(int*)Word(stack, 4), *ensure(stack, 1u), *ensure(stack, 39u) });
		if (fromTop != null)
		{
			Assert.Equal(new[] { 0x37, 0x36 }, new[] { *fromTop(stack, 0u), *fromTop(stack, 1u) });
			byte* copy = Block(16);
			*ensure(copy, 0u) = 0x99;
			assign(copy, stack);
			Assert.Equal(40, Word(copy, 12));
			Assert.Equal(new[] { 0x10, 0x37 }, new[] { *fromTop(copy, 39u), *fromTop(copy, 0u) });
		}
	}

	[Fact]
	public void MetricsAreValidWithCharactersAndCountsTellEmpty()
	{
		byte* metric = Block(16), text = Block(12);
		Assert.False(Module1.IsValid((otmetrics.ZMetric.l*)metric));
		Assert.False(Module1.IsValid((otmetrics.ZMetric.l*)metric, (otstd.ZString*)text));
		Text(metric + 4, "name");
		Text(text, "value");
		Assert.True(Module1.IsValid((otmetrics.ZMetric.l*)metric));
		Assert.True(Module1.IsValid((otmetrics.ZMetric.l*)metric, (otstd.ZString*)text));
		Assert.True(Module1.IsValid((otmetrics.ZMetric.m*)metric) && Module1.IsValid((otmetrics.ZMetric.n*)metric)
			&& Module1.IsValid((otmetrics.ZMetric.o*)metric) && Module1.IsValid((otmetrics.ZMetric.p*)metric));
		Assert.True(Module1.IsValid((otmetrics.ZMetric.m*)metric, null) && Module1.IsValid((otmetrics.ZMetric.n*)metric, null)
			&& Module1.IsValid((otmetrics.ZMetric.o*)metric, null) && Module1.IsValid((otmetrics.ZMetric.p*)metric, null));
		byte* counted = Block(8);
		Assert.True(Module1.IsEmpty((otstd.ei*)counted));
		Set(counted, 4, (void*)2);
		Assert.False(Module1.IsEmpty((otstd.ei*)counted));
	}
}
