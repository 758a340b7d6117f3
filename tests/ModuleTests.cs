/*
 * Exercises the module's start-up and exit machinery. It checks that start-up leaves every stage
 * past Undertake. It checks that the app-domain exit list grows and runs its entries once, last
 * added first, and that a failed cleanup keeps both exceptions. It also checks that roots hold
 * their values, that a metadata token resolves to a callable method, and that the state queries
 * follow the two reason words. Tests that unload run through Native.InChildDomain, so they work on
 * that domain's own copy of the module's statics.
 */
using CrtImplementationDetails;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class ModuleTests
{
	/// <summary>
	/// Records the exit entries in the order they run; in a child domain this list starts empty.
	/// </summary>
	private static readonly List<string> Ran = new List<string>();

	private static void First() => Ran.Add("first");

	private static void Between() => Ran.Add("between");

	private static void Last() => Ran.Add("last");

	private static void Throws() => throw new InvalidOperationException();

	/// <summary>
	/// Counts Flush calls instead of flushing, so a test can see how often _cexit flushed
	/// Console.Out.
	/// </summary>
	private class FlushCounter : StringWriter
	{
		internal int Count;

		public override void Flush() => Count++;
	}

	[Fact]
	public void StartInitializesEveryStage()
	{
		Assert.Equal(1, Module1.Initialized);
		Assert.DoesNotContain(Progress.State.Undertake, new[] { Module1.InitializedVtables, Module1.InitializedNative, Module1.InitializedPerProcess, Module1.InitializedPerAppDomain });
		Assert.False(Module1.NeedsInitialization());
		// RunExitList returns at once on a zero size, so a nonzero size shows that both lists were
		// set up.
		Assert.NotEqual(0u, Module1.__exit_list_size_app_domain);
		Assert.NotEqual(0u, Module1.__exit_list_size);
	}

	[Fact]
	public void UnloadRunsEachExitEntryOnceAndUninitializes() => Native.InChildDomain(Unload);

	private static void Unload()
	{
		var flushes = new FlushCounter();
		Console.SetOut(flushes);
		// More entries than the list starts with, so it grows.
		Module1._atexit_m_appdomain(&First);
		for (int n = 0; n < 40; n++)
		{
			Module1._atexit_m_appdomain(&Between);
		}
		Module1._atexit_m_appdomain(&Last);
		// The second unload must find nothing left: RunExitList resets the size to zero, so 42
		// entries run, not 84, and _cexit flushes only once.
		Module1.DomainUnload(null, EventArgs.Empty);
		Module1.DomainUnload(null, EventArgs.Empty);
		Assert.Equal(42, Ran.Count);
		// RunExitList walks from the end back to the begin, so Last runs first and First runs
		// last.
		Assert.Equal("last", Ran[0]);
		Assert.Equal("first", Ran[41]);
		Assert.False(Module1.PerProcessInitialized || Module1.NativeInitialized || Module1.NativeStartedByModule);
		Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
		Assert.Equal(1, flushes.Count);
	}

	[Fact]
	public void FailedCleanupKeepsBothExceptions() => Native.InChildDomain(FailedCleanup);

	private static void FailedCleanup()
	{
		// The failing entry makes the cleanup's own exit-list run throw. The result must wrap the
		// first exception as InnerException and the entry's InvalidOperationException as
		// NestedException.
		Module1._atexit_m_appdomain(&Throws);
		var first = new Exception("first");
		var thrown = Assert.Throws<ModuleLoadException>(() => Module1.Cleanup(null, first));
		Assert.Same(first, thrown.InnerException);
		Assert.IsType<InvalidOperationException>(thrown.NestedException);
	}

	[Fact]
	public void RootsHoldTheirValues()
	{
		StringRoot root;
		// A constructed StringRoot reads as null, holds the assigned string, and its word is zero
		// after destruction.
		Module1.RootConstruct(&root);
		Assert.Null(Module1.RootGet(&root));
		Module1.RootAssign(&root, "text");
		Assert.Equal("text", Module1.RootGet(&root));
		Module1.RootDestruct(&root);
		Assert.Equal(0, *(int*)&root);
		var value = new object();
		HandleRoot handleRoot;
		// The handle root's word is a GCHandle value. Constructing it with null still gives a
		// handle whose Target is null, whereas a zero word reads back as null.
		Module1.HandleRootConstruct(&handleRoot, value);
		Assert.Same(value, ((GCHandle)Module1.HandleRootGet(&handleRoot)).Target);
		Module1.HandleRootConstruct(&handleRoot, null);
		Assert.Null(((GCHandle)Module1.HandleRootGet(&handleRoot)).Target);
		*(int*)&handleRoot = 0;
		Assert.Null(Module1.HandleRootGet(&handleRoot));
	}

	[Fact]
	public void ResolvedTokenCallsItsMethod()
	{
		// The method's metadata token, cast to a function pointer, must resolve to the method
		// itself, so the call returns the same encoded null.
		int token = typeof(Module1).GetMethod(nameof(Module1._encoded_null)).MetadataToken;
		delegate*<void*> function = Module1.ResolveFunctionPointer((delegate*<void*>)token);
		Assert.Equal((IntPtr)Module1._encoded_null(), (IntPtr)function());
	}

	[Fact]
	public void StateQueriesFollowTheReasons()
	{
		// Each row gives the DllMain reason, the vcclrit reason, and then the expected results of
		// IsInDllMain, IsInProcessAttach, IsInProcessDetach, IsInVcclrit and IsSafeForManagedCode.
		// For example, reason 0 counts as detach and is unsafe, while reason 1 with a vcclrit
		// reason of 0 is attach and safe.
		var cases = new (uint dllmain, uint vcclrit, bool inDllMain, bool attach, bool detach, bool inVcclrit, bool safe)[]
		{
			(0xffffffffu, 0xffffffffu, false, false, false, false, true),
			(0u, 0xffffffffu, true, false, true, false, false),
			(1u, 0xffffffffu, true, true, false, false, false),
			(1u, 0u, true, true, false, true, true),
			(2u, 0xffffffffu, true, false, false, false, true),
		};
		try
		{
			foreach (var c in cases)
			{
				Module1.__native_dllmain_reason = c.dllmain;
				Module1.__native_vcclrit_reason = c.vcclrit;
				Assert.Equal((c.inDllMain, c.attach, c.detach, c.inVcclrit, c.safe),
					(Module1.IsInDllMain(), Module1.IsInProcessAttach(), Module1.IsInProcessDetach(), Module1.IsInVcclrit(), Module1.IsSafeForManagedCode()));
			}
		}
		finally
		{
			// Restores the all-ones words, so later tests see the module outside any DllMain or
			// vcclrit call.
			Module1.__native_dllmain_reason = 0xffffffffu;
			Module1.__native_vcclrit_reason = 0xffffffffu;
		}
	}
}
