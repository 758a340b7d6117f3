/*
 * Drives the load and unload of a mixed native and managed module, and lets managed code reach the
 * native socket, string-container and metrics structures through raw memory. Initialize counts
 * this domain in StartedDomainCount and runs the start-up stages, with a failure message held in a
 * GCHandle-backed string root. On failure it calls Cleanup and then throws that message as a
 * module load exception. DomainUnload and Cleanup undo the count and run the exit callbacks, and
 * only the caller that brings the count to zero tears down the default domain. The remaining
 * helpers read and write native structs at fixed byte offsets, computing every address as a 32-bit
 * int: socket sets, map iterators, key/value pairs, pointer stacks and red-black tree rotations.
 */
using CrtImplementationDetails;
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
	/// FixedAddressValueType keeps each of these static fields at one address for its whole
	/// lifetime, so native code can hold pointers to them.
	/// </summary>
	[FixedAddressValueType]
	internal static int Uninitialized;

	[FixedAddressValueType]
	internal static Progress.State InitializedPerAppDomain;

	[FixedAddressValueType]
	internal static bool IsDefaultDomain;

	[FixedAddressValueType]
	internal static Progress.State InitializedNative;

	/// <summary>
	/// While this is 0, DomainUnload does nothing, and ResetInitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int Initialized;

	[FixedAddressValueType]
	internal static Progress.State InitializedVtables;

	[FixedAddressValueType]
	internal static Progress.State InitializedPerProcess;

	/// <summary>
	/// Slot count of the per-domain exit list. _initatexit_app_domain sets it to 32 along with the
	/// two list pointers below.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static HandleRoot UnloadRoot;

	/// <summary>
	/// Begin and end of the per-domain exit list, stored encoded by _encode_pointer. Equal values
	/// mean the list holds no entries.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void** __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe void** __onexitend_app_domain;

	/// <summary>
	/// Members declared with MethodImplOptions.Unmanaged are implemented in native code, and
	/// SuppressUnmanagedCodeSecurity skips the permission stack walk on each call.
	/// </summary>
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

	/// <summary>
	/// MarshalAs U1 makes the result a one-byte native bool, and the same attribute keeps the other
	/// Psock, Queue and String predicates below at one byte.
	/// </summary>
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

	/// <summary>
	/// Both bool arguments are marshalled as single bytes, matching the one-byte bool returns used
	/// throughout this class.
	/// </summary>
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

	/// <summary>
	/// A reason of 0xffffffff means no DllMain call is in progress, and any other value means code
	/// is running inside one.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInDllMain()
	{
		return __native_dllmain_reason != 0xffffffffu;
	}



	/// <summary>
	/// 1 is the process-attach reason code of the Windows DllMain protocol.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessAttach()
	{
		return __native_dllmain_reason == 1u;
	}



	/// <summary>
	/// 0 is the process-detach reason code of the Windows DllMain protocol.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessDetach()
	{
		return __native_dllmain_reason == 0u;
	}



	/// <summary>
	/// Uses the same 0xffffffff sentinel as IsInDllMain, applied to the vcclrit reason instead.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInVcclrit()
	{
		return __native_vcclrit_reason != 0xffffffffu;
	}



	/// <summary>
	/// True in three cases: outside DllMain, inside a vcclrit call, or inside DllMain for a reason
	/// other than attach (1) or detach (0). Example: with a DllMain reason of 2 and no vcclrit
	/// call, the first two tests are false and the third is true, so the result is true. With
	/// reason 1 and no vcclrit call, all three tests fail and the result is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		return (__native_dllmain_reason == 0xffffffffu)
			|| (__native_vcclrit_reason != 0xffffffffu)
			|| ((__native_dllmain_reason != 1u) && (__native_dllmain_reason != 0u));
	}



	/// <summary>
	/// Ignores the cookie and always returns 0. Its signature matches the other cookie callback,
	/// UninitializeDefaultDomain.
	/// </summary>
	internal static unsafe int DoNothing(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}



	/// <summary>
	/// UninitializeDefaultDomain clears both flags read here and resets __native_startup_state
	/// after _cexit, so a module whose native start-up was torn down reports again that it needs
	/// initialization.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		// Initialization is needed when HasPerProcess() holds and PerProcessInitialized is unset,
		// or when HasNative() holds, NativeInitialized is unset, and native start-up has not begun.
		return (HasPerProcess() && !PerProcessInitialized)
			|| (HasNative() && !NativeInitialized && (__native_startup_state == __enative_startup_state.__uninitialized));
	}



	/// <summary>
	/// Default-domain teardown is needed exactly when DefaultDomainInitialized is set; no other
	/// state is consulted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsUninitialization()
	{
		return DefaultDomainInitialized;
	}



	/// <summary>
	/// Each Reset method puts one status field back to its starting value (0, false or
	/// Progress.State.Undertake) and runs no teardown of its own.
	/// </summary>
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
		// The message is set first, so a failure inside InitializeDefaultDomain() is reported with
		// this text.
		RootAssign((StringRoot*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}



	/// <summary>
	/// The failure text is set before registering, so an exception from RegisterModuleUninitializer
	/// is reported with the unload-registration message. DomainUnload is the EventHandler handed
	/// over.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe void InitializeUninitializer(LanguageSupport* t)
	{
		RootAssign((StringRoot*)t, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}



	/// <summary>
	/// Runs the per-domain exit callbacks only; default-domain state is left to
	/// UninitializeDefaultDomain.
	/// </summary>
	internal static void UninitializeAppDomain()
	{
		_app_exit_callback();
	}



	/// <summary>
	/// The cookie is never read. The process exit callbacks run first, then the per-process flag is
	/// cleared, then the native teardown runs. NativeInitialized is cleared last, so both flags
	/// that NeedsInitialization checks are false afterwards.
	/// </summary>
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
		// While Initialized is 0, this handler returns without touching any count or callback.
		if (Initialized != 0)
		{
			// Exchange writes 1 and returns the old value, so only the first call sees 0 and
			// carries on. A repeated unload event for the same domain returns at once.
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



	/// <summary>
	/// Undoes the StartedDomainCount increment that Initialize made before a start-up failure. An
	/// exception during this unwind is passed to ThrowNestedModuleLoadException with the start-up
	/// failure as its first argument, so both errors reach it. A throw of a non-Exception object
	/// passes null in its place.
	/// </summary>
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
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}



	/// <summary>
	/// Runs the whole start-up inside a constrained region: set the default failure text, count
	/// this domain in StartedDomainCount, then run InitializeStages. On any throw, Cleanup undoes
	/// the count only if the increment happened, and the current text of the string root becomes
	/// the message of the module load exception.
	/// </summary>
	[DebuggerStepThrough(), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void Initialize(LanguageSupport* t)
	{
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// This is the default text. InitializeDefaultAppDomain and InitializeUninitializer
			// write their own text into the same root, so the reported message is the one set last
			// before the failure.
			RootAssign((StringRoot*)t, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// The increment and the flag sit together in the finally of an empty try. That way an
			// asynchronous abort cannot fall between them, and Cleanup then decrements
			// StartedDomainCount only when this call actually incremented it.
			try { } finally
			{
				Interlocked.Increment(ref StartedDomainCount);
				incremented = true;
			}
			// Runs only after the increment, so a failure in any stage reaches the catch blocks
			// with incremented already true.
			InitializeStages(t);
		}
		catch (System.Exception ex)
		{
			if (incremented)
			{
				Cleanup(t, ex);
			}
			// The message is read after Cleanup has run, from the same root that the stages wrote
			// into.
			ThrowModuleLoadException(RootGet((StringRoot*)t), ex);
		}
		catch
		{
			if (incremented)
			{
				Cleanup(t, null);
			}
			ThrowModuleLoadException(RootGet((StringRoot*)t), null);
		}
	}



	/// <summary>
	/// LanguageSupport begins with a StringRoot, so construction and destruction just forward to
	/// that root.
	/// </summary>
	internal static unsafe LanguageSupport* LanguageSupportConstruct(LanguageSupport* t)
	{
		RootConstruct((StringRoot*)t);
		return t;
	}



	internal static unsafe void LanguageSupportDestruct(LanguageSupport* t)
	{
		RootDestruct((StringRoot*)t);
	}



	/// <summary>
	/// Allocates a Normal GCHandle with no target and stores the handle value in the first 4 bytes
	/// of t. This must run before RootAssign or RootGet, which turn those bytes back into the
	/// handle.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe StringRoot* RootConstruct(StringRoot* t)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)t = (int)handle;
		return t;
	}



	/// <summary>
	/// Frees the handle and zeroes the slot. The root must not be used again until RootConstruct
	/// runs again.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe void RootDestruct(StringRoot* t)
	{
		var handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}



	/// <summary>
	/// Replaces the handle's target. The handle is Normal, so the new string stays reachable until
	/// it is replaced or the handle is freed, and the old string can then be collected.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe StringRoot* RootAssign(StringRoot* t, System.String text)
	{
		var handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Target = text;
		return t;
	}



	/// <summary>
	/// Returns null if RootAssign has not run since RootConstruct, because the handle starts with a
	/// null target.
	/// </summary>
	internal static unsafe System.String RootGet(StringRoot* t)
	{
		var handle = (GCHandle)new IntPtr(*(int*)t);
		return (System.String)handle.Target;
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
		// A false result here makes both exit-list initializers skip allocation.
		return HasAtExitLock();
	}



	/// <summary>
	/// Sets up the process-wide exit list. Returns 1 when the list was built and 0 when the at-exit
	/// lock is unavailable; in that case the list fields are left as they were.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe int _initatexit_m()
	{
		int rc = 0;
		if (IsAtExitReady())
		{
			// 32 slots of one pointer each. Begin and end start equal, meaning the list
			// is empty, and the pointers are kept encoded, so readers must pass them through
			// _decode_pointer.
			IntPtr t = Marshal.AllocHGlobal(32 * sizeof(void*));
			__onexitbegin_m = (void**)_encode_pointer(t.ToPointer());
			__onexitend_m = __onexitbegin_m;
			// This counts slots, not bytes: 32 pointers, which is 128 bytes when pointers are 4
			// bytes.
			__exit_list_size = 32u;
			rc = 1;
		}
		return rc;
	}



	/// <summary>
	/// Builds the per-domain exit list the same way as _initatexit_m. It returns 1 both when the
	/// list was built and when the lock was unavailable and nothing was allocated.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe int _initatexit_app_domain()
	{
		if (IsAtExitReady())
		{
			IntPtr t = Marshal.AllocHGlobal(32 * sizeof(void*));
			__onexitbegin_app_domain = (void**)_encode_pointer(t.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}



	/// <summary>
	/// The slot is zeroed first so it starts from the same 0 that HandleRootGet treats as holding
	/// no handle. The value is then stored through HandleRootAssign.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe void HandleRootConstruct(HandleRoot* t, System.Object value)
	{
		*(int*)t = 0;
		HandleRootAssign(t, value);
	}



	/// <summary>
	/// Reads the 32-bit handle value. 0 yields null; any other value yields a boxed GCHandle, which
	/// is why the return type is ValueType. The handle's target is not checked.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe System.ValueType HandleRootGet(HandleRoot* t)
	{
		uint value = (uint)(*(int*)t);
		if (value != 0)
		{
			return GCHandle.FromIntPtr(new IntPtr(value));
		}
		return null;
	}



	/// <summary>
	/// Returns the handle of the module that defines ThisModule; ResolveFunctionPointer resolves
	/// method tokens against it.
	/// </summary>
	[DebuggerStepThrough()]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}



	/// <summary>
	/// The incoming value carries a metadata method token in a function-pointer type, not a
	/// callable address. It is cast to int, resolved to a method handle in this module, and the
	/// method's native entry point is returned as a callable pointer.
	/// </summary>
	[DebuggerStepThrough()]
	internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		return (delegate*<void*>)methodHandle.GetFunctionPointer().ToPointer();
	}



	/// <summary>
	/// Only the count at offset 0 is reset. Old entry bytes stay in memory and are overwritten by
	/// later SocketSetAdd calls.
	/// </summary>
	internal static unsafe void SocketSetClear(psock.psockset_t* set)
	{
		*(int*)set = 0;
	}



	/// <summary>
	/// Set layout as used here: a 4-byte count at offset 0, then 8-byte entries from offset 4, each
	/// holding the socket pointer followed by its user data. The scan compares pointer values only
	/// and stops at the first match. Example: with count 2 it checks offsets 4 and 12 and returns
	/// false if neither holds socket.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SocketSetContains(psock.psockset_t* set, psock.psock_private* socket)
	{
		int index = 0;
		int count = *(int*)set;
		psock.psockset_t* entry = (psock.psockset_t*)((int)set + 4);
		while (index < count)
		{
			if (*(int*)entry == (int)socket)
			{
				return true;
			}
			index++;
			entry = (psock.psockset_t*)((int)entry + 8);
		}
		return false;
	}



	/// <summary>
	/// Appends at offset count*8+4: the socket goes there, the user data 4 bytes later, and then
	/// the count is incremented. Example: with count 3, the socket goes to offset 28, the user data
	/// to 32, and the count becomes 4. No capacity is read, so the caller must know the set has
	/// room. A socket added twice occupies two entries.
	/// </summary>
	internal static unsafe void SocketSetAdd(psock.psockset_t* set, psock.psock_private* socket, void* userdata)
	{
		*(int*)(*(int*)set * 8 + (int)set + 4) = (int)socket;
		*(int*)(*(int*)set * 8 + (int)set + 8) = (int)userdata;
		*(int*)set = *(int*)set + 1;
	}



	/// <summary>
	/// Returns null, not an empty string, when the native string has no character buffer. Otherwise
	/// it copies the characters up to the terminating NUL into a new managed string.
	/// </summary>
	internal static unsafe System.String ToManagedString(otstd.ZString* pString)
	{
		string result = null;
		if (StringChars(pString) != null)
		{
			result = new string(StringChars(pString));
		}
		return result;
	}



	/// <summary>
	/// Each map iterator keeps its current element pointer at offset 8, and 0 means past the end.
	/// For all three map kinds, AtEnd and Valid are exact opposites.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringMapIteratorAtEnd(otstd.ZStringMap.ZIterator* pIterator)
	{
		return *(int*)((int)pIterator + 8) == 0;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringMapIteratorValid(otstd.ZStringMap.ZIterator* pIterator)
	{
		return *(int*)((int)pIterator + 8) != 0;
	}



	/// <summary>
	/// The key/value pair sits 16 bytes into the element, after the child links at 4 and 8 and the
	/// colour at 12. Call this only on a valid iterator: an end iterator would yield address 16.
	/// </summary>
	internal static unsafe otstd.ZStringPair* StringMapIteratorValue(otstd.ZStringMap.ZIterator* pIterator)
	{
		return (otstd.ZStringPair*)((int)((otstd.ZStringMap.ZElement*)(*(int*)((int)pIterator + 8))) + 16);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ListMapIteratorAtEnd(otstd.ZListMap.ZIterator* pIterator)
	{
		return *(int*)((int)pIterator + 8) == 0;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ListMapIteratorValid(otstd.ZListMap.ZIterator* pIterator)
	{
		return *(int*)((int)pIterator + 8) != 0;
	}



	internal static unsafe otstd.ZListPair* ListMapIteratorValue(otstd.ZListMap.ZIterator* pIterator)
	{
		return (otstd.ZListPair*)((int)((otstd.ZListMap.ZElement*)(*(int*)((int)pIterator + 8))) + 16);
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DataMapIteratorAtEnd(otstd.ZDataMap.ZIterator* pIterator)
	{
		return *(int*)((int)pIterator + 8) == 0;
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DataMapIteratorValid(otstd.ZDataMap.ZIterator* pIterator)
	{
		return *(int*)((int)pIterator + 8) != 0;
	}



	internal static unsafe otstd.ZDataPair* DataMapIteratorValue(otstd.ZDataMap.ZIterator* pIterator)
	{
		return (otstd.ZDataPair*)((int)((otstd.ZDataMap.ZElement*)(*(int*)((int)pIterator + 8))) + 16);
	}



	/// <summary>
	/// Self-assignment is skipped. Otherwise both the key (offset 4) and the value (offset 16) are
	/// copied with StringAssign, so both strings in t end equal to those in that.
	/// </summary>
	internal static unsafe otstd.ZStringPair* StringPairAssign(otstd.ZStringPair* t, otstd.ZStringPair* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			StringAssign((otstd.ZString*)((int)t + 16), (otstd.ZString*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* StringPairKey(otstd.ZStringPair* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZString* StringPairValue(otstd.ZStringPair* t)
	{
		return (otstd.ZString*)((int)t + 16);
	}



	internal static unsafe otstd.ZListPair* ListPairAssign(otstd.ZListPair* t, otstd.ZListPair* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			// The key is copied by StringAssign and the value at +16 by StringListAssign.
			StringListAssign((otstd.ZStringList*)((int)t + 16), (otstd.ZStringList*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* ListPairKey(otstd.ZListPair* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZStringList* ListPairValue(otstd.ZListPair* t)
	{
		return (otstd.ZStringList*)((int)t + 16);
	}



	/// <summary>
	/// The key is copied with StringAssign, but the value at offset 16 is copied as a raw 4-byte
	/// pointer. After assignment, both pairs refer to the same stored-data object.
	/// </summary>
	internal static unsafe otstd.ZDataPair* DataPairAssign(otstd.ZDataPair* t, otstd.ZDataPair* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			*(int*)((int)t + 16) = *(int*)((int)that + 16);
		}
		return t;
	}



	internal static unsafe otstd.ZString* DataPairKey(otstd.ZDataPair* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	/// <summary>
	/// Returns the address of the value slot, not the value, so callers can read or replace the
	/// stored pointer in place.
	/// </summary>
	internal static unsafe otmetrics.ZMetric.IStoredData** DataPairValue(otstd.ZDataPair* t)
	{
		return (otmetrics.ZMetric.IStoredData**)((int)t + 16);
	}



	/// <summary>
	/// Every map stack keeps its element count at offset 12 and its buffer pointer at offset 4.
	/// </summary>
	internal static unsafe uint StringMapStackCount(otstd.ZStringMapStackBase* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe uint ListMapStackCount(otstd.ZListMapStackBase* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe uint DataMapStackCount(otstd.ZDataMapStackBase* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	/// <summary>
	/// A null element counts as black, following the red-black rule that empty leaves are black.
	/// Otherwise the colour is read from offset 12 of the element.
	/// </summary>
	internal static unsafe otstd.ZStringMap.EColour StringMapColour(otstd.ZStringMap* __this, otstd.ZStringMap.ZElement* pElement)
	{
		return (pElement != null) ? (otstd.ZStringMap.EColour)(*(int*)((int)pElement + 12)) : otstd.ZStringMap.EColour.eBlack;
	}



	/// <summary>
	/// Left rotation around pX, using the left child link at offset 4 and the right child link at
	/// offset 8. The map's root pointer is at offset 4 of the map. The parent is passed in, not
	/// read from the element, and colours are left unchanged.
	/// </summary>
	internal static unsafe void StringMapRotateLeft(otstd.ZStringMap* __this, otstd.ZStringMap.ZElement* pX, otstd.ZStringMap.ZElement* pXParent)
	{
		// pY is pX's right child and must be non-null. Its left subtree becomes pX's new right
		// subtree.
		var pY = (otstd.ZStringMap.ZElement*)(*(int*)((int)pX + 8));
		*(int*)((int)pX + 8) = *(int*)((int)pY + 4);
		// With no parent, pX was the root, so pY becomes the root. Otherwise pY takes whichever
		// child slot of the parent held pX. Example: if pXParent's left link equals pX, pY is
		// written into that left link.
		if (pXParent == null)
		{
			*(int*)((int)__this + 4) = (int)pY;
		}
		else if ((uint)pX == (uint)(*(int*)((int)pXParent + 4)))
		{
			*(int*)((int)pXParent + 4) = (int)pY;
		}
		else
		{
			*(int*)((int)pXParent + 8) = (int)pY;
		}
		*(int*)((int)pY + 4) = (int)pX;
	}



	/// <summary>
	/// Mirror of the left rotation. pX, the left child of pY, moves up; pX's right subtree becomes
	/// pY's left subtree; pY becomes pX's right child. Here the parent's right slot is tested
	/// first, the reverse of the left rotation.
	/// </summary>
	internal static unsafe void StringMapRotateRight(otstd.ZStringMap* __this, otstd.ZStringMap.ZElement* pY, otstd.ZStringMap.ZElement* pYParent)
	{
		var pX = (otstd.ZStringMap.ZElement*)(*(int*)((int)pY + 4));
		*(int*)((int)pY + 4) = *(int*)((int)pX + 8);
		if (pYParent == null)
		{
			*(int*)((int)__this + 4) = (int)pX;
		}
		else if ((uint)pY == (uint)(*(int*)((int)pYParent + 8)))
		{
			*(int*)((int)pYParent + 8) = (int)pX;
		}
		else
		{
			*(int*)((int)pYParent + 4) = (int)pX;
		}
		*(int*)((int)pX + 8) = (int)pY;
	}



	/// <summary>
	/// Same colour test and rotations as the string map, with the same offsets for links, colour
	/// and root.
	/// </summary>
	internal static unsafe otstd.ZListMap.EColour ListMapColour(otstd.ZListMap* __this, otstd.ZListMap.ZElement* pElement)
	{
		return (pElement != null) ? (otstd.ZListMap.EColour)(*(int*)((int)pElement + 12)) : otstd.ZListMap.EColour.eBlack;
	}



	internal static unsafe void ListMapRotateLeft(otstd.ZListMap* __this, otstd.ZListMap.ZElement* pX, otstd.ZListMap.ZElement* pXParent)
	{
		var pY = (otstd.ZListMap.ZElement*)(*(int*)((int)pX + 8));
		*(int*)((int)pX + 8) = *(int*)((int)pY + 4);
		if (pXParent == null)
		{
			*(int*)((int)__this + 4) = (int)pY;
		}
		else if ((uint)pX == (uint)(*(int*)((int)pXParent + 4)))
		{
			*(int*)((int)pXParent + 4) = (int)pY;
		}
		else
		{
			*(int*)((int)pXParent + 8) = (int)pY;
		}
		*(int*)((int)pY + 4) = (int)pX;
	}



	internal static unsafe void ListMapRotateRight(otstd.ZListMap* __this, otstd.ZListMap.ZElement* pY, otstd.ZListMap.ZElement* pYParent)
	{
		var pX = (otstd.ZListMap.ZElement*)(*(int*)((int)pY + 4));
		*(int*)((int)pY + 4) = *(int*)((int)pX + 8);
		if (pYParent == null)
		{
			*(int*)((int)__this + 4) = (int)pX;
		}
		else if ((uint)pY == (uint)(*(int*)((int)pYParent + 8)))
		{
			*(int*)((int)pYParent + 8) = (int)pX;
		}
		else
		{
			*(int*)((int)pYParent + 4) = (int)pX;
		}
		*(int*)((int)pX + 8) = (int)pY;
	}



	internal static unsafe otstd.ZDataMap.EColour DataMapColour(otstd.ZDataMap* __this, otstd.ZDataMap.ZElement* pElement)
	{
		return (pElement != null) ? (otstd.ZDataMap.EColour)(*(int*)((int)pElement + 12)) : otstd.ZDataMap.EColour.eBlack;
	}



	internal static unsafe void DataMapRotateLeft(otstd.ZDataMap* __this, otstd.ZDataMap.ZElement* pX, otstd.ZDataMap.ZElement* pXParent)
	{
		var pY = (otstd.ZDataMap.ZElement*)(*(int*)((int)pX + 8));
		*(int*)((int)pX + 8) = *(int*)((int)pY + 4);
		if (pXParent == null)
		{
			*(int*)((int)__this + 4) = (int)pY;
		}
		else if ((uint)pX == (uint)(*(int*)((int)pXParent + 4)))
		{
			*(int*)((int)pXParent + 4) = (int)pY;
		}
		else
		{
			*(int*)((int)pXParent + 8) = (int)pY;
		}
		*(int*)((int)pY + 4) = (int)pX;
	}



	internal static unsafe void DataMapRotateRight(otstd.ZDataMap* __this, otstd.ZDataMap.ZElement* pY, otstd.ZDataMap.ZElement* pYParent)
	{
		var pX = (otstd.ZDataMap.ZElement*)(*(int*)((int)pY + 4));
		*(int*)((int)pY + 4) = *(int*)((int)pX + 8);
		if (pYParent == null)
		{
			*(int*)((int)__this + 4) = (int)pX;
		}
		else if ((uint)pY == (uint)(*(int*)((int)pYParent + 8)))
		{
			*(int*)((int)pYParent + 8) = (int)pX;
		}
		else
		{
			*(int*)((int)pYParent + 4) = (int)pX;
		}
		*(int*)((int)pX + 8) = (int)pY;
	}



	/// <summary>
	/// Entries share the pair layout, with the key string at offset 4 and the value at offset 16.
	/// The assign methods follow the same self-check and copy rules as the pair versions.
	/// </summary>
	internal static unsafe otstd.ZStringEntry* StringEntryAssign(otstd.ZStringEntry* t, otstd.ZStringEntry* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			StringAssign((otstd.ZString*)((int)t + 16), (otstd.ZString*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* StringEntryKey(otstd.ZStringEntry* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZString* StringEntryValue(otstd.ZStringEntry* t)
	{
		return (otstd.ZString*)((int)t + 16);
	}



	internal static unsafe otstd.ZListEntry* ListEntryAssign(otstd.ZListEntry* t, otstd.ZListEntry* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			StringListAssign((otstd.ZStringList*)((int)t + 16), (otstd.ZStringList*)((int)that + 16));
		}
		return t;
	}



	internal static unsafe otstd.ZString* ListEntryKey(otstd.ZListEntry* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZStringList* ListEntryValue(otstd.ZListEntry* t)
	{
		return (otstd.ZStringList*)((int)t + 16);
	}



	/// <summary>
	/// As with DataPairAssign, the value pointer is copied, not the object it points to.
	/// </summary>
	internal static unsafe otstd.ZDataEntry* DataEntryAssign(otstd.ZDataEntry* t, otstd.ZDataEntry* that)
	{
		if (t != that)
		{
			StringAssign((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
			*(int*)((int)t + 16) = *(int*)((int)that + 16);
		}
		return t;
	}



	internal static unsafe otstd.ZString* DataEntryKey(otstd.ZDataEntry* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otmetrics.ZMetric.IStoredData** DataEntryValue(otstd.ZDataEntry* t)
	{
		return (otmetrics.ZMetric.IStoredData**)((int)t + 16);
	}



	internal static unsafe otstd.ZStringMapStack* StringMapStackAssign(otstd.ZStringMapStack* t, otstd.ZStringMapStack* that)
	{
		if (t != that)
		{
			// Self-assignment is skipped, so StringMapStackCopy always gets two different stacks.
			StringMapStackCopy((otstd.ZStringMapStackBase*)t, (otstd.ZStringMapStackBase*)that);
		}
		return t;
	}



	/// <summary>
	/// Counts from the top, so index 0 is the last element. The address is buffer + (count - nIndex
	/// - 1) * 4. Example: with count 5, nIndex 0 gives element 4 and nIndex 4 gives element 0.
	/// nIndex must be below the count; nothing here checks it.
	/// </summary>
	internal static unsafe otstd.ZStringMap.ZElement** StringMapStackFromTop(otstd.ZStringMapStack* pStack, uint nIndex)
	{
		return (otstd.ZStringMap.ZElement**)((((*(int*)((int)pStack + 12)) - (int)nIndex) * 4 + *(int*)((int)pStack + 4)) - 4);
	}



	internal static unsafe otstd.ZStringMap.ZElement** StringMapStackEnsure(otstd.ZStringMapStackBase* pStack, uint nElement)
	{
		// The buffer pointer at +4 is read only after StringMapStackResize returns, so any change
		// it makes is picked up. Swapping these two steps would compute the address from the old
		// value.
		StringMapStackResize(pStack, nElement + 1u);
		return (otstd.ZStringMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZListMapStack* ListMapStackAssign(otstd.ZListMapStack* t, otstd.ZListMapStack* that)
	{
		if (t != that)
		{
			ListMapStackCopy((otstd.ZListMapStackBase*)t, (otstd.ZListMapStackBase*)that);
		}
		return t;
	}



	internal static unsafe otstd.ZListMap.ZElement** ListMapStackFromTop(otstd.ZListMapStack* pStack, uint nIndex)
	{
		return (otstd.ZListMap.ZElement**)((((*(int*)((int)pStack + 12)) - (int)nIndex) * 4 + *(int*)((int)pStack + 4)) - 4);
	}



	internal static unsafe otstd.ZListMap.ZElement** ListMapStackEnsure(otstd.ZListMapStackBase* pStack, uint nElement)
	{
		ListMapStackResize(pStack, nElement + 1u);
		return (otstd.ZListMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZDataMapStack* DataMapStackAssign(otstd.ZDataMapStack* t, otstd.ZDataMapStack* that)
	{
		if (t != that)
		{
			DataMapStackCopy((otstd.ZDataMapStackBase*)t, (otstd.ZDataMapStackBase*)that);
		}
		return t;
	}



	internal static unsafe otstd.ZDataMap.ZElement** DataMapStackFromTop(otstd.ZDataMapStack* pStack, uint nIndex)
	{
		return (otstd.ZDataMap.ZElement**)((((*(int*)((int)pStack + 12)) - (int)nIndex) * 4 + *(int*)((int)pStack + 4)) - 4);
	}



	internal static unsafe otstd.ZDataMap.ZElement** DataMapStackEnsure(otstd.ZDataMapStackBase* pStack, uint nElement)
	{
		DataMapStackResize(pStack, nElement + 1u);
		return (otstd.ZDataMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	/// <summary>
	/// Element returns the address of slot nElement without resizing, so nElement must already lie
	/// inside the buffer. Reserve first resizes to nElement + 1, like Ensure. Example: Reserve with
	/// 7 asks for 8 elements and returns buffer + 28.
	/// </summary>
	internal static unsafe otstd.ZStringMap.ZElement** StringMapStackElement(otstd.ZStringMapStackBase* pStack, uint nElement)
	{
		return (otstd.ZStringMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZStringMap.ZElement** StringMapStackReserve(otstd.ZStringMapStackBase* pStack, uint nElement)
	{
		StringMapStackResize(pStack, nElement + 1u);
		return (otstd.ZStringMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZListMap.ZElement** ListMapStackElement(otstd.ZListMapStackBase* pStack, uint nElement)
	{
		return (otstd.ZListMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZListMap.ZElement** ListMapStackReserve(otstd.ZListMapStackBase* pStack, uint nElement)
	{
		ListMapStackResize(pStack, nElement + 1u);
		return (otstd.ZListMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZDataMap.ZElement** DataMapStackElement(otstd.ZDataMapStackBase* pStack, uint nElement)
	{
		return (otstd.ZDataMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZDataMap.ZElement** DataMapStackReserve(otstd.ZDataMapStackBase* pStack, uint nElement)
	{
		DataMapStackResize(pStack, nElement + 1u);
		return (otstd.ZDataMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	/// <summary>
	/// The Const variants compute the same address as the plain Element methods.
	/// </summary>
	internal static unsafe otstd.ZStringMap.ZElement** StringMapStackConstElement(otstd.ZStringMapStackBase* pStack, uint nElement)
	{
		return (otstd.ZStringMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZListMap.ZElement** ListMapStackConstElement(otstd.ZListMapStackBase* pStack, uint nElement)
	{
		return (otstd.ZListMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe otstd.ZDataMap.ZElement** DataMapStackConstElement(otstd.ZDataMapStackBase* pStack, uint nElement)
	{
		return (otstd.ZDataMap.ZElement**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	/// <summary>
	/// A string datum is valid only when its string at offset 4 has a character buffer. The other
	/// single-argument overloads return true unconditionally.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.ZStringData* pThis)
	{
		return StringChars((otstd.ZString*)((int)pThis + 4)) != null;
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



	/// <summary>
	/// Checks the candidate string, not the stored one; pThis is never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(otmetrics.ZMetric.ZStringData* pThis, otstd.ZString* pString)
	{
		return StringChars(pString) != null;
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



	/// <summary>
	/// Only the keys at offset 4 are compared, so two pairs with the same key and different values
	/// are equal here. The comparer argument is never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool KeyEquals(otstd.ZKeyComparer* __this, otstd.ZStringPair* v1, otstd.ZStringPair* v2)
	{
		return StringEquals((otstd.ZString*)((int)v1 + 4), (otstd.ZString*)((int)v2 + 4));
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool KeyLess(otstd.ZKeyComparer* __this, otstd.ZStringPair* v1, otstd.ZStringPair* v2)
	{
		return StringLess((otstd.ZString*)((int)v1 + 4), (otstd.ZString*)((int)v2 + 4));
	}



	/// <summary>
	/// Pointer stacks use the same layout as the map stacks: buffer at offset 4, count at offset 12
	/// and 4-byte slots.
	/// </summary>
	internal static unsafe uint** PointerStackEnsure(otstd.ZPointerStack* pStack, uint nElement)
	{
		PointerStackResize(pStack, nElement + 1u);
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe uint** PointerStackElement(otstd.ZPointerStack* pStack, uint nElement)
	{
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe uint PointerStackCount(otstd.ZPointerStack* pStack)
	{
		return (uint)(*(int*)((int)pStack + 12));
	}



	internal static unsafe uint** PointerStackReserve(otstd.ZPointerStack* pStack, uint nElement)
	{
		PointerStackResize(pStack, nElement + 1u);
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	internal static unsafe uint** PointerStackConstElement(otstd.ZPointerStack* pStack, uint nElement)
	{
		return (uint**)((int)(nElement * 4u) + *(int*)((int)pStack + 4));
	}



	/// <summary>
	/// Key-only comparisons like KeyLess and KeyEquals, but without a comparer argument.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PairLess(otstd.ZStringPair* t, otstd.ZStringPair* that)
	{
		return StringLess((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
	}



	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PairEquals(otstd.ZStringPair* t, otstd.ZStringPair* that)
	{
		return StringEquals((otstd.ZString*)((int)t + 4), (otstd.ZString*)((int)that + 4));
	}



	internal static unsafe otstd.ZString* StringPairConstKey(otstd.ZStringPair* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	internal static unsafe otstd.ZString* StringEntryConstKey(otstd.ZStringEntry* t)
	{
		return (otstd.ZString*)((int)t + 4);
	}



	/// <summary>
	/// A map iterator wraps a string-map iterator at offset 4. Assignment skips self and copies
	/// only that inner iterator.
	/// </summary>
	internal static unsafe otstd.ZMap.ZIterator* MapIteratorAssign(otstd.ZMap.ZIterator* t, otstd.ZMap.ZIterator* that)
	{
		if (t != that)
		{
			StringMapIteratorAssign((otstd.ZStringMap.ZIterator*)((int)t + 4), (otstd.ZStringMap.ZIterator*)((int)that + 4));
		}
		return t;
	}



	/// <summary>
	/// Both accessors return field addresses, offset 4 for the current element and 8 for the stack
	/// pointer, so callers can update the fields in place.
	/// </summary>
	internal static unsafe otstd.ZStringMap.ZElement** TraversalElement(otstd.ZTraversal* t)
	{
		return (otstd.ZStringMap.ZElement**)((int)t + 4);
	}



	internal static unsafe otstd.ZStringMapStack** TraversalStack(otstd.ZTraversal* t)
	{
		return (otstd.ZStringMapStack**)((int)t + 8);
	}



	/// <summary>
	/// Starts the socket library only while no start has succeeded. Offset 4 holds the started
	/// flag, and offset 8 begins a three-slot allocator record that is filled before
	/// PsockInitialise receives its address. A failed start leaves the flag 0, so the next call
	/// tries again; after a success, later calls return true without starting again.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool InitializeSockets(otstd.ZInitializer* t)
	{
		if (*(byte*)((int)t + 4) == 0)
		{
			// The slots at offsets 8, 12 and 16 take the allocate, free and reallocate tokens, in
			// that order.
			var allocator = (psock.allocator_t*)((int)t + 8);
			*(int*)allocator = StdlibAllocateToken;
			*(int*)((int)t + 12) = StdlibFreeToken;
			*(int*)((int)t + 16) = StdlibReallocateToken;
			*(bool*)((int)t + 4) = PsockInitialise(psock.tlspolicy_t.TLSPOLICY_ALLOW, allocator, true);
		}
		return *(bool*)((int)t + 4);
	}



	/// <summary>
	/// The argument is never read; every call returns whatever GetSocketInitializer returns.
	/// </summary>
	internal static unsafe otstd.ZInitializer* GetInitializer(otstd.fh* t)
	{
		return GetSocketInitializer();
	}



	/// <summary>
	/// True when the 4-byte field at offset 4 is zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEmpty(otstd.ei* t)
	{
		return *(int*)((int)t + 4) == 0;
	}
}
