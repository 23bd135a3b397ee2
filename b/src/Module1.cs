/*
 * Runtime support for a mixed native and managed module. It holds declarations of Win32, C runtime
 * and ATL entry points, helpers that keep managed objects in native structures through GC handles,
 * factories that build native wrapper objects in unmanaged memory, and the module's load and
 * unload sequence. A native structure holds an 8-byte slot: an Alloc helper fills it with a normal
 * GC handle, a Set helper points that handle at an object, Read and Resolve helpers cast the
 * object back, and a Free helper releases the handle and zeroes the slot. Loading raises
 * DomainCount and runs staged initialisation, recording each stage's message so that a failure
 * reports where it stopped. Unloading runs the exit lists once and shuts down the process part
 * after the last domain.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ATL;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;
using b;

internal partial class Module1
{
  /// <summary>
  /// Set to 1 by the first OnProcessUnload through Interlocked.Exchange, so later unload
  /// notifications return at once; ResetUnloadGuard puts it back to 0.
  /// </summary>
  [FixedAddressValueType]
  internal static int UnloadGuard;
  /// <summary>
  /// InitProgress, ExitProgress, ThreadProgress and DomainProgress are each returned to
  /// Progress.NotStarted by the Reset method of the same name.
  /// </summary>
  [FixedAddressValueType]
  internal static Progress InitProgress;
  [FixedAddressValueType]
  internal static Progress ExitProgress;
  /// <summary>
  /// Set to 1 as the last step of InitializeModule. While it is 0, OnProcessUnload does nothing, so
  /// a load that failed earlier is undone by Cleanup instead.
  /// </summary>
  [FixedAddressValueType]
  internal static int ModuleInitialized;
  [FixedAddressValueType]
  internal static bool HasStarted;
  [FixedAddressValueType]
  internal static Progress ThreadProgress;
  [FixedAddressValueType]
  internal static Progress DomainProgress;
  /// <summary>
  /// Encoded end of the application domain's exit list. Together with __onexitbegin_app_domain it
  /// is set by _initatexit_app_domain and cleared to null by RunExitList when the list runs.
  /// </summary>
  [FixedAddressValueType]
  internal static unsafe void* __onexitend_app_domain;
  /// <summary>
  /// The lock object's GC handle, kept as a raw pointer; null means no lock exists, and
  /// GetLockObject then returns null.
  /// </summary>
  [FixedAddressValueType]
  internal static unsafe void* ManagedHandle;
  /// <summary>
  /// Number of EnsureLockInitialized calls not yet matched by ReleaseLockDepth; when it falls to 0,
  /// the lock's handle is freed. Starting both exit lists raises it to 2, and running both brings
  /// it back to 0.
  /// </summary>
  [FixedAddressValueType]
  internal static int LockDepth;
  /// <summary>
  /// Capacity of the application domain's exit list, counted in entries; it is 32 when the list is
  /// created.
  /// </summary>
  [FixedAddressValueType]
  internal static ulong __exit_list_size_app_domain;
  [FixedAddressValueType]
  internal static unsafe void* __onexitbegin_app_domain;

  /// <summary>
  /// The exit-list pointers are kept in encoded form: anything stored through EncodePointer must be
  /// passed through DecodePointer before it is used as an address.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DllImport("KERNEL32.dll", ExactSpelling = false, EntryPoint = "DecodePointer")]
  [SecurityCritical]
  public static extern unsafe void* DecodePointer([In] void* _Ptr);

  [SecurityCritical]
  [SuppressUnmanagedCodeSecurity]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DllImport("KERNEL32.dll", ExactSpelling = false, EntryPoint = "EncodePointer")]
  public static extern unsafe void* EncodePointer([In] void* _Ptr);

  /// <summary>
  /// Declarations marked MethodImplOptions.Unmanaged without DllImport are not loaded from a system
  /// DLL; their code is native code of this image.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  internal static extern unsafe int InitializeCriticalSectionEx([In, Out] _RTL_CRITICAL_SECTION* p0, [In] uint p1, [In] uint p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  internal static extern unsafe CAtlComModule* ConstructAtlComModule([In] CAtlComModule* p0);

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void TermAtlComModule([In] CAtlComModule* p0);

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void DestroyAtlComModule([In] CAtlComModule* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void* GetProcessHeap();

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void DeleteCriticalSection([In, Out] _RTL_CRITICAL_SECTION* p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void free([In] void* p0);

  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe void* LocalFree([In] void* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe int UnregisterClassW([In] char* p0, [In] HINSTANCE__* p1);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void _CxxThrowException([In] void* p0, [In] _s__ThrowInfo* p1);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe int HeapDestroy([In] void* p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("oleaut32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void SysFreeString([In] char* p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void* HeapAlloc([In] void* p0, [In] uint p1, [In] ulong p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void RaiseException([In] uint p0, [In] uint p1, [In] uint p2, [In] ulong* p3);

  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void* HeapReAlloc([In] void* p0, [In] uint p1, [In] void* p2, [In] ulong p3);

  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int* _errno();

  [SuppressUnmanagedCodeSecurity]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern uint GetLastError();

  [SuppressUnmanagedCodeSecurity]
  internal static unsafe void delete([In] void* p0, [In] ulong p1)
  {
    Marshal.FreeHGlobal(new IntPtr(p0));
  }

  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern void _invalid_parameter_noinfo();

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe ulong HeapSize([In] void* p0, [In] uint p1, [In] void* p2);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe int HeapFree([In] void* p0, [In] uint p1, [In] void* p2);

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void DeleteArray([In] void* p0, [In] ulong p1);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void __CxxUnregisterExceptionObject([In] void* p0, [In] int p1);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern int __CxxQueryExceptionSize();

  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int __CxxDetectRethrow([In] void* p0);

  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int __CxxRegisterExceptionObject([In] void* p0, [In] void* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe int __CxxExceptionFilter([In] void* p0, [In] void* p1, [In] int p2, [In] void* p3);

  /// <summary>
  /// Allocates with Marshal.AllocHGlobal, which throws OutOfMemoryException on failure and does not
  /// zero the memory, so callers construct the object in place before use.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  internal static unsafe void* @new([In] ulong p0)
  {
    return Marshal.AllocHGlobal(new IntPtr((long) p0)).ToPointer();
  }

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe CommandToken* GetCommandToken([In] char* p0);

  [DllImport("oleaut32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe char* SysAllocString([In] char* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void* __RTDynamicCast([In] void* p0, [In] int p1, [In] void* p2, [In] void* p3, [In] int p4);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe void __std_exception_destroy([In] __std_exception_data* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void __std_exception_copy([In] __std_exception_data* p0, [In, Out] __std_exception_data* p1);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe HWND__* GetDlgItem([In] HWND__* p0, [In] int p1);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe HWND__* GetParent([In] HWND__* p0);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe long SendMessageW([In] HWND__* p0, [In] uint p1, [In] ulong p2, [In] long p3);

  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe long GetWindowLongPtrW([In] HWND__* p0, [In] int p1);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe long SetWindowLongPtrW([In] HWND__* p0, [In] int p1, [In] long p2);

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe AtlThunkData_t* AtlThunk_AllocateData();

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void AtlThunk_InitData([In, Out] AtlThunkData_t* p0, [In] void* p1, [In] ulong p2);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern void SetLastError([In] uint p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern uint GetCurrentThreadId();

  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe HWND__* CreateWindowExW([In] uint p0, [In] char* p1, [In] char* p2, [In] uint p3, [In] int p4, [In] int p5, [In] int p6, [In] int p7, [In] HWND__* p8, [In] HMENU__* p9, [In] HINSTANCE__* p10, [In] void* p11);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void LeaveCriticalSection([In] _RTL_CRITICAL_SECTION* p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void EnterCriticalSection([In] _RTL_CRITICAL_SECTION* p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe HICON__* LoadCursorW([In] HINSTANCE__* p0, [In] char* p1);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int GetClassInfoExW([In] HINSTANCE__* p0, [In] char* p1, [In, Out] tagWNDCLASSEXW* p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe ushort RegisterClassExW([In] tagWNDCLASSEXW* p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void* _recalloc([In] void* p0, [In] ulong p1, [In] ulong p2);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe long DefWindowProcW([In] HWND__* p0, [In] uint p1, [In] ulong p2, [In] long p3);

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void AtlThunk_FreeData([In] AtlThunkData_t* p0);

  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe int InvalidateRect([In] HWND__* p0, [In] tagRECT* p1, [In] int p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe int MoveWindow([In] HWND__* p0, [In] int p1, [In] int p2, [In] int p3, [In] int p4, [In] int p5);

  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int GetClientRect([In] HWND__* p0, [In, Out] tagRECT* p1);

  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern int iswprint([In] ushort p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern short GetAsyncKeyState([In] int p0);

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int IsWindowVisible([In] HWND__* p0);

  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe int GetWindowTextW([In] HWND__* p0, [In, Out] char* p1, [In] int p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe HWND__* GetWindow([In] HWND__* p0, [In] uint p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe ulong wcsnlen([In] char* p0, [In] ulong p1);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe int GetClassNameW([In] HWND__* p0, [In, Out] char* p1, [In] int p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe int PostMessageA([In] HWND__* p0, [In] uint p1, [In] ulong p2, [In] long p3);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe IADREnvironment* GetEnvironment();

  /// <summary>
  /// Disposes the managed signature object through the handle at the start of the block, then frees
  /// that handle; the block itself is released afterwards by ReleaseDigitalSignatures.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  internal static unsafe void DestroyDigitalSignaturesInterop([In] DigitalSignaturesInterop* p0)
  {
    Module1.ReadSignatureRef((SignatureRefHandle*) p0).Dispose();
    Module1.FreeSignatureRef((SignatureRefHandle*) p0);
  }

  /// <summary>
  /// Builds the managed side in place: a handle to null is written into the block's first 8 bytes
  /// and then pointed at a new ManagedDigitalSignatureRef made from the title and message strings.
  /// That handle keeps the object alive until DestroyDigitalSignaturesInterop runs.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  internal static unsafe DigitalSignaturesInterop* ConstructDigitalSignaturesInterop([In, Out] DigitalSignaturesInterop* p0, [In] char* p1, [In] char* p2)
  {
    Module1.AllocSignatureRef((SignatureRefHandle*) p0);
    Module1.SetSignatureRef((SignatureRefHandle*) p0, new ManagedDigitalSignatureRef(p1, p2));
    return (DigitalSignaturesInterop*) p0;
  }

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void* _getFiberPtrId();

  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern void _cexit();

  [SuppressUnmanagedCodeSecurity]
  [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern void Sleep([In] uint p0);

  [SuppressUnmanagedCodeSecurity]
  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern void abort();

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  internal static extern void __security_init_cookie();

  [SuppressUnmanagedCodeSecurity]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  internal static extern unsafe int __FrameUnwindFilter([In] _EXCEPTION_POINTERS* p0);

  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void** __current_exception_context();

  [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern void terminate();

  [MethodImpl(MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  [DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
  internal static extern unsafe void** __current_exception();

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern void _Init_thread_wait([In] uint p0);

  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern void _Init_thread_notify();

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  internal static extern void _Init_thread_unlock();

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  internal static extern void _Init_thread_lock();

  /// <summary>
  /// Raises a structured exception with the given code and flags and no argument array.
  /// </summary>
  internal static unsafe void RaiseSehException([In] uint dwExceptionCode, [In] uint dwExceptionFlags)
  {
    Module1.RaiseException(dwExceptionCode, dwExceptionFlags, 0U, (ulong*) null);
  }

  /// <summary>
  /// Stores the HRESULT in the first 4 bytes of the exception object and returns the same pointer.
  /// </summary>
  internal static unsafe CAtlException* InitializeAtlException([In, Out] CAtlException* d, [In] int hr)
  {
    *(int*) d = hr;
    return d;
  }

  internal static unsafe void ClearComCriticalSection([In, Out] CComCriticalSection* d)
  {
  }

  /// <summary>
  /// Initialises the critical section with no spin count and no flags, and turns a failure into an
  /// HRESULT. A positive last error keeps its low 16 bits ORed into 2147942400 (0x80070000), so
  /// error 5 gives 0x80070005. A last error of 0, or one with the top bit set, is returned
  /// unchanged, and success returns 0.
  /// </summary>
  internal static unsafe int GetCriticalSectionHResult([In] CComCriticalSection* d)
  {
    int hr = 0;
    if (Module1.InitializeCriticalSectionEx((_RTL_CRITICAL_SECTION*) d, 0U, 0U) == 0)
    {
      uint lastError = Module1.GetLastError();
      hr = (int) ((int) lastError > 0 ? lastError & (uint) ushort.MaxValue | 2147942400U : lastError);
    }
    return hr;
  }

  internal static unsafe void FreeBstr([In] ComBstrNative* d)
  {
    Module1.SysFreeString(*(char**) d);
  }

  /// <summary>
  /// Adds RunRegisteredExit to the process exit list, which _initatexit_m must already have
  /// created. InitializeDefaultAppDomain registers it just before the string manager is allocated.
  /// </summary>
  internal static unsafe void RegisterExitHandler()
  {
    Module1._atexit_m((delegate*<void>) &Module1.RunRegisteredExit);
  }

  /// <summary>
  /// A plain pointer cast: the manager object is used through its interface at the same address.
  /// </summary>
  internal static unsafe IAtlStringMgr* CastToStringManager([In] CAtlStringMgr* d)
  {
    return (IAtlStringMgr*) d;
  }

  internal static unsafe void* GetStaticInitializerPointer([In] ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* d)
  {
    return (void*) d;
  }

  /// <summary>
  /// Only the memory is allocated here; RunRegisteredExit frees it again at process exit and nulls
  /// StringManager.
  /// </summary>
  internal static unsafe void InitializeStringManager()
  {
    Module1.ConstructStringManager();
  }

  /// <summary>
  /// Throws through ThrowAtlException, which passes the fixed HRESULT -2147024882 to
  /// Marshal.ThrowExceptionForHR.
  /// </summary>
  internal static void ThrowOutOfMemory()
  {
    Module1.ThrowAtlException(-2147024882);
  }

  /// <summary>
  /// Copies characters up to the first zero; a null pointer gives an empty string.
  /// </summary>
  internal static unsafe string WcharToString([In] char* value)
  {
    return new string(value);
  }

  /// <summary>
  /// Allocates the implementation block, constructs it in place and returns it as the public
  /// interface pointer. flag becomes true only after construction returns, so if
  /// ConstructQatBarImpl throws, the finally block frees the block and the exception goes on. On
  /// success, the caller owns the memory.
  /// </summary>
  internal static unsafe DesignReviewQATBar* CreateQATBar()
  {
    DesignReviewQATBarImpl* designReviewQatBarImpl = (DesignReviewQATBarImpl*) Module1.@new((ulong) sizeof (DesignReviewQATBarImpl));
    bool flag = false;
    DesignReviewQATBarImpl* designReviewQatBarImpl1;
    try
    {
      if ((IntPtr) (void*) designReviewQatBarImpl != IntPtr.Zero)
        designReviewQatBarImpl1 = Module1.ConstructQatBarImpl(designReviewQatBarImpl);
      else
        designReviewQatBarImpl1 = (DesignReviewQATBarImpl*) 0L;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) designReviewQatBarImpl, (ulong) sizeof (DesignReviewQATBarImpl));
    }
    return (DesignReviewQATBar*) designReviewQatBarImpl1;
  }

  /// <summary>
  /// Resolve and Read return the same object: the one behind the GC handle stored in the slot's
  /// first 8 bytes, cast to the bridge type. A zeroed slot throws in FromIntPtr, and a handle that
  /// targets another type throws InvalidCastException.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe DesignReviewQATBarBridge ResolveQatBarBridge([In] QatBarBridgeHandle* d)
  {
    return (DesignReviewQATBarBridge) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe DesignReviewQATBarBridge ReadQatBarBridge([In] QatBarBridgeHandle* d)
  {
    return (DesignReviewQATBarBridge) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  /// <summary>
  /// GCHandle is a struct, but setting Target on this copy changes the handle's table entry, so the
  /// value stored in the slot stays valid and need not be rewritten.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe QatBarBridgeHandle* SetQatBarBridge([In, Out] QatBarBridgeHandle* d, [In] DesignReviewQATBarBridge t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  /// <summary>
  /// Frees the handle and zeroes the slot; a second call on the zeroed slot throws, because
  /// FromIntPtr rejects zero.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeQatBarBridge([In, Out] QatBarBridgeHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  /// <summary>
  /// Writes a new normal handle targeting null into the slot without looking at what it held
  /// before, so it belongs on a fresh slot; Set then fills in the target.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe QatBarBridgeHandle* AllocQatBarBridge([In, Out] QatBarBridgeHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  /// <summary>
  /// Same allocate, construct-in-place and free-on-throw sequence as CreateQATBar, here for the
  /// menu browser.
  /// </summary>
  internal static unsafe DesignReviewMenuBrowser* CreateMenuBrowser()
  {
    DesignReviewMenuBrowserImpl* designReviewMenuBrowserImpl = (DesignReviewMenuBrowserImpl*) Module1.@new((ulong) sizeof (DesignReviewMenuBrowserImpl));
    bool flag = false;
    DesignReviewMenuBrowserImpl* designReviewMenuBrowserImpl1;
    try
    {
      if ((IntPtr) (void*) designReviewMenuBrowserImpl != IntPtr.Zero)
        designReviewMenuBrowserImpl1 = Module1.ConstructMenuBrowserImpl(designReviewMenuBrowserImpl);
      else
        designReviewMenuBrowserImpl1 = (DesignReviewMenuBrowserImpl*) 0L;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) designReviewMenuBrowserImpl, (ulong) sizeof (DesignReviewMenuBrowserImpl));
    }
    return (DesignReviewMenuBrowser*) designReviewMenuBrowserImpl1;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe DesignReviewMenuBrowserBridge ReadMenuBrowserBridge([In] MenuBrowserBridgeHandle* d)
  {
    return (DesignReviewMenuBrowserBridge) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe DesignReviewMenuBrowserBridge ResolveMenuBrowserBridge([In] MenuBrowserBridgeHandle* d)
  {
    return (DesignReviewMenuBrowserBridge) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe MenuBrowserBridgeHandle* SetMenuBrowserBridge([In, Out] MenuBrowserBridgeHandle* d, [In] DesignReviewMenuBrowserBridge t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeMenuBrowserBridge([In, Out] MenuBrowserBridgeHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe MenuBrowserBridgeHandle* AllocMenuBrowserBridge([In, Out] MenuBrowserBridgeHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  /// <summary>
  /// Returns the first pointer unchanged; the second is not used.
  /// </summary>
  internal static unsafe IDesignReviewRibbonHost* PassThroughRibbonHost([In] IDesignReviewRibbonHost* A_0, [In] IDesignReviewRibbonHost* A_1)
  {
    return A_0;
  }

  /// <summary>
  /// The handle's native window starts out null, set through the shared base constructor.
  /// </summary>
  internal static unsafe CustomRibbonHandle* InitializeRibbonHandle([In] CustomRibbonHandle* d)
  {
    Module1.ConstructControlHandleBase((ControlHandleBase*) d);
    return d;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeRibbonHwndHandle([In, Out] RibbonHwndHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  /// <summary>
  /// A copy gets its own new handle to the same target instead of sharing r's handle, so the source
  /// and the copy must each be freed once.
  /// </summary>
  [SpecialName]
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe RibbonHwndHandle* CopyRibbonHwndHandle([In, Out] RibbonHwndHandle* d, [In] RibbonHwndHandle* r)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*) r)).Target, GCHandleType.Normal));
    return d;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeRibbonHandle([In, Out] RibbonHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  [SpecialName]
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe RibbonHandle* CopyRibbonHandle([In, Out] RibbonHandle* d, [In] RibbonHandle* r)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*) r)).Target, GCHandleType.Normal));
    return d;
  }

  internal static unsafe char* GetNullCharPointer()
  {
    return (char*) null;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe RibbonHwndSource ReadRibbonHwndSource([In] RibbonHwndHandle* d)
  {
    return (RibbonHwndSource) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe DesignReviewRibbon ReadRibbonHandle([In] RibbonHandle* d)
  {
    return (DesignReviewRibbon) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  /// <summary>
  /// Handles a fixed set of message numbers by passing each one to DefWindowProcW with 8192
  /// subtracted, so 8235 arrives as 43 and 8720 as 528. The result goes to *lResult and 1 is
  /// returned; any other message returns 0 and leaves *lResult untouched.
  /// </summary>
  internal static unsafe int HandleRibbonWindowMessage([In] HWND__* hWnd, [In] uint uMsg, [In] ulong wParam, [In] long lParam, [In] long* lResult)
  {
    switch (uMsg)
    {
      case 8235:
      case 8236:
      case 8237:
      case 8238:
      case 8239:
      case 8249:
      case 8270:
      case 8465:
      case 8468:
      case 8469:
      case 8498:
      case 8499:
      case 8500:
      case 8501:
      case 8502:
      case 8503:
      case 8504:
      case 8720:
        *lResult = Module1.DefWindowProcW(hWnd, uMsg - 8192U, wParam, lParam);
        return 1;
      default:
        return 0;
    }
  }

  internal static unsafe void OnRibbonWindowAttached([In, Out] ControlHandleBase* d, [In] HWND__* hWnd)
  {
  }

  internal static uint NormalizeExStyle([In] uint dwExStyle)
  {
    return dwExStyle;
  }

  /// <summary>
  /// A zero style is replaced by the fixed default 1442840576; any nonzero style is kept as given.
  /// </summary>
  internal static uint DefaultWindowStyle([In] uint dwStyle)
  {
    return dwStyle == 0U ? 1442840576U : dwStyle;
  }

  internal static unsafe void NoopClassRegistration(void* A_0, ushort* A_1)
  {
  }

  /// <summary>
  /// Every message routed here closes the ribbon's open drop-downs; 0 is returned and bHandled is
  /// not written.
  /// </summary>
  internal static unsafe long ProcessRibbonHostMessage([In] CDesignReviewRibbonHost* d, [In] uint uMsg, [In] ulong wParam, [In] long lParam, [In] int* bHandled)
  {
    Module1.UpdateRibbonHost(d);
    return 0;
  }

  /// <summary>
  /// Disables the info center toolbar item at index 2; a toolbar with fewer than three items throws
  /// ArgumentOutOfRangeException.
  /// </summary>
  internal static unsafe long DisableInfoCenterItem([In] CDesignReviewRibbonHost* d, [In] uint uMsg, [In] ulong wParam, [In] long lParam, [In] int* bHandled)
  {
    ((Collection<RibbonItem>) ((ToolBarControl) ComponentManager.InfoCenterToolBar).Source.Items)[2].IsEnabled = false;
    return 0;
  }

  /// <summary>
  /// Works by position in the info center toolbar: indices 2 to 6, 8 to 12 and 16 are disabled, 13
  /// and 14 are hidden, and 0, 1, 7 and 15 are left alone. The toolbar needs at least 17 items;
  /// with fewer, index 16 throws after 2 and 3 have already been disabled.
  /// </summary>
  internal static void DisableRibbonItems()
  {
    ValidatingRibbonItemCollection items = ((ToolBarControl) ComponentManager.InfoCenterToolBar).Source.Items;
    ((Collection<RibbonItem>) items)[2].IsEnabled = false;
    ((Collection<RibbonItem>) items)[3].IsEnabled = false;
    ((Collection<RibbonItem>) items)[16].IsEnabled = false;
    ((Collection<RibbonItem>) items)[5].IsEnabled = false;
    ((Collection<RibbonItem>) items)[6].IsEnabled = false;
    ((Collection<RibbonItem>) items)[4].IsEnabled = false;
    ((Collection<RibbonItem>) items)[8].IsEnabled = false;
    ((Collection<RibbonItem>) items)[9].IsEnabled = false;
    ((Collection<RibbonItem>) items)[10].IsEnabled = false;
    ((Collection<RibbonItem>) items)[11].IsEnabled = false;
    ((Collection<RibbonItem>) items)[12].IsEnabled = false;
    ((Collection<RibbonItem>) items)[13].IsVisible = false;
    ((Collection<RibbonItem>) items)[14].IsVisible = false;
    // The help button is hidden last, so a throw above leaves it visible.
    ComponentManager.HelpButton.IsVisible = false;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe RibbonHwndSource ResolveRibbonHwndSource([In] RibbonHwndHandle* d)
  {
    return (RibbonHwndSource) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe RibbonHwndHandle* SetRibbonHwndSource([In, Out] RibbonHwndHandle* d, [In] RibbonHwndSource t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe RibbonHwndHandle* AllocRibbonHwndHandle([In, Out] RibbonHwndHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe DesignReviewRibbon ResolveRibbonHandle([In] RibbonHandle* d)
  {
    return (DesignReviewRibbon) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe RibbonHandle* SetRibbonHandle([In, Out] RibbonHandle* d, [In] DesignReviewRibbon t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe RibbonHandle* AllocRibbonHandle([In, Out] RibbonHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  /// <summary>
  /// Releases the exit handle's GC handle through the base helper, which also zeroes the slot.
  /// </summary>
  internal static unsafe void ExitShutdownHandle([In, Out] ExitHandle* d)
  {
    Module1.DestroyExitHandleBase((ExitHandleBase*) d);
  }

  internal static unsafe IDesignReviewDigitalSignatures* PassThroughDigitalSignatures([In] IDesignReviewDigitalSignatures* A_0, [In] IDesignReviewDigitalSignatures* A_1)
  {
    return A_0;
  }

  /// <summary>
  /// Each of these methods forwards to the ManagedDigitalSignatureRef behind the GC handle at the
  /// start of the native block and returns its result unchanged.
  /// </summary>
  internal static unsafe int ValidatePackage([In] ManagedDigitalSignature* d, [In] char* zfilename)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).ValidatePackageSignature(zfilename);
  }

  internal static unsafe int ShowExistingCertificate([In] ManagedDigitalSignature* d, [In] HWND__* parentHwnd)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).DisplayExistingCertificate(parentHwnd);
  }

  internal static unsafe int ShowPackageCertificate([In] ManagedDigitalSignature* d, [In] char* zfilename, [In] HWND__* parentHwnd)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).DisplayPackageCertificate(zfilename, parentHwnd);
  }

  internal static unsafe int FetchCertificate([In] ManagedDigitalSignature* d, [In] char* zfilename)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).GetCertificate(zfilename);
  }

  internal static unsafe char* FetchSubjectName([In] ManagedDigitalSignature* d)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).GetSubjectName();
  }

  internal static unsafe int FetchValidationFlag([In] ManagedDigitalSignature* d)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).GetValidationFlag();
  }

  /// <summary>
  /// The boolean crosses to native code as one byte, 1 for true and 0 for false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CertificateExists([In] ManagedDigitalSignature* d)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).CheckCertificateExists();
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsSignatureValid([In] ManagedDigitalSignature* d)
  {
    return Module1.ReadSignatureRef((SignatureRefHandle*) d).GetSignatureValid();
  }

  /// <summary>
  /// The same slot helpers as for the bridges, here holding an AppDomain reference.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe AppDomain ReadAppDomain([In] AppDomainHandle* d)
  {
    return (AppDomain) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe AppDomain ResolveAppDomain([In] AppDomainHandle* d)
  {
    return (AppDomain) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe AppDomainHandle* SetAppDomain([In, Out] AppDomainHandle* d, [In] AppDomain t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeAppDomainHandle([In, Out] AppDomainHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe AppDomainHandle* AllocAppDomainHandle([In, Out] AppDomainHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  [SecuritySafeCritical]
  internal static unsafe ManagedDigitalSignatureRef ReadSignatureRef([In] SignatureRefHandle* d)
  {
    return (ManagedDigitalSignatureRef) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [SecuritySafeCritical]
  internal static unsafe ManagedDigitalSignatureRef ResolveSignatureRef([In] SignatureRefHandle* d)
  {
    return (ManagedDigitalSignatureRef) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe SignatureRefHandle* SetSignatureRef([In, Out] SignatureRefHandle* d, [In] ManagedDigitalSignatureRef t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeSignatureRef([In, Out] SignatureRefHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe SignatureRefHandle* AllocSignatureRef([In, Out] SignatureRefHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  /// <summary>
  /// The interop block is allocated, the managed signature object is attached to it, and the block
  /// is returned as the interface pointer. If construction throws, the finally block frees the
  /// block before the exception goes on.
  /// </summary>
  internal static unsafe IDesignReviewDigitalSignatures* CreateDigitalSignatures([In] char* title, [In] char* msg)
  {
    DigitalSignaturesInterop* digitalSignaturesInterop = (DigitalSignaturesInterop*) Module1.@new((ulong) sizeof (DigitalSignaturesInterop));
    bool flag = false;
    DigitalSignaturesInterop* digitalSignaturesInterop1;
    try
    {
      if ((IntPtr) (void*) digitalSignaturesInterop != IntPtr.Zero)
        digitalSignaturesInterop1 = Module1.ConstructDigitalSignaturesInterop(digitalSignaturesInterop, title, msg);
      else
        digitalSignaturesInterop1 = (DigitalSignaturesInterop*) 0L;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) digitalSignaturesInterop, (ulong) sizeof (DigitalSignaturesInterop));
    }
    return (IDesignReviewDigitalSignatures*) digitalSignaturesInterop1;
  }

  /// <summary>
  /// A null pointer does nothing. The managed object is disposed and its handle freed before the
  /// block is released, because the handle lives inside the block.
  /// </summary>
  internal static unsafe void ReleaseDigitalSignatures([In] IDesignReviewDigitalSignatures* iDigitalSignatures)
  {
    if (!((IntPtr) iDigitalSignatures != IntPtr.Zero))
      return;
    Module1.DestroyDigitalSignaturesInterop((DigitalSignaturesInterop*) iDigitalSignatures);
    Module1.delete((void*) iDigitalSignatures, (ulong) sizeof (DigitalSignaturesInterop));
  }

  /// <summary>
  /// Used when undoing a failed load itself fails: the load's exception and the later one travel
  /// together in one exception. nestedException is null when the later failure was caught by the
  /// untyped catch.
  /// </summary>
  internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
  {
    throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
  }

  internal static void ThrowModuleLoadException(string errorMessage)
  {
    throw new ModuleLoadException(errorMessage);
  }

  internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
  {
    throw new ModuleLoadException(errorMessage, innerException);
  }

  /// <summary>
  /// Adds the handler to the module uninitializer's list; InitializeUninitializer passes
  /// OnProcessUnload here.
  /// </summary>
  internal static void RegisterUninitializeHandler(EventHandler handler)
  {
    ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
  }

  /// <summary>
  /// True unless the recorded reason is 0 or 1; the field's starting value, uint.MaxValue, counts
  /// as true.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool __scrt_is_safe_for_managed_code()
  {
    return Module1.__scrt_native_dllmain_reason > 1U;
  }

  /// <summary>
  /// Ignores the cookie and returns 0; the call only keeps a boxed value reachable until this
  /// point.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe int KeepCookieAlive(void* cookie)
  {
    GC.KeepAlive((object) int.MaxValue);
    return 0;
  }

  /// <summary>
  /// Because NeedsNativeInitialization always returns false, this is true only in the default
  /// domain before InitializeDefaultAppDomain has set DefaultDomainStarted.
  /// </summary>
  [SecuritySafeCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInitializationNeeded()
  {
    return Module1.IsInDefaultDomain() && !Module1.DefaultDomainStarted || Module1.NeedsNativeInitialization() && !Module1.NativeStarted && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsLoaderReady()
  {
    return Module1.LoaderReady;
  }

  /// <summary>
  /// Each Reset method returns its own flag or counter to its starting value and touches no other.
  /// </summary>
  internal static void ResetModuleInitialized()
  {
    Module1.ModuleInitialized = 0;
  }

  internal static void ResetUnloadGuard()
  {
    Module1.UnloadGuard = 0;
  }

  internal static void ResetHasStarted()
  {
    Module1.HasStarted = false;
  }

  internal static void ResetThreadProgress()
  {
    Module1.ThreadProgress = Progress.NotStarted;
  }

  internal static void ResetInitProgress()
  {
    Module1.InitProgress = Progress.NotStarted;
  }

  internal static void ResetDomainProgress()
  {
    Module1.DomainProgress = Progress.NotStarted;
  }

  internal static void ResetExitProgress()
  {
    Module1.ExitProgress = Progress.NotStarted;
  }

  /// <summary>
  /// The message is set before any work, so if the process-wide start throws, LoadCppModule reports
  /// this stage.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe void InitializeDefaultAppDomain([In, Out] LanguageSupport* d)
  {
    Module1.SetErrorMessage((ErrorMessageHandle*) d, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    Module1.InitializeDefaultAppDomain();
  }

  /// <summary>
  /// Registers OnProcessUnload under its own message; this is the last step of InitializeModule
  /// before ModuleInitialized is set.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void InitializeUninitializer([In, Out] LanguageSupport* d)
  {
    Module1.SetErrorMessage((ErrorMessageHandle*) d, "The C++ module failed to load during registration for the unload events.\n");
    Module1.RegisterUninitializeHandler(new EventHandler(Module1.OnProcessUnload));
  }

  [SecurityCritical]
  internal static void RunAppExitCallback()
  {
    Module1._app_exit_callback();
  }

  /// <summary>
  /// Runs the process exit list and then clears the start flags. _cexit runs only when
  /// NativeInitialized was set, and in that case the native startup state also goes back to
  /// uninitialized. The method returns 0 in every case.
  /// </summary>
  [SecurityCritical]
  internal static unsafe int ShutdownNativeRuntime(void* cookie)
  {
    Module1._exit_callback();
    Module1.DefaultDomainStarted = false;
    if (Module1.NativeInitialized)
    {
      Module1._cexit();
      Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
      Module1.NativeInitialized = false;
    }
    Module1.NativeStarted = false;
    return 0;
  }

  /// <summary>
  /// Acts once per load: it returns while ModuleInitialized is 0 or once UnloadGuard is already 1.
  /// It lowers DomainCount and runs this domain's exit list, and only when the count reaches 0 does
  /// it also shut down the process part. Example: two loaded domains give a count of 2; the first
  /// unload leaves 1 and only runs its list, while the second reaches 0 and also calls
  /// ShutdownLastDomain.
  /// </summary>
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [SecurityCritical]
  [PrePrepareMethod]
  internal static void OnProcessUnload(object sender, EventArgs e)
  {
    if (Module1.ModuleInitialized == 0 || Interlocked.Exchange(ref Module1.UnloadGuard, 1) != 0)
      return;
    bool lastDomain = Interlocked.Decrement(ref Module1.DomainCount) == 0;
    Module1.RunAppExitCallback();
    if (!lastDomain)
      return;
    Module1.ShutdownLastDomain();
  }

  /// <summary>
  /// Undoes the DomainCount increment of a failed load with the same steps as OnProcessUnload, but
  /// without its guards. If any step throws, that exception and the load's exception are thrown
  /// together as ModuleLoadExceptionHandlerException.
  /// </summary>
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void Cleanup([In, Out] LanguageSupport* d, [In] Exception innerException)
  {
    try
    {
      bool lastDomain = Interlocked.Decrement(ref Module1.DomainCount) == 0;
      Module1.RunAppExitCallback();
      if (!lastDomain)
        return;
      Module1.ShutdownLastDomain();
    }
    catch (Exception ex)
    {
      Module1.ThrowNestedLoadException(innerException, ex);
    }
    catch
    {
      Module1.ThrowNestedLoadException(innerException, (Exception) null);
    }
  }

  /// <summary>
  /// LanguageSupport starts with the error message slot, so its handle is created and freed in that
  /// slot.
  /// </summary>
  [SecurityCritical]
  internal static unsafe LanguageSupport* AllocLanguageSupportHandle([In, Out] LanguageSupport* d)
  {
    Module1.AllocErrorMessageHandle((ErrorMessageHandle*) d);
    return d;
  }

  [SecurityCritical]
  internal static unsafe void FreeLanguageSupportHandle([In, Out] LanguageSupport* d)
  {
    Module1.FreeErrorMessageHandle((ErrorMessageHandle*) d);
  }

  /// <summary>
  /// Load sequence: set the general message, raise DomainCount, run InitializeModule. On any
  /// exception, the count is undone only if it was raised, and then ModuleLoadException is thrown
  /// with the message of the stage that was running and the caught exception inside it.
  /// </summary>
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void LoadCppModule([In, Out] LanguageSupport* d)
  {
    bool flag1 = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      Module1.SetErrorMessage((ErrorMessageHandle*) d, "The C++ module failed to load.\n");
      RuntimeHelpers.PrepareConstrainedRegions();
      // The empty try with the work in its finally, inside a constrained region, keeps the
      // increment and flag1 together. A thread abort cannot land between them, so Cleanup never
      // undoes a count that was not raised.
      try
      {
      }
      finally
      {
        Interlocked.Increment(ref Module1.DomainCount);
        flag1 = true;
      }
      Module1.InitializeModule(d);
    }
    catch (Exception ex)
    {
      if (flag1)
        Module1.Cleanup(d, ex);
      Module1.ThrowModuleLoadException(Module1.ReadErrorMessage((ErrorMessageHandle*) d), ex);
    }
    catch
    {
      if (flag1)
        Module1.Cleanup(d, (Exception) null);
      Module1.ThrowModuleLoadException(Module1.ReadErrorMessage((ErrorMessageHandle*) d), (Exception) null);
    }
  }

  [SecuritySafeCritical]
  internal static unsafe string ReadErrorMessage([In] ErrorMessageHandle* d)
  {
    return (string) GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Target;
  }

  /// <summary>
  /// Replaces the handle's target in place, so each stage's message overwrites the previous one.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe ErrorMessageHandle* SetErrorMessage([In, Out] ErrorMessageHandle* d, [In] string t)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) d));
    handle.Target = (object) t;
    return d;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeErrorMessageHandle([In, Out] ErrorMessageHandle* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe ErrorMessageHandle* AllocErrorMessageHandle([In, Out] ErrorMessageHandle* d)
  {
    *(long*) d = (long) GCHandle.ToIntPtr(GCHandle.Alloc((object) null, GCHandleType.Normal));
    return d;
  }

  /// <summary>
  /// Returns the handle boxed, or null when no lock handle is stored; callers unbox it to reach the
  /// lock object.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe ValueType ReadManagedHandle()
  {
    return Module1.ManagedHandle == null ? (ValueType) null : (ValueType) GCHandle.FromIntPtr(new IntPtr(Module1.ManagedHandle));
  }

  /// <summary>
  /// Clears the pointer, then stores a fresh handle to value; any handle held before is not freed,
  /// and IncrementLockDepth calls this only when no lock exists.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void StoreManagedHandle(object value)
  {
    Module1.ManagedHandle = (void*) 0L;
    Module1.CreateManagedHandle(value);
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsLockInitialized()
  {
    return Module1.GetLockObject() != null;
  }

  /// <summary>
  /// Creates the lock object on first use and resets the depth to 0 before counting, so the first
  /// call leaves LockDepth at 1.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void IncrementLockDepth()
  {
    if (!Module1.IsLockInitialized())
    {
      Module1.StoreManagedHandle(new object());
      Module1.LockDepth = 0;
    }
    ++Module1.LockDepth;
  }

  /// <summary>
  /// At 0 the lock's handle is freed and ManagedHandle is set to null, so the next
  /// IncrementLockDepth makes a new lock object.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void DecrementLockDepth()
  {
    --Module1.LockDepth;
    if (Module1.LockDepth != 0)
      return;
    Module1.FreeManagedHandle();
  }

  /// <summary>
  /// Enter and Exit assume the lock exists; when it does not, GetLockObject gives null and Monitor
  /// throws ArgumentNullException.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void EnterManagedLock()
  {
    Monitor.Enter(Module1.GetLockObject());
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void ExitManagedLock()
  {
    Monitor.Exit(Module1.GetLockObject());
  }

  /// <summary>
  /// Checks for the lock first and reports whether it entered, so it is usable before the lock
  /// exists or after it has been freed.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryEnterManagedLock()
  {
    bool flag = false;
    if (Module1.IsLockInitialized())
    {
      Module1.EnterManagedLock();
      flag = true;
    }
    return flag;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryExitManagedLock()
  {
    bool flag = false;
    if (Module1.IsLockInitialized())
    {
      Module1.ExitManagedLock();
      flag = true;
    }
    return flag;
  }

  /// <summary>
  /// IncrementLockDepth always leaves a lock in place, so this returns true unless creating the
  /// lock throws. Each call is balanced by one ReleaseLockDepth, which RunExitList makes once per
  /// list.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool EnsureLockInitialized()
  {
    Module1.IncrementLockDepth();
    return Module1.IsLockInitialized();
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void ReleaseLockDepth()
  {
    Module1.DecrementLockDepth();
  }

  /// <summary>
  /// Creates the process exit list: 256 bytes of HGlobal memory, room for 32 eight-byte entries.
  /// The list starts empty because the encoded end equals the encoded start, and _atexit_m doubles
  /// the size once all 32 entries are used. Returns 1 on success and 0 if the lock could not be set
  /// up.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe int _initatexit_m()
  {
    int result = 0;
    if (Module1.EnsureLockInitialized())
    {
      IntPtr hglobal = Marshal.AllocHGlobal(256);
      Module1.ExitListBegin = Module1.EncodePointer(hglobal.ToPointer());
      Module1.ExitListEnd = Module1.ExitListBegin;
      Module1.ExitListSize = 32UL;
      result = 1;
    }
    return result;
  }

  /// <summary>
  /// Same as _initatexit_m for the application domain's list, except that it returns 1 whether or
  /// not the lock was set up.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe int _initatexit_app_domain()
  {
    if (Module1.EnsureLockInitialized())
    {
      IntPtr hglobal = Marshal.AllocHGlobal(256);
      Module1.__onexitbegin_app_domain = Module1.EncodePointer(hglobal.ToPointer());
      Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
      Module1.__exit_list_size_app_domain = 32UL;
    }
    return 1;
  }

  [DebuggerStepThrough]
  internal static ModuleHandle GetThisModuleHandle()
  {
    return typeof (ThisModule).Module.ModuleHandle;
  }

  /// <summary>
  /// Treats the pointer's value as a metadata method token, resolves it in this module and returns
  /// the method's native entry point as a function pointer.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
  {
    return (delegate*<void*>) Module1.GetThisModuleHandle().ResolveMethodHandle((int) (IntPtr) (void*) methodToken).GetFunctionPointer().ToPointer();
  }
}
