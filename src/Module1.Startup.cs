using CrtImplementationDetails;
using System;
using System.Runtime.InteropServices;
using System.Threading;
internal partial class Module1
{

	/// <summary>
	/// The module start: the runtime runs it when the module is first used.
	/// </summary>
	static unsafe Module1()
	{
		LanguageSupport languageSupport;
		LanguageSupportConstruct(&languageSupport);
		try
		{
			Initialize(&languageSupport);
		}
		finally
		{
			LanguageSupportDestruct(&languageSupport);
		}
	}



	// The parts of the module that are initialized. NativeStartedByModule: this module ran the
	// native start-up, so it runs _cexit.
	internal static bool PerProcessInitialized;

	internal static bool NativeInitialized;

	internal static bool NativeStartedByModule;

	internal static bool DefaultDomainInitialized;

	// The domains in which the module is started.
	internal static int StartedDomainCount;

	internal static __enative_startup_state __native_startup_state;

	// All-ones outside any DllMain or vcclrit call.
	internal static uint __native_dllmain_reason = 0xffffffffu;

	internal static uint __native_vcclrit_reason = 0xffffffffu;

	// Size, encoded begin and encoded end of the per-process exit list.
	internal static uint __exit_list_size;

	internal static unsafe void** __onexitbegin_m;

	internal static unsafe void** __onexitend_m;

	/// <summary>
	/// Guards both exit lists; null until CreateAtExitLock() creates it.
	/// </summary>
	internal static object AtExitLock;

	internal static unsafe void InitializeStages(LanguageSupport* t)
	{
		IsDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
		// The module has no vtables to fix up.
		InitializedVtables = Progress.State.Started;
		InitializedVtables = Progress.State.Completed;
		InitializedNative = Progress.State.Started;
		InitializedPerProcess = Progress.State.Started;
		if (NeedsInitialization())
		{
			InitializeDefaultAppDomain(t);
		}
		InitializedNative = Progress.State.Completed;
		InitializedPerProcess = Progress.State.Completed;
		InitializedPerAppDomain = Progress.State.Started;
		_initatexit_app_domain();
		InitializedPerAppDomain = Progress.State.Completed;
		Initialized = 1;
		InitializeUninitializer(t);
	}



	internal static void InitializeDefaultDomain()
	{
		if (HasNative() && !NativeInitialized)
		{
			// The module has no native initializers of its own to run.
			__native_startup_state = __enative_startup_state.__initializing;
			__native_startup_state = __enative_startup_state.__initialized;
			NativeStartedByModule = true;
			NativeInitialized = true;
		}
		if (HasPerProcess() && !PerProcessInitialized)
		{
			_initatexit_m();
			PerProcessInitialized = true;
		}
		DefaultDomainInitialized = true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasPerProcess()
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNative()
	{
		return true;
	}



	internal static unsafe void UninitializeDefaultDomainIfNeeded()
	{
		if (NeedsUninitialization())
		{
			DefaultDomainInitialized = false;
			UninitializeDefaultDomain(null);
		}
	}



	internal static void CreateAtExitLock()
	{
		Interlocked.CompareExchange(ref AtExitLock, new object(), null);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasAtExitLock()
	{
		return AtExitLock != null;
	}



	internal static unsafe void HandleRootAssign(HandleRoot* t, System.Object value)
	{
		*(int*)t = (int)(IntPtr)GCHandle.Alloc(value);
	}



	/// <summary>
	/// Adds an encoded entry to the app-domain exit list, doubling the list when it is full.
	/// </summary>
	internal static unsafe void _atexit_m_appdomain(delegate*<void> func)
	{
		lock (AtExitLock)
		{
			var begin = (void**)_decode_pointer(__onexitbegin_app_domain);
			var end = (void**)_decode_pointer(__onexitend_app_domain);
			uint count = (uint)(end - begin);
			if (count == __exit_list_size_app_domain)
			{
				__exit_list_size_app_domain = Math.Max(2u * count, 32u);
				begin = (void**)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(__exit_list_size_app_domain * sizeof(void*))).ToPointer();
				end = begin + count;
				__onexitbegin_app_domain = (void**)_encode_pointer(begin);
			}
			*end = _encode_pointer(func);
			__onexitend_app_domain = (void**)_encode_pointer(end + 1);
		}
	}



	internal static unsafe void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain);
	}



	internal static unsafe void _exit_callback()
	{
		RunExitList(ref __onexitbegin_m, ref __onexitend_m, ref __exit_list_size);
	}



	/// <summary>
	/// Runs the entries of an exit list, last added first, each once, then frees the list.
	/// </summary>
	internal static unsafe void RunExitList(ref void** encodedBegin, ref void** encodedEnd, ref uint size)
	{
		if (size == 0u)
		{
			return;
		}
		var begin = (void**)_decode_pointer(encodedBegin);
		var end = (void**)_decode_pointer(encodedEnd);
		try
		{
			while (--end >= begin)
			{
				((delegate*<void>)_decode_pointer(*end))();
			}
		}
		finally
		{
			encodedBegin = (void**)_encoded_null();
			encodedEnd = encodedBegin;
			size = 0u;
			Marshal.FreeHGlobal((IntPtr)begin);
		}
	}



	public static partial void ThrowModuleLoadException(string p0, System.Exception p1)
	{
		throw new ModuleLoadException(p0, p1);
	}



	public static partial void ThrowModuleLoadException(string p0)
	{
		throw new ModuleLoadException(p0, null);
	}



	public static partial void ThrowModuleLoadFailure()
	{
		throw new ModuleLoadException("The C++ module failed to load.\n", null);
	}



	public static partial void ThrowNestedModuleLoadException(System.Exception p0, System.Exception p1)
	{
		throw new ModuleLoadException("The C++ module failed to load, and the cleanup after that failure failed as well.\n", p0) { NestedException = p1 };
	}



	public static partial void RegisterModuleUninitializer(EventHandler p0)
	{
		AppDomain.CurrentDomain.DomainUnload += p0;
		AppDomain.CurrentDomain.ProcessExit += p0;
	}
}
