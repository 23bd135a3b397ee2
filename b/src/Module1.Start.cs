using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
  [FixedAddressValueType]
  internal static int DomainCount;
  internal static bool DefaultDomainStarted;
  internal static bool NativeStarted;
  internal static bool NativeInitialized;
  internal static bool LoaderReady;
  internal static __scrt_native_startup_state __scrt_current_native_startup_state;
  internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
  internal static unsafe void* ExitListBegin;
  internal static unsafe void* ExitListEnd;
  internal static ulong ExitListSize;
  internal static unsafe CAtlStringMgr* StringManager;

  // What the loader of a mixed module does when the module loads.
  [ModuleInitializer]
  internal static unsafe void LoadModule()
  {
    LanguageSupport languageSupport;
    Module1.AllocLanguageSupportHandle(&languageSupport);
    try
    {
      Module1.LoadCppModule(&languageSupport);
    }
    finally
    {
      Module1.FreeLanguageSupportHandle(&languageSupport);
    }
  }

  // The start's stages, each under its message: the process part, the domain's exit list, the
  // unload registration.
  internal static unsafe void InitializeModule([In, Out] LanguageSupport* d)
  {
    if (!Module1.DefaultDomainStarted)
      Module1.InitializeDefaultAppDomain(d);
    Module1.SetErrorMessage((ErrorMessageHandle*) d, "The C++ module failed to load during appdomain initialization.\n");
    Module1._initatexit_app_domain();
    Module1.InitializeUninitializer(d);
    Module1.ModuleInitialized = 1;
    Module1.LoaderReady = true;
  }

  // The process part: the process exit list and the module's static initializers.
  internal static void InitializeDefaultAppDomain()
  {
    Module1._initatexit_m();
    Module1.RegisterExitHandler();
    Module1.InitializeStringManager();
    Module1.DefaultDomainStarted = true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInDefaultDomain()
  {
    return AppDomain.CurrentDomain.IsDefaultAppDomain();
  }

  // A C# module has no native initializers to run.
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsNativeInitialization()
  {
    return false;
  }

  internal static unsafe void ShutdownLastDomain()
  {
    Module1.ShutdownNativeRuntime((void*) null);
  }

  // Mono cannot compile code that holds a delegate*<void>*: the lists are void** here.
  internal static unsafe int _atexit_m(delegate*<void> func)
  {
    void** begin = (void**) Module1.DecodePointer(Module1.ExitListBegin);
    void** end = (void**) Module1.DecodePointer(Module1.ExitListEnd);
    ulong count = (ulong) (end - begin);
    if (count == Module1.ExitListSize)
    {
      Module1.ExitListSize *= 2UL;
      begin = (void**) Marshal.ReAllocHGlobal(new IntPtr((void*) begin), new IntPtr((long) Module1.ExitListSize * sizeof (void*))).ToPointer();
      end = begin + count;
      Module1.ExitListBegin = Module1.EncodePointer((void*) begin);
    }
    *end = Module1.EncodePointer((void*) func);
    Module1.ExitListEnd = Module1.EncodePointer((void*) (end + 1));
    return 0;
  }

  internal static unsafe void _app_exit_callback()
  {
    Module1.RunExitList(ref Module1.__onexitbegin_app_domain, ref Module1.__onexitend_app_domain);
  }

  internal static unsafe void _exit_callback()
  {
    Module1.RunExitList(ref Module1.ExitListBegin, ref Module1.ExitListEnd);
  }

  // Runs the list's functions once, the last registered first, frees the list and lets go of the
  // lock its start took.
  internal static unsafe void RunExitList(ref void* begin, ref void* end)
  {
    if ((IntPtr) begin == IntPtr.Zero)
      return;
    void** first = (void**) Module1.DecodePointer(begin);
    void** last = (void**) Module1.DecodePointer(end);
    begin = end = null;
    while (--last >= first)
      ((delegate*<void>) Module1.DecodePointer(*last))();
    Marshal.FreeHGlobal(new IntPtr((void*) first));
    Module1.ReleaseLockDepth();
  }

  // The exit function of the string manager's static initializer.
  internal static unsafe void RunRegisteredExit()
  {
    Module1.delete((void*) Module1.StringManager, (ulong) sizeof (CAtlStringMgr));
    Module1.StringManager = (CAtlStringMgr*) null;
  }

  internal static unsafe void ConstructStringManager()
  {
    Module1.StringManager = (CAtlStringMgr*) Module1.@new((ulong) sizeof (CAtlStringMgr));
  }

  internal static void ThrowAtlException(int hr)
  {
    Marshal.ThrowExceptionForHR(hr);
  }

  internal static object GetLockObject()
  {
    ValueType handle = Module1.ReadManagedHandle();
    return handle == null ? null : ((GCHandle) handle).Target;
  }

  internal static unsafe void CreateManagedHandle(object value)
  {
    Module1.ManagedHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
  }

  internal static unsafe void FreeManagedHandle()
  {
    ((GCHandle) Module1.ReadManagedHandle()).Free();
    Module1.ManagedHandle = (void*) 0L;
  }

  internal static unsafe void DestroyExitHandleBase([In, Out] ExitHandleBase* d)
  {
    GCHandle.FromIntPtr(new IntPtr(*(long*) d)).Free();
    *(long*) d = 0L;
  }
}
