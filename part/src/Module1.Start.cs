using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static bool DefaultDomainStarted;
	internal static bool NativeStarted;
	internal static bool NativeInitialized;
	internal static bool LoaderReady;
	internal static int DomainCount;	// domains holding the module
	// The process exit list: begin, end (encoded), capacity. Typed void*: Mono 6.8 aborts on a
	// field of a pointer-to-function-pointer type.
	internal static unsafe void* ExitListBegin;
	internal static unsafe void* ExitListEnd;
	internal static ulong ExitListSize;
	internal static unsafe AdHideableDialogSettingsDictionary* HideableDialogDictionary;
	internal static __scrt_native_startup_state __scrt_current_native_startup_state;
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

	// What the loader of a mixed module does when the module loads.
	[ModuleInitializer]
	internal static unsafe void LoadModule()
	{
		LanguageSupport languageSupport;
		ConstructLanguageSupport(&languageSupport);
		try
		{
			InitializeLanguageSupport(&languageSupport);
		}
		finally
		{
			DestructLanguageSupport(&languageSupport);
		}
	}

	// The start's stages, each under its message: the default domain's part, the domain's exit
	// list, the unload registration.
	internal static unsafe void InitializeModule(LanguageSupport* t)
	{
		if (!DefaultDomainStarted)
		{
			InitializeDefaultAppDomain(t);
		}
		SetErrorMessage((ErrorMessageHandle*)t, "The C++ module failed to load during appdomain initialization.\n");
		_initatexit_app_domain();
		InitializeUninitializer(t);
		moduleInitialized = 1;
		LoaderReady = true;
	}

	// The default domain's part: the process-wide exit list.
	internal static void InitializeDefaultAppDomain()
	{
		_initatexit_m();
		DefaultDomainStarted = true;
	}

	internal static bool IsInDefaultDomain()
	{
		return AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	// A C# module has no native initializers to run.
	internal static bool NeedsNativeInitialization()
	{
		return false;
	}

	internal static unsafe void ShutdownLastDomain()
	{
		NativeExitCallback(null);
	}

	internal static unsafe void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList(ref ExitListBegin, ref ExitListEnd);
	}

	// Runs the list's functions once, the last registered first, frees the list and lets go of the
	// lock its start took.
	internal static unsafe void RunExitList(ref void* begin, ref void* end)
	{
		if (begin == null)
		{
			return;
		}
		void** first = (void**) DecodePointer(begin);
		void** last = (void**) DecodePointer(end);
		begin = end = null;
		while (--last >= first)
		{
			((delegate*<void>) DecodePointer(*last))();
		}
		Marshal.FreeHGlobal(new IntPtr(first));
		ReleaseLock();
	}

	internal static object GetLockObject()
	{
		ValueType handle = GetLockHandle();
		return handle == null ? null : ((GCHandle) handle).Target;
	}

	internal static unsafe void CreateManagedHandle(object value)
	{
		lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe void FreeManagedHandle()
	{
		((GCHandle) GetLockHandle()).Free();
		lockHandle = null;
	}
}
