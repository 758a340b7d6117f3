using b;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Runtime.ConstrainedExecution;
internal partial class Module1
{

	/// <summary>
	/// FixedAddressValueType gives each of these statics one fixed address for the life of the
	/// application domain, so native code can hold pointers to them.
	/// </summary>
	[FixedAddressValueType]
	internal static int Uninitialized;

	[FixedAddressValueType]
	internal static Progress.State InitializedPerAppDomain;

	[FixedAddressValueType]
	internal static bool IsDefaultDomain;

	[FixedAddressValueType]
	internal static Progress.State InitializedNative;

	[FixedAddressValueType]
	internal static int Initialized;

	[FixedAddressValueType]
	internal static Progress.State InitializedVtables;

	[FixedAddressValueType]
	internal static Progress.State InitializedPerProcess;

	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static i UnloadRoot;

	[FixedAddressValueType]
	internal static unsafe void** __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe void** __onexitend_app_domain;

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _getFiberPtrId();

	[DllImport("msvcrt.dll", EntryPoint = "_amsg_exit", CallingConvention = CallingConvention.Cdecl, SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[DllImport("kernel32.dll", EntryPoint = "Sleep", CallingConvention = CallingConvention.StdCall, SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static partial void ThrowModuleLoadException(string p0, System.Exception p1);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static partial void ThrowModuleLoadException(string p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static partial void ThrowModuleLoadFailure();

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static partial void ThrowNestedModuleLoadException(System.Exception p0, System.Exception p1);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static partial void RegisterModuleUninitializer(EventHandler p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static partial void _cexit();

	[DllImport("msvcrt.dll", EntryPoint = "?terminate@@YAXXZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static unsafe partial void* _encode_pointer(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static unsafe partial void* _decode_pointer(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static unsafe partial void* _encoded_null();

	[DllImport("msvcrt.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static unsafe partial void* @new(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static unsafe partial void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool PsockParseAddress(psock.ipv4addr_t* p0, char* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern int PsockLastError();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern psock.proxy_t PsockGetProxy();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool PsockGetRandom(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool PsockIsInitialised();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* PsockErrorText();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint PsockRead(psock.psock_private* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint PsockWrite(psock.psock_private* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool PsockIsConnected(psock.psock_private* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool PsockSetHostName(psock.psock_private* p0, char* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool PsockConnect(psock.psock_private* p0, psock.ipv4addr_t* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe psock.psock_private* PsockCreate(psock.protocol_t p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int PsockBind(psock.psock_private* p0, psock.ipv4addr_t* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe psock.err_t PsockGetError(psock.psock_private* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool PsockGetPeer(psock.psock_private* p0, psock.ipv4addr_t* p1, int* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe psock.psock_private* PsockAccept(psock.psock_private* p0, psock.ipv4addr_t* p1, int* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PsockClose(psock.psock_private* p0);

	[DllImport("msvcrt.dll", EntryPoint = "_purecall", CallingConvention = CallingConvention.Cdecl, SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern int _purecall();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otmetrics.ZMetric* MetricConstruct(otmetrics.ZMetric* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* MetricName(otmetrics.ZMetric* p0);

	[DllImport("msvcrt.dll", EntryPoint = "vsprintf_s", CallingConvention = CallingConvention.Cdecl, SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int vsprintf_s(sbyte* p0, uint p1, sbyte* p2, sbyte* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* StringConstruct(otstd.ZString* p0, long p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* StringConstruct(otstd.ZString* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* StringConstruct(otstd.ZString* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* StringConstruct(otstd.ZString* p0, sbyte* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* StringConstruct(otstd.ZString* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void StringDestruct(otstd.ZString* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint StringLength(otstd.ZString* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static unsafe partial otstd.ZString* StringAssign(otstd.ZString* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static unsafe partial char* StringChars(otstd.ZString* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* PoolAllocate(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PoolFree(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* PoolAllocateArray(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PoolFreeArray(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZMemoryPooledObject* PooledObjectCopy(otstd.ZMemoryPooledObject* p0, otstd.ZMemoryPooledObject* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otmetrics.ZQueue* QueueConstruct(otmetrics.ZQueue* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint QueueCount(otmetrics.ZQueue* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void QueueSetCapacity(otmetrics.ZQueue* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void QueueSetInterval(otmetrics.ZQueue* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool QueueAdd(otmetrics.ZQueue* p0, otmetrics.ZMetric* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void QueueDestruct(otmetrics.ZQueue* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void QueueFlush(otmetrics.ZQueue* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void QueueSetProperty(otmetrics.ZQueue* p0, otstd.ZString* p1, otstd.ZString* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void QueueRemoveProperty(otmetrics.ZQueue* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZString* QueueGetProperty(otmetrics.ZQueue* p0, otstd.ZString* p1, otstd.ZString* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void TransmitterDestruct(otmetrics.ITransmitter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otmetrics.ZMetric* MetricConstruct(otmetrics.ZMetric* p0, otmetrics.ZMetric* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otmetrics.ZHttpTransmitter* HttpTransmitterConstruct(otmetrics.ZHttpTransmitter* p0, otnet.ZUrl* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe partial bool StringEquals(otstd.ZString* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe partial bool StringLess(otstd.ZString* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void UrlDestruct(otnet.ZUrl* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otnet.ZUrl* UrlConstruct(otnet.ZUrl* p0, otstd.ZString* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern void ReleaseStdlib();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool SetAllocator(otstd.IAllocator* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe otstd.ZStdlibAllocator* StdlibAllocatorConstruct(otstd.ZStdlibAllocator* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void StdlibAllocatorDestruct(otstd.ZStdlibAllocator* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* StdlibAllocate(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void StdlibFree(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* StdlibReallocate(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe partial bool PsockInitialise(psock.tlspolicy_t p0, psock.allocator_t* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static partial void PsockShutdown();

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInDllMain()
	{
		// Any reason other than all-ones counts as being inside DllMain.
		return (__native_dllmain_reason != 0xffffffffu) ? true : false;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessAttach()
	{
		return ((__native_dllmain_reason == 1u) ? true : false);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessDetach()
	{
		return ((__native_dllmain_reason == 0u) ? true : false);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInVcclrit()
	{
		// Any reason other than all-ones counts as being inside a vcclrit call.
		return (__native_vcclrit_reason != 0xffffffffu) ? true : false;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		// True outside any DllMain call (all-ones reason), inside a vcclrit call, or for any
		// DllMain reason other than 0 and 1.
		return ((__native_dllmain_reason == 0xffffffffu)
			|| (__native_vcclrit_reason != 0xffffffffu)
			|| ((__native_dllmain_reason != 1u) && (__native_dllmain_reason != 0u))) ? true : false;
	}



	internal static unsafe int DoNothing(void* cookie)
	{
		GC.KeepAlive(2147483647);
		return 0;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		// Initialization is needed when HasPerProcess() holds and PerProcessInitialized is unset,
		// or when HasNative() holds, NativeInitialized is unset, and native start-up has not begun.
		return (((HasPerProcess() && !PerProcessInitialized)                || ((HasNative() && !NativeInitialized) && (__native_startup_state == 0)))) ? true : false;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsUninitialization()
	{
		return DefaultDomainInitialized;
	}



	internal static void ResetInitialized()
	{
		Initialized = 0;
	}



	internal static void ResetUninitialized()
	{
		Uninitialized = 0;
	}



	internal static void ResetIsDefaultDomain()
	{
		IsDefaultDomain = false;
	}



	internal static void ResetInitializedVtables()
	{
		// Undertake is the state every Reset method returns its field to.
		InitializedVtables = Progress.State.Undertake;
	}



	internal static void ResetInitializedNative()
	{
		InitializedNative = Progress.State.Undertake;
	}



	internal static void ResetInitializedPerProcess()
	{
		InitializedPerProcess = Progress.State.Undertake;
	}



	internal static void ResetInitializedPerAppDomain()
	{
		InitializedPerAppDomain = Progress.State.Undertake;
	}



	internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* t)
	{
		// The message is set first, so a failure inside InitializeDefaultDomain() is reported with this text.
		RootAssign((e*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}



	[DebuggerStepThrough()]
	internal static unsafe void InitializeUninitializer(LanguageSupport* t)
	{
		// The message is set before registering, so a failure while hooking unload events reports
		// this text.
		RootAssign((e*)t, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}



	internal static void UninitializeAppDomain()
	{
		_app_exit_callback();
	}



	internal static unsafe int UninitializeDefaultDomain(void* cookie)
	{
		_exit_callback();
		PerProcessInitialized = false;
		if (NativeStartedByModule)
		{
			_cexit();
			// _cexit runs only while NativeStartedByModule is set. Clearing it and resetting the
			// startup state keeps a second call from running it again.
			__native_startup_state = __enative_startup_state.__uninitialized;
			NativeStartedByModule = false;
		}
		NativeInitialized = false;
		return 0;
	}



	[PrePrepareMethod(), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, System.EventArgs arguments)
	{
		// Nothing is torn down for a module that never set Initialized.
		if (Initialized != 0)
		{
			// Interlocked.Exchange lets only the first caller through. Repeated or concurrent
			// unload events run the exit callbacks once.
			if (Interlocked.Exchange(ref Uninitialized, 1) == 0)
			{
				// The decrement is taken before the exit callbacks run. Only the thread that
				// brings StartedDomainCount to zero goes on to call UninitializeDefaultDomainIfNeeded().
				bool lastThreadUnloading = Interlocked.Decrement(ref StartedDomainCount) == 0;
				_app_exit_callback();
				if (lastThreadUnloading)
				{
					UninitializeDefaultDomainIfNeeded();
				}
			}
		}
	}



	[DebuggerStepThrough(), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void Cleanup(LanguageSupport* t, System.Exception innerException)
	{
		try
		{
			bool lastThreadUnloading = Interlocked.Decrement(ref StartedDomainCount) == 0;
			UninitializeAppDomain();
			if (lastThreadUnloading)
			{
				UninitializeDefaultDomainIfNeeded();
			}
		}
		catch (System.Exception ex)
		{
			// A failure during cleanup is reported together with the failure that caused it, so
			// neither is lost.
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}



	[DebuggerStepThrough(), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void Initialize(LanguageSupport* t)
	{
		bool isUnloading = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The message is set before any work, so whatever fails below is reported by
			// ThrowModuleLoadException through RootGet.
			RootAssign((e*)t, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// The increment and the flag sit together in the finally of an empty try. That way an
			// asynchronous abort cannot fall between them, and Cleanup then decrements StartedDomainCount only
			// when this call actually incremented it.
			try { } finally
			{
				Interlocked.Increment(ref StartedDomainCount);
				isUnloading = true;
			}
			InitializeStages(t);
		}
		catch (System.Exception ex)
		{
			// Undoes the increment only if it happened. The original exception is still rethrown
			// as a module load failure afterwards.
			if (isUnloading)
			{
				Cleanup(t, ex);
			}
			ThrowModuleLoadException(RootGet((e*)t), ex);
		}
		catch
		{
			if (isUnloading)
			{
				Cleanup(t, null);
			}
			ThrowModuleLoadException(RootGet((e*)t), null);
		}
	}



	internal static unsafe LanguageSupport* LanguageSupportConstruct(LanguageSupport* t)
	{
		RootConstruct((e*)t);
		return t;
	}



	internal static unsafe void LanguageSupportDestruct(LanguageSupport* t)
	{
		RootDestruct((e*)t);
	}



	[DebuggerStepThrough()]
	internal static unsafe e* RootConstruct(e* t)
	{
		// The int value of a GCHandle is kept in the first four bytes of native memory, which
		// keeps a managed string reachable from there. The handle starts with a null target, so
		// RootGet before any RootAssign returns null.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)t = (int)handle;
		return t;
	}



	[DebuggerStepThrough()]
	internal static unsafe void RootDestruct(e* t)
	{
		var handle = new IntPtr(*(int*)t);
		var gCHandle = (GCHandle)handle;
		// Each RootConstruct needs exactly one RootDestruct, which frees the handle and zeroes the
		// slot.
		gCHandle.Free();
		*(int*)t = 0;
	}



	[DebuggerStepThrough()]
	internal static unsafe e* RootAssign(e* t, System.String text)
	{
		var handle = new IntPtr(*(int*)t);
		var gCHandle = (GCHandle)handle;
		// Only the target changes; the handle itself and its stored value stay the same.
		gCHandle.Target = text;
		return t;
	}



	internal static unsafe System.String RootGet(e* t)
	{
		var handle = new IntPtr(*(int*)t);
		var gCHandle = (GCHandle)handle;
		return (System.String)gCHandle.Target;
	}



	internal static unsafe void RegisterAppDomainExit()
	{
		// The address of ShutdownSockets is registered on the per-domain exit list.
		_atexit_m_appdomain(&ShutdownSockets);
	}



	[DebuggerStepThrough()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsAtExitReady()
	{
		// CreateAtExitLock() is called at most once per check, and the result is re-read from
		// HasAtExitLock() afterwards.
		if (!HasAtExitLock())
		{
			CreateAtExitLock();
		}
		return HasAtExitLock();
	}



	[DebuggerStepThrough()]
	internal static unsafe int _initatexit_m()
	{
		bool retval = true;
		int rc = 0;
		if (IsAtExitReady() == retval)
		{
			// 32 slots of one pointer each. Begin and end start equal, meaning the list
			// is empty, and the pointers are kept encoded, so readers must pass them through
			// _decode_pointer.
			IntPtr t = Marshal.AllocHGlobal(32 * sizeof(void*));
			__onexitbegin_m = (void**)_encode_pointer(t.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32u;
			rc = 1;
		}
		// Returns 1 only when IsAtExitReady succeeded, and 0 otherwise.
		return rc;
	}



	[DebuggerStepThrough()]
	internal static unsafe int _initatexit_app_domain()
	{
		bool retval = true;
		if (IsAtExitReady() == retval)
		{
			IntPtr t = Marshal.AllocHGlobal(32 * sizeof(void*));
			__onexitbegin_app_domain = (void**)_encode_pointer(t.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		// Unlike _initatexit_m, this returns 1 even when the list was not allocated.
		return 1;
	}



	[DebuggerStepThrough()]
	internal static unsafe void HandleRootConstruct(i* t, System.Object value)
	{
		*(int*)t = 0;
		HandleRootAssign(t, value);
	}



	[DebuggerStepThrough()]
	internal static unsafe System.ValueType HandleRootGet(i* t)
	{
		// A stored 0 means no handle and yields null. Otherwise the GCHandle is returned boxed.
		uint num = (uint)(*(int*)t);
		if (num != 0)
		{
			var handle = new IntPtr(num);
			return (System.ValueType)GCHandle.FromIntPtr(handle);
		}
		return null;
	}



	[DebuggerStepThrough()]
	internal static ModuleHandle GetModuleHandle()
	{
		// Tokens passed to ResolveFunctionPointer are resolved in the module that defines
		// ThisModule.
		return typeof(ThisModule).Module.ModuleHandle;
	}



	[DebuggerStepThrough()]
	internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer;
		RuntimeMethodHandle methodHandle;
		ModuleHandle moduleHandle = GetModuleHandle();
		// The argument carries a metadata token, not an address. It is resolved against this
		// module to obtain the real entry point.
		methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}



	internal static unsafe void SocketSetClear(psock.psockset_t* set)
	{
		*(int*)set = 0;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SocketSetContains(psock.psockset_t* set, psock.psock_private* socket)
	{
		int num = 0;
		// Only the socket word of each 8-byte entry is compared, and the first match wins. An
		// empty set (count 0) always returns false.
		int num2 = *(int*)set;
		psock.psockset_t* ptr = (psock.psockset_t*)((int)set + 4);
		while (num < num2)
		{
			if (*(int*)ptr == (int)socket)
			{
				return true;
			}
			num++;
			ptr = (psock.psockset_t*)((int)ptr + 8);
		}
		return false;
	}



	/// <summary>
	/// Layout: an int count at offset 0, then 8-byte entries holding the socket at +0 and the user
	/// data at +4, starting at offset 4. With count 2 the new socket goes to byte 20 and the user
	/// data to byte 24. No duplicate check is made, so one socket can be added twice.
	/// </summary>
	internal static unsafe void SocketSetAdd(psock.psockset_t* set, psock.psock_private* socket, void* userdata)
	{
		*(int*)(*(int*)set * 8 + (int)set + 4) = (int)socket;
		*(int*)(*(int*)set * 8 + (int)set + 8) = (int)userdata;
		*(int*)set = *(int*)set + 1;
	}



	internal static unsafe System.String ToManagedString(otstd.ZString* pString)
	{
		string result = null;
		// A null character buffer gives a null result, not an empty string. The copy stops at the
		// first NUL.
		if (StringChars(pString) != null)
		{
			result = new string(StringChars(pString));
		}
		return result;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringMapIteratorAtEnd(otstd.v.ZIterator* pIterator)
	{
		// The element pointer at +8 is zero past the last element. AtEnd and Valid always give
		// opposite answers.
		return (*(int*)((int)pIterator + 8) == 0) ? true : false;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringMapIteratorValid(otstd.v.ZIterator* pIterator)
	{
		return (*(int*)((int)pIterator + 8) == 0) ? false : true;
	}



	internal static unsafe otstd.x* StringMapIteratorValue(otstd.v.ZIterator* pIterator)
	{
		// The stored value starts 16 bytes into the element, after the links at +4 and +8 and the
		// colour at +12.
		return (otstd.x*)((int)((otstd.v.ZElement*)(*(int*)((int)pIterator + 8))) + 16);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ListMapIteratorAtEnd(otstd.ae.ZIterator* pIterator)
	{
		return (*(int*)((int)pIterator + 8) == 0) ? true : false;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ListMapIteratorValid(otstd.ae.ZIterator* pIterator)
	{
		return (*(int*)((int)pIterator + 8) == 0) ? false : true;
	}



	internal static unsafe otstd.ag* ListMapIteratorValue(otstd.ae.ZIterator* pIterator)
	{
		return (otstd.ag*)((int)((otstd.ae.ZElement*)(*(int*)((int)pIterator + 8))) + 16);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DataMapIteratorAtEnd(otstd.al.ZIterator* pIterator)
	{
		return (*(int*)((int)pIterator + 8) == 0) ? true : false;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DataMapIteratorValid(otstd.al.ZIterator* pIterator)
	{
		return (*(int*)((int)pIterator + 8) == 0) ? false : true;
	}



	internal static unsafe otstd.an* DataMapIteratorValue(otstd.al.ZIterator* pIterator)
	{
		return (otstd.an*)((int)((otstd.al.ZElement*)(*(int*)((int)pIterator + 8))) + 16);
	}



	internal static unsafe otstd.x* StringPairAssign(otstd.x* t, otstd.x* that)
	{
		if (t != that)
		{
			// Self-assignment is skipped, so StringAssign never gets the same string on both
			// sides. The key is at +4 and the value at +16.
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			StringAssign((otstd.ZString*)((int)t + 16), (otstd.ZString*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* StringPairKey(otstd.x* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZString* StringPairValue(otstd.x* t)
	{
		return (otstd.ZString*)((int)t + 16);
	}



	internal static unsafe otstd.ag* ListPairAssign(otstd.ag* t, otstd.ag* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			// The key is copied by StringAssign and the value at +16 by StringListAssign.
			StringListAssign((otstd.ac*)((int)t + 16), (otstd.ac*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* ListPairKey(otstd.ag* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ac* ListPairValue(otstd.ag* t)
	{
		return (otstd.ac*)((int)t + 16);
	}



	internal static unsafe otstd.an* DataPairAssign(otstd.an* t, otstd.an* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			*(int*)((int)t + 16) = *(int*)((int)that + 16);
		}
		return t;
	}



	internal static unsafe otstd.ZString* DataPairKey(otstd.an* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otmetrics.ZMetric.IStoredData** DataPairValue(otstd.an* t)
	{
		return (otmetrics.ZMetric.IStoredData**)((int)t + 16);
	}



	internal static unsafe uint StringMapStackCount(otstd.bg* pStack)
	{
		// The element count is kept at +12, next to the buffer pointer at +4.
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe uint ListMapStackCount(otstd.bh* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe uint DataMapStackCount(otstd.bi* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe otstd.v.EColour StringMapColour(otstd.v* __this, otstd.v.ZElement* pElement)
	{
		// A null element counts as black, so missing children need no special case in the colour
		// checks.
		return (pElement != null) ? (otstd.v.EColour)(*(int*)((int)pElement + 12)) : otstd.v.EColour.eBlack;
	}



	internal static unsafe void StringMapRotateLeft(otstd.v* __this, otstd.v.ZElement* pX, otstd.v.ZElement* pXParent)
	{
		// Elements hold no parent link, so the caller supplies pXParent, with null meaning pX is
		// the root at __this + 4. Links are left at +4 and right at +8, and pX must have a right
		// child. Afterwards pY takes pX's place and pX becomes pY's left child.
		var pY = (otstd.v.ZElement*)(*(int*)((int)pX + 8));
		*(int*)((int)pX + 8) = *(int*)((int)pY + 4);
		if (pXParent == null)
		{
			*(int*)((int)__this + 4) = (int)pY;
		}
		else if ((uint)((uint)pX) == (uint)(*(int*)((int)pXParent + 4)))
		{
			*(int*)((int)pXParent + 4) = (int)pY;
		}
		else
		{
			*(int*)((int)pXParent + 8) = (int)pY;
		}
		*(int*)((int)pY + 4) = (int)pX;
	}



	internal static unsafe void StringMapRotateRight(otstd.v* __this, otstd.v.ZElement* pY, otstd.v.ZElement* pYParent)
	{
		// Mirror of the left rotation. pY must have a left child, which becomes the subtree root
		// with pY as its right child.
		var pX = (otstd.v.ZElement*)(*(int*)((int)pY + 4));
		*(int*)((int)pY + 4) = *(int*)((int)pX + 8);
		if (pYParent == null)
		{
			*(int*)((int)__this + 4) = (int)pX;
		}
		else if ((uint)((uint)pY) == (uint)(*(int*)((int)pYParent + 8)))
		{
			*(int*)((int)pYParent + 8) = (int)pX;
		}
		else
		{
			*(int*)((int)pYParent + 4) = (int)pX;
		}
		*(int*)((int)pX + 8) = (int)pY;
	}



	internal static unsafe otstd.ae.EColour ListMapColour(otstd.ae* __this, otstd.ae.ZElement* pElement)
	{
		return (pElement != null) ? (otstd.ae.EColour)(*(int*)((int)pElement + 12)) : otstd.ae.EColour.eBlack;
	}



	internal static unsafe void ListMapRotateLeft(otstd.ae* __this, otstd.ae.ZElement* pX, otstd.ae.ZElement* pXParent)
	{
		var pY = (otstd.ae.ZElement*)(*(int*)((int)pX + 8));
		*(int*)((int)pX + 8) = *(int*)((int)pY + 4);
		if (pXParent == null)
		{
			*(int*)((int)__this + 4) = (int)pY;
		}
		else if ((uint)((uint)pX) == (uint)(*(int*)((int)pXParent + 4)))
		{
			*(int*)((int)pXParent + 4) = (int)pY;
		}
		else
		{
			*(int*)((int)pXParent + 8) = (int)pY;
		}
		*(int*)((int)pY + 4) = (int)pX;
	}



	internal static unsafe void ListMapRotateRight(otstd.ae* __this, otstd.ae.ZElement* pY, otstd.ae.ZElement* pYParent)
	{
		var pX = (otstd.ae.ZElement*)(*(int*)((int)pY + 4));
		*(int*)((int)pY + 4) = *(int*)((int)pX + 8);
		if (pYParent == null)
		{
			*(int*)((int)__this + 4) = (int)pX;
		}
		else if ((uint)((uint)pY) == (uint)(*(int*)((int)pYParent + 8)))
		{
			*(int*)((int)pYParent + 8) = (int)pX;
		}
		else
		{
			*(int*)((int)pYParent + 4) = (int)pX;
		}
		*(int*)((int)pX + 8) = (int)pY;
	}



	internal static unsafe otstd.al.EColour DataMapColour(otstd.al* __this, otstd.al.ZElement* pElement)
	{
		return (pElement != null) ? (otstd.al.EColour)(*(int*)((int)pElement + 12)) : otstd.al.EColour.eBlack;
	}



	internal static unsafe void DataMapRotateLeft(otstd.al* __this, otstd.al.ZElement* pX, otstd.al.ZElement* pXParent)
	{
		var pY = (otstd.al.ZElement*)(*(int*)((int)pX + 8));
		*(int*)((int)pX + 8) = *(int*)((int)pY + 4);
		if (pXParent == null)
		{
			*(int*)((int)__this + 4) = (int)pY;
		}
		else if ((uint)((uint)pX) == (uint)(*(int*)((int)pXParent + 4)))
		{
			*(int*)((int)pXParent + 4) = (int)pY;
		}
		else
		{
			*(int*)((int)pXParent + 8) = (int)pY;
		}
		*(int*)((int)pY + 4) = (int)pX;
	}



	internal static unsafe void DataMapRotateRight(otstd.al* __this, otstd.al.ZElement* pY, otstd.al.ZElement* pYParent)
	{
		var pX = (otstd.al.ZElement*)(*(int*)((int)pY + 4));
		*(int*)((int)pY + 4) = *(int*)((int)pX + 8);
		if (pYParent == null)
		{
			*(int*)((int)__this + 4) = (int)pX;
		}
		else if ((uint)((uint)pY) == (uint)(*(int*)((int)pYParent + 8)))
		{
			*(int*)((int)pYParent + 8) = (int)pX;
		}
		else
		{
			*(int*)((int)pYParent + 4) = (int)pX;
		}
		*(int*)((int)pX + 8) = (int)pY;
	}



	internal static unsafe otstd.aq* StringEntryAssign(otstd.aq* t, otstd.aq* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			StringAssign((otstd.ZString*)((int)t + 16), (otstd.ZString*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* StringEntryKey(otstd.aq* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZString* StringEntryValue(otstd.aq* t)
	{
		return (otstd.ZString*)((int)t + 16);
	}



	internal static unsafe otstd.au* ListEntryAssign(otstd.au* t, otstd.au* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			StringListAssign((otstd.ac*)((int)t + 16), (otstd.ac*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* ListEntryKey(otstd.au* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ac* ListEntryValue(otstd.au* t)
	{
		return (otstd.ac*)((int)t + 16);
	}



	internal static unsafe otstd.ax* DataEntryAssign(otstd.ax* t, otstd.ax* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			*(int*)((int)t + 16) = *(int*)((int)that + 16);
		}
		return t;
	}



	internal static unsafe otstd.ZString* DataEntryKey(otstd.ax* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otmetrics.ZMetric.IStoredData** DataEntryValue(otstd.ax* t)
	{
		return (otmetrics.ZMetric.IStoredData**)((int)t + 16);
	}



	internal static unsafe otstd.ba* StringMapStackAssign(otstd.ba* t, otstd.ba* that)
	{
		if (t != that)
		{
			// Self-assignment is skipped, so StringMapStackCopy always gets two different stacks.
			StringMapStackCopy((otstd.bg*)t, (otstd.bg*)that);
		}
		return t;
	}



	internal static unsafe otstd.v.ZElement** StringMapStackFromTop(otstd.ba* pStack, uint nIndex)
	{
		// Index 0 is the top: the slot is (count - nIndex - 1) from the buffer at +4, with count
		// at +12. For example, count 5 and nIndex 0 gives slot 4, which is byte offset 16.
		return (otstd.v.ZElement**)((((*(int*)((int)pStack + 12)) - (int)nIndex) * 4 + *(int*)((int)pStack + 4)) - 4);
	}



	internal static unsafe otstd.v.ZElement** StringMapStackEnsure(otstd.bg* pStack, uint nElement)
	{
		// The buffer pointer at +4 is read only after StringMapStackResize returns, so any change
		// it makes is picked up. Swapping these two steps would compute the address from the old value.
		StringMapStackResize(pStack, nElement + 1u);
		return (otstd.v.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.bb* ListMapStackAssign(otstd.bb* t, otstd.bb* that)
	{
		if (t != that)
		{
			ListMapStackCopy((otstd.bh*)t, (otstd.bh*)that);
		}
		return t;
	}



	internal static unsafe otstd.ae.ZElement** ListMapStackFromTop(otstd.bb* pStack, uint nIndex)
	{
		return (otstd.ae.ZElement**)((((*(int*)((int)pStack + 12)) - (int)nIndex) * 4 + *(int*)((int)pStack + 4)) - 4);
	}



	internal static unsafe otstd.ae.ZElement** ListMapStackEnsure(otstd.bh* pStack, uint nElement)
	{
		ListMapStackResize(pStack, nElement + 1u);
		return (otstd.ae.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.bc* DataMapStackAssign(otstd.bc* t, otstd.bc* that)
	{
		if (t != that)
		{
			DataMapStackCopy((otstd.bi*)t, (otstd.bi*)that);
		}
		return t;
	}



	internal static unsafe otstd.al.ZElement** DataMapStackFromTop(otstd.bc* pStack, uint nIndex)
	{
		return (otstd.al.ZElement**)((((*(int*)((int)pStack + 12)) - (int)nIndex) * 4 + *(int*)((int)pStack + 4)) - 4);
	}



	internal static unsafe otstd.al.ZElement** DataMapStackEnsure(otstd.bi* pStack, uint nElement)
	{
		DataMapStackResize(pStack, nElement + 1u);
		return (otstd.al.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.v.ZElement** StringMapStackElement(otstd.bg* pStack, uint nElement)
	{
		// No growth happens here, so nElement must already lie within the buffer.
		return (otstd.v.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.v.ZElement** StringMapStackReserve(otstd.bg* pStack, uint nElement)
	{
		StringMapStackResize(pStack, nElement + 1u);
		return (otstd.v.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ae.ZElement** ListMapStackElement(otstd.bh* pStack, uint nElement)
	{
		return (otstd.ae.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ae.ZElement** ListMapStackReserve(otstd.bh* pStack, uint nElement)
	{
		ListMapStackResize(pStack, nElement + 1u);
		return (otstd.ae.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.al.ZElement** DataMapStackElement(otstd.bi* pStack, uint nElement)
	{
		return (otstd.al.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.al.ZElement** DataMapStackReserve(otstd.bi* pStack, uint nElement)
	{
		DataMapStackResize(pStack, nElement + 1u);
		return (otstd.al.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.v.ZElement** StringMapStackConstElement(otstd.bg* pStack, uint nElement)
	{
		return (otstd.v.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ae.ZElement** ListMapStackConstElement(otstd.bh* pStack, uint nElement)
	{
		return (otstd.ae.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.al.ZElement** DataMapStackConstElement(otstd.bi* pStack, uint nElement)
	{
		return (otstd.al.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.l* pThis)
	{
		// Valid only when the string at +4 has a character buffer. The other metric kinds shown
		// here always report valid.
		return (StringChars((otstd.ZString*)((int)pThis + 4)) == null) ? false : true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.m* pThis)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.n* pThis)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.o* pThis)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.p* pThis)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.l* pThis, otstd.ZString* pString)
	{
		// The candidate string is checked the same way: a null character buffer is rejected.
		return (StringChars(pString) == null) ? false : true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.m* pThis, void* value)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.n* pThis, void* value)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.o* pThis, void* value)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.p* pThis, void* value)
	{
		return true;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool KeyEquals(otstd.z* __this, otstd.x* v1, otstd.x* v2)
	{
		// Only keys are compared. Entries with equal keys but different values count as equal.
		return StringEquals((otstd.ZString*)((int)v1 + 4), (otstd.ZString*)((int)v2 + 4));
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool KeyLess(otstd.z* __this, otstd.x* v1, otstd.x* v2)
	{
		return StringLess((otstd.ZString*)((int)v1 + 4), (otstd.ZString*)((int)v2 + 4));
	}



	internal static unsafe uint** PointerStackEnsure(otstd.dz* pStack, uint nElement)
	{
		PointerStackResize(pStack, nElement + 1u);
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe uint** PointerStackElement(otstd.dz* pStack, uint nElement)
	{
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe uint PointerStackCount(otstd.dz* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe uint** PointerStackReserve(otstd.dz* pStack, uint nElement)
	{
		PointerStackResize(pStack, nElement + 1u);
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe uint** PointerStackConstElement(otstd.dz* pStack, uint nElement)
	{
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PairLess(otstd.x* t, otstd.x* that)
	{
		// Ordering uses the key alone, just as KeyLess does.
		return StringLess((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PairEquals(otstd.x* t, otstd.x* that)
	{
		return StringEquals((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
	}



	internal static unsafe otstd.ZString* StringPairConstKey(otstd.x* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZString* StringEntryConstKey(otstd.aq* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.s.ZIterator* MapIteratorAssign(otstd.s.ZIterator* t, otstd.s.ZIterator* that)
	{
		if (t != that)
		{
			// Only the inner iterator at +4 is copied, and self-assignment is skipped.
			StringMapIteratorAssign((otstd.v.ZIterator*)((int)t + 4), (otstd.v.ZIterator*)((int)that + 4));
		}
		return t;
	}



	internal static unsafe otstd.v.ZElement** TraversalElement(otstd.bd* t)
	{
		// The current element is at +4 and the ancestor stack pointer at +8.
		return (otstd.v.ZElement**)((int)t + 4);
	}



	internal static unsafe otstd.ba** TraversalStack(otstd.bd* t)
	{
		return (otstd.ba**)((int)t + 8);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool InitializeSockets(otstd.ZInitializer* t)
	{
		// The byte at +4 caches success, so the library is set up at most once. After a failed
		// attempt it stays false, so the next call tries again.
		if (*(byte*)((int)t + 4) == 0)
		{
			// The three words at +8, +12 and +16 are filled in before the call, because their
			// address (t + 8) is passed to PsockInitialise as the allocator.
			var psockNew = (otstd.ZInitializer*)((int)t + 8);
			*(int*)psockNew = StdlibAllocateToken;
			*(int*)((int)t + 12) = StdlibFreeToken;
			*(int*)((int)t + 16) = StdlibReallocateToken;
			*(bool*)((int)t + 4) = PsockInitialise(psock.tlspolicy_t.TLSPOLICY_ALLOW, (psock.allocator_t*)psockNew, true);
		}
		return *(bool*)((int)t + 4);
	}



	internal static unsafe otstd.ZInitializer* GetInitializer(otstd.fh* t)
	{
		return GetSocketInitializer();
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEmpty(otstd.ei* t)
	{
		// The count is the int at +4, and zero means empty.
		return ((*(int*)((int)t + 4)) == 0) ? true : false;
	}
}
