/*
 * Connects native callers to the managed task-dialog and hideable-dialog-settings objects, and
 * keeps the module's load, unload and at-exit bookkeeping. Each native wrapper struct holds one
 * 8-byte slot at offset 0. For task dialogs that slot holds the address of an unmanaged
 * implementation block; for the dictionary, verification-handler, active-dialog and error-message
 * handles it holds a GCHandle IntPtr. The wrapper methods read that slot and forward to the
 * matching Imp or Dictionary method, and GCHandle slots must go through Init, then Assign or Get,
 * then Free, which zeroes the slot. Module loading runs through InitializeLanguageSupport, which
 * counts the domain and records an error message for each stage, while DomainUnload and
 * NativeExitCallback undo that work; a reference-counted Monitor lock and encoded at-exit lists
 * are set up by _initatexit_m and _initatexit_app_domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using b;

internal partial class Module1
{
	#region Fields

	/// <summary>
	/// Set to 1 by the first DomainUnload through Interlocked.Exchange, so teardown runs at most
	/// once until ResetUninitializeStarted puts it back to 0. FixedAddressValueType keeps this
	/// static at a fixed address.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitializeStarted;

	/// <summary>
	/// Progress markers for the separate initialization stages; the Reset methods below return each
	/// one to Progress.NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress vtablesProgress;

	[FixedAddressValueType]
	internal static Progress nativeProgress;

	/// <summary>
	/// DomainUnload does nothing while this is 0; ResetModuleInitialized clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleInitialized;

	[FixedAddressValueType]
	internal static bool initializedFlag;

	[FixedAddressValueType]
	internal static Progress processProgress;

	[FixedAddressValueType]
	internal static Progress appDomainProgress;

	/// <summary>
	/// End of the app-domain exit list, stored encoded; it equals __onexitbegin_app_domain while
	/// the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* __onexitend_app_domain;

	/// <summary>
	/// IntPtr of the GCHandle that holds the Monitor lock object, or null when no lock exists;
	/// GetLockHandle tests it against null before converting it.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockHandle;

	/// <summary>
	/// Counts InitializeLock calls not yet matched by ReleaseLock; AddLockRef restarts it at 0 when
	/// it creates a new lock object, and RemoveLockRef frees the handle when it reaches 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;

	/// <summary>
	/// Capacity recorded for the app-domain exit list; _initatexit_app_domain sets it to 32
	/// alongside a 256-byte allocation.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, holding the EncodePointer result rather than the raw
	/// address, so DecodePointer has to be applied before it is used as a pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* __onexitbegin_app_domain;

	#endregion

	#region Methods

	/// <summary>
	/// DecodePointer reverses EncodePointer; the exit-list begin pointers below are stored only in
	/// encoded form.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* DecodePointer(void* _Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public static extern unsafe void* EncodePointer(void* _Ptr);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe void delete(void* p0, ulong p1)
	{
		Marshal.FreeHGlobal(new IntPtr(p0));
	}

	/// <summary>
	/// Allocates from the unmanaged heap through Marshal.AllocHGlobal; the ulong size is cast to
	/// long for the IntPtr.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe void* @new(ulong p0)
	{
		return Marshal.AllocHGlobal(new IntPtr((long) p0)).ToPointer();
	}

	/// <summary>
	/// Returns null when the icon cannot be loaded; each caller in this file checks for that before
	/// using the handle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe HICON__* LoadIconW(HINSTANCE__* p0, char *p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void reportError(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void deleteArray(void* p0, ulong p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data *p0);

	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __std_exception_copy(__std_exception_data *p0, __std_exception_data *p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void _CxxThrowException(void *p0, _s__ThrowInfo *p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetVersionExW(_OSVERSIONINFOW *p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe long SendMessageW(HWND__ *p0, uint p1, ulong p2, long p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int wcsncpy_s(char *p0, ulong p1, char *p2, ulong p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* newArray(ulong p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HWND__* GetParent(HWND__ *p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetWindowLongW(HWND__ *p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe HINSTANCE__* LoadLibraryW(char *p0);

	[DllImport("vcruntime140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void *p0, int p1);

	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void *p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("vcruntime140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void *p0, void *p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void *p0, void *p1, int p2, void *p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void deleteArray(void *p0);

	[DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _cexit();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS *p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void** __current_exception_context();

	[DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("vcruntime140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void** __current_exception();

	/// <summary>
	/// Creates the shared settings dictionary on first use through EnsureHideableDialogSettings and
	/// returns the same cached pointer on later calls.
	/// </summary>
	internal static unsafe AdHideableDialogSettingsDictionary* GetHideableDialogSettings()
	{
		return EnsureHideableDialogSettings();
	}

	internal static unsafe int SetDefaultWindowTitle(char *pszTitle)
	{
		return ApplyDefaultWindowTitle(pszTitle);
	}

	/// <summary>
	/// Loads the icon with a null module handle; if loading fails it returns 0 and leaves the
	/// current default icon unchanged, otherwise ApplyDefaultWindowIcon installs it and returns 1.
	/// </summary>
	internal static unsafe int SetDefaultWindowIcon(char *lpIconName)
	{
		HICON__ *hIcon;
		hIcon = LoadIconW(null, lpIconName);
		int result;
		if (hIcon == null)
		{
			result = 0;
		}
		else
		{
			result = ApplyDefaultWindowIcon(hIcon);
		}
		return result;
	}

	/// <summary>
	/// Same as the overload above, but the icon is looked up in the resources of the given module.
	/// </summary>
	internal static unsafe int SetDefaultWindowIcon(char* lpIconName, HINSTANCE__* hInstance)
	{
		HICON__* hIcon;
		hIcon = LoadIconW(hInstance, lpIconName);
		if (hIcon == null)
		{
			return 0;
		}
		return ApplyDefaultWindowIcon(hIcon);
	}

	/// <summary>
	/// Installs an already-loaded icon handle without any null check.
	/// </summary>
	internal static unsafe int SetDefaultWindowIcon(HICON__* hIcon)
	{
		return ApplyDefaultWindowIcon(hIcon);
	}

	/// <summary>
	/// Allocates a 472-byte block, constructs the implementation in it and writes its address into
	/// the first 8 bytes of t. __catch turns true only when the try finishes, so if
	/// ConstructTaskDialogImp throws, the finally frees the block and the exception propagates with
	/// t not written. DeleteTaskDialog frees with the same 472, so both sizes must change together.
	/// </summary>
	internal static unsafe AdTaskDialog* NewTaskDialog(AdTaskDialog* t)
	{
		AdTaskDialogImp *pImp = (AdTaskDialogImp *) @new(472ul);
		bool __catch = false;
		AdTaskDialogImp *result = null;
		try
		{
			if (pImp != null)
			{
				result = ConstructTaskDialogImp(pImp, t);
			}
			__catch = true;
		}
		finally
		{
			if (!__catch)
			{
				delete(pImp, 472ul);
			}
		}
		*((long*)t) = (long) result;
		return t;
	}

	/// <summary>
	/// Runs the destructor before freeing the block, then zeroes the slot, so a second
	/// DeleteTaskDialog on the same t finds 0 and does nothing.
	/// </summary>
	internal static unsafe void DeleteTaskDialog(AdTaskDialog* t)
	{
		AdTaskDialogImp *pImp = (AdTaskDialogImp *) *((long*)t);
		if (pImp != null)
		{
			DestructTaskDialogImp(pImp);
			delete(pImp, 472ul);
			*((long*)t) = 0L;
		}
	}

	/// <summary>
	/// This and the forwarding methods after it read the implementation address from the first 8
	/// bytes of t, so they are meant for a t set up by NewTaskDialog and not yet passed to
	/// DeleteTaskDialog, after which the slot is 0.
	/// </summary>
	internal static unsafe void SetDefaultButton(AdTaskDialog* t, int index)
	{
		SetDefaultButtonImp(*((long*)t), index);
	}

	internal static unsafe int SetContentFromXaml(AdTaskDialog* t, char* pszXamlFile, char* pszDictKey, TASKDIALOG_KEYVALUE* pKeyValues, int nKeyValues)
	{
		return SetContentFromXamlImp(*((long*)t), pszXamlFile, pszDictKey, pKeyValues, nKeyValues);
	}

	internal static unsafe int SetFrameShadowState(AdTaskDialog* t, int val)
	{
		return SetFrameShadowStateImp(*((long*)t), val);
	}

	internal static unsafe int SetInfoTipTextContent(AdTaskDialog* t, char *pszVal)
	{
		return SetInfoTipTextContentImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetButtonActionLinkContent(AdTaskDialog* t, char *pszVal)
	{
		return SetButtonActionLinkContentImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetButtonHelpLinkContent(AdTaskDialog* t, char *pszVal)
	{
		return SetButtonHelpLinkContentImp(*((long*)t), pszVal);
	}

	/// <summary>
	/// Loads the icon the same way as SetDefaultWindowIcon, but stores it on this dialog only; a
	/// failed load returns 0 and calls nothing.
	/// </summary>
	internal static unsafe int SetMainIcon(AdTaskDialog* t, char* lpIconName)
	{
		HICON__ *hIcon;
		hIcon = LoadIconW(null, lpIconName);
		int result;
		if (hIcon == null)
		{
			result = 0;
		}
		else
		{
			result = SetMainIconImp(*((long*)t), hIcon);
		}
		return result;
	}

	internal static unsafe int SetMainIcon(AdTaskDialog* t, char* lpIconName, HINSTANCE__* hInstance)
	{
		HICON__* hIcon;
		hIcon = LoadIconW(hInstance, lpIconName);
		if (hIcon == null)
		{
			return 0;
		}
		return SetMainIconImp(*((long*)t), hIcon);
	}

	/// <summary>
	/// Works on an active dialog wrapper made by NewTaskDialogContext rather than on a task dialog.
	/// </summary>
	internal static unsafe void SetActiveButtonEnabled(AdActiveTaskDialog* t, int buttonId, [MarshalAs(UnmanagedType.U1)] bool enable)
	{
		SetActiveButtonEnabledImp(*((long*)t), buttonId, enable);
	}

	internal static unsafe int SetMainInstruction(AdTaskDialog* t, char *pszVal)
	{
		return SetMainInstructionImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetWindowTitle(AdTaskDialog* t, char *pszVal)
	{
		return SetWindowTitleImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetContent(AdTaskDialog* t, char *pszVal)
	{
		return SetContentImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetExpandedInformation(AdTaskDialog* t, char *pszVal)
	{
		return SetExpandedInformationImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetButtons(AdTaskDialog* t, _TASKDIALOG_BUTTON *pButtons, int nButtons)
	{
		return SetButtonsImp(*((long*)t), pButtons, nButtons);
	}

	internal static unsafe int SetMainIconFromResource(AdTaskDialog* t, char *val, HINSTANCE__ *hInstance)
	{
		return SetMainIconFromResourceImp(*((long*)t), val, hInstance);
	}

	internal static unsafe int SetFooterIconFromResource(AdTaskDialog* t, char *val, HINSTANCE__ *hInstance)
	{
		return SetFooterIconFromResourceImp(*((long*)t), val, hInstance);
	}

	internal static unsafe int SetCommonButtons(AdTaskDialog* t, int nId)
	{
		return SetCommonButtonsImp(*((long*)t), nId);
	}

	internal static unsafe int SetCallbackData(AdTaskDialog* t, long pCallbackData)
	{
		return SetCallbackDataImp(*((long*)t), pCallbackData);
	}

	internal static unsafe int SetVerificationFlagChecked(AdTaskDialog* t, int bVerification)
	{
		return SetVerificationFlagCheckedImp(*((long*)t), bVerification);
	}

	internal static unsafe int SetVerificationFlagText(AdTaskDialog* t, char *pszVal)
	{
		return SetVerificationFlagTextImp(*((long*)t), pszVal);
	}

	/// <summary>
	/// Passes the raw slot value; the five-argument overload below is the one that goes through
	/// DoModalImp and ShowTaskDialog with the extra check-box out-pointer.
	/// </summary>
	internal static unsafe int DoModal(AdTaskDialog* t, HWND__* hParent, bool *bVerificationFlagChecked, int *nRadioButtonResult)
	{
		return DoModalImp(*((long*)t), hParent, bVerificationFlagChecked, nRadioButtonResult);
	}

	/// <summary>
	/// Casts the slot to AdTaskDialogImp* and adds the out-pointer for the extra check box, which
	/// ShowTaskDialog fills in.
	/// </summary>
	internal static unsafe int DoModal(AdTaskDialog* t, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult, bool* bExtraCheckBoxChecked)
	{
		return DoModalImp((AdTaskDialogImp*)*((long*)t), hParent, bVerificationFlagChecked, nRadioButtonResult, bExtraCheckBoxChecked);
	}

	internal static unsafe char* GetCommonButtonLabel(AdTaskDialog* t)
	{
		return GetCommonButtonLabelImp(*((long*)t));
	}

	internal static unsafe int SetMainIcon(AdTaskDialog* t, HICON__* hIcon)
	{
		return SetMainIconImp(*((long*)t), hIcon);
	}

	internal static unsafe int SetMainIconFromExtractIcon(AdTaskDialog* t, char *pszVal)
	{
		return SetMainIconFromExtractIconImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetMainIconFromAssociatedSignatureFile(AdTaskDialog* t, char *pszVal)
	{
		return SetMainIconFromAssociatedSignatureFileImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetMainIconFromSignedFile(AdTaskDialog* t, char *pszVal)
	{
		return SetMainIconFromSignedFileImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetCollapsedControlText(AdTaskDialog* t, char *pszVal)
	{
		return SetCollapsedControlTextImp(*((long*)t), pszVal);
	}

	internal static unsafe int SetFooterIconState(AdTaskDialog* t, int val)
	{
		return SetFooterIconStateImp(*((long*)t), val);
	}

	internal static unsafe int SetCustomButtons(AdTaskDialog* t, _TASKDIALOG_BUTTON *pButtons, int nButtons)
	{
		return SetCustomButtonsImp(*((long*)t), pButtons, nButtons);
	}

	internal static unsafe int SetMainIconFromResource(AdTaskDialog* t, char *val)
	{
		return SetMainIconFromResourceImp(*((long*)t), val);
	}

	internal static unsafe int SetFooterIconFromResource(AdTaskDialog* t, char *val)
	{
		return SetFooterIconFromResourceImp(*((long*)t), val);
	}

	internal static unsafe int SetReturnValue(AdTaskDialog* t, int nId)
	{
		return SetReturnValueImp(*((long*)t), nId);
	}

	internal static unsafe int SetFlags(AdTaskDialog* t, uint nVal)
	{
		return SetFlagsImp(*((long*)t), nVal);
	}

	internal static unsafe int DoModal(AdTaskDialog* t, HWND__* hParent)
	{
		return DoModalImp(*((long*)t), hParent);
	}

	/// <summary>
	/// Same allocate, construct and free-on-throw pattern as NewTaskDialog, using a 24-byte block
	/// for the active-dialog implementation; the address lands in the first 8 bytes of t.
	/// </summary>
	internal static unsafe AdActiveTaskDialog* NewTaskDialogContext(AdActiveTaskDialog* t)
	{
		AdImpActiveTaskDialog *pImp = (AdImpActiveTaskDialog *) @new(24ul);
		bool __catch = false;
		AdImpActiveTaskDialog *result = null;
		try
		{
			if (pImp != null)
			{
				result = ConstructActiveTaskDialogImp(pImp, t);
			}
			__catch = true;
		}
		finally
		{
			if (!__catch)
			{
				delete(pImp, 24ul);
			}
		}
		*((long*)t) = (long) result;
		return t;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetActiveContent(AdActiveTaskDialog* t, char *content)
	{
		return SetActiveContentImp(*((long*)t), content);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetActiveMainInstruction(AdActiveTaskDialog* t, char *mainInstruction)
	{
		return SetActiveMainInstructionImp(*((long*)t), mainInstruction);
	}

	internal static unsafe void SetActiveVerificationFlagChecked(AdActiveTaskDialog* t, [MarshalAs(UnmanagedType.U1)] bool checkedState, [MarshalAs(UnmanagedType.U1)] bool setKeyboardFocusToCheckBox)
	{
		SetActiveVerificationFlagCheckedImp(*((long*)t), checkedState, setKeyboardFocusToCheckBox);
	}

	/// <summary>
	/// The dictionary wrappers cast the slot to AdImpHideableDialogSettingsDictionary*, and the
	/// Dictionary methods then treat that pointer as a DictionaryHandle*, whose first 8 bytes hold
	/// the GCHandle of the managed dictionary.
	/// </summary>
	internal static unsafe int GetHideableDialogResult(AdHideableDialogSettingsDictionary* t, char *pszId)
	{
		return DictionaryGetResult((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetHideableDialogResult(AdHideableDialogSettingsDictionary* t, char *pszId, int nResult)
	{
		return DictionarySetResult((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId, nResult);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetHideableDialogTitle(AdHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		return DictionarySetTitle((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId, pszValue);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetHideableDialogCategory(AdHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		return DictionarySetCategory((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId, pszValue);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetHideableDialogApplication(AdHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		return DictionarySetApplication((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId, pszValue);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetHideableDialogPreview(AdHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		return DictionarySetPreview((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId, pszValue);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasHideableDialog(AdHideableDialogSettingsDictionary* t, char *pszId)
	{
		return DictionaryContains((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AddHideableDialog(AdHideableDialogSettingsDictionary* t, char *pszId, char *pszTitle, char *pszCategory, char *pszAppName, char *pszPreview)
	{
		return DictionaryAdd((AdImpHideableDialogSettingsDictionary*)*((long*)t), pszId, pszTitle, pszCategory, pszAppName, pszPreview);
	}

	/// <summary>
	/// Allocates a normal GCHandle with a null target and stores its IntPtr in the slot;
	/// AssignDictionary later sets the target.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe DictionaryHandle* InitDictionaryHandle(DictionaryHandle* t)
	{
		*((long*)t) = (long) GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return t;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot; casting an IntPtr of 0 back to a GCHandle throws
	/// InvalidOperationException, so the slot needs InitActiveDialogHandle again before any further
	/// use.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeActiveDialogHandle(ActiveTaskDialogHandle* t)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Free();
		*((long*)t) = 0L;
	}

	/// <summary>
	/// Returns 1 for null or "" and 0 otherwise, as an int instead of a bool; for example "a" gives
	/// 0.
	/// </summary>
	internal static int IsNullOrEmpty(string str)
	{
		int result;
		if (str != null && str != "")
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Copies characters up to the first null terminator into a new managed string, so the native
	/// buffer can be freed afterwards.
	/// </summary>
	internal static unsafe string WcharToString(char *value)
	{
		return new string(value);
	}

	internal static unsafe AdTaskDialogVerificationHandler* AdGetTaskDialogVerificationHandler()
	{
		return GetTaskDialogVerificationHandler();
	}

	internal static unsafe void AdSetTaskDialogVerificationHandler(AdTaskDialogVerificationHandler* pVerification)
	{
		SetTaskDialogVerificationHandler(pVerification);
	}

	/// <summary>
	/// On first call allocates an 8-byte block, constructs the dictionary wrapper in it, caches it
	/// in HideableDialogDictionary and points its GCHandle at the managed
	/// TaskDialog.HideableDialogSettingsDictionary, so edits made through the wrappers land in that
	/// shared managed dictionary. Later calls return the cached pointer. If the constructor throws,
	/// the block is freed and the cache stays null.
	/// </summary>
	internal static unsafe AdHideableDialogSettingsDictionary* EnsureHideableDialogSettings()
	{
		if (HideableDialogDictionary == null)
		{
			AdHideableDialogSettingsDictionary *pImp = null;
			AdHideableDialogSettingsDictionary *value = (AdHideableDialogSettingsDictionary *) @new(8ul);
			bool __catch = false;
			try
			{
				if (value != null)
				{
					pImp = ConstructHideableDialogSettingsDictionary(value);
				}
				__catch = true;
			}
			finally
			{
				if (!__catch)
				{
					delete(value, 8ul);
				}
			}
			HideableDialogDictionary = pImp;
			// The first 8 bytes of the constructed object are read as the address of the handle
			// slot, and AssignDictionary sets that GCHandle's target.
			AssignDictionary((DictionaryHandle*)*((long*)pImp), Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary);
		}
		return HideableDialogDictionary;
	}

	/// <summary>
	/// Copies the title into a managed string, so the caller's buffer can be reused once this
	/// returns 1.
	/// </summary>
	internal static unsafe int ApplyDefaultWindowTitle(char *pszTitle)
	{
		Autodesk.Windows.TaskDialog.DefaultWindowTitle = new string(pszTitle);
		return 1;
	}

	/// <summary>
	/// Wraps the native handle in a System.Drawing.Icon and makes it the managed default; it
	/// returns 1 whatever the handle.
	/// </summary>
	internal static unsafe int ApplyDefaultWindowIcon(HICON__ *hIcon)
	{
		Autodesk.Windows.TaskDialog.DefaultWindowIcon = System.Drawing.Icon.FromHandle(new IntPtr(hIcon));
		return 1;
	}

	/// <summary>
	/// Adds nothing of its own: the result is whatever ShowTaskDialog returns.
	/// </summary>
	internal static unsafe int DoModalImp(AdTaskDialogImp* t, HWND__* hParent, bool *bVerificationFlagChecked, int *nRadioButtonResult, bool *bExtraCheckBoxChecked)
	{
		return ShowTaskDialog(t, hParent, bVerificationFlagChecked, nRadioButtonResult, bExtraCheckBoxChecked);
	}

	/// <summary>
	/// Looks the id up and returns false with nothing changed when it is missing. The settings
	/// value is a reference type, so setting Title on the fetched object changes the stored entry
	/// without re-inserting it; the next three setters work the same way.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionarySetTitle(AdImpHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		string dialogId;
		Autodesk.Internal.Windows.HideableDialogSettings settings;
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		dialogId = new string(pszId);
		if (!((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).TryGetValue(dialogId, out settings))
		{
			return false;
		}
		string title = new string(pszValue);
		settings.Title = title;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionarySetCategory(AdImpHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		string dialogId;
		Autodesk.Internal.Windows.HideableDialogSettings settings;
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		dialogId = new string(pszId);
		if (!((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).TryGetValue(dialogId, out settings))
		{
			return false;
		}
		string category = new string(pszValue);
		settings.Category = category;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionarySetApplication(AdImpHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		string dialogId;
		Autodesk.Internal.Windows.HideableDialogSettings settings;
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		dialogId = new string(pszId);
		if (!((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).TryGetValue(dialogId, out settings))
		{
			return false;
		}
		string application = new string(pszValue);
		settings.Application = application;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionarySetPreview(AdImpHideableDialogSettingsDictionary* t, char *pszId, char *pszValue)
	{
		string dialogId;
		Autodesk.Internal.Windows.HideableDialogSettings settings;
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		dialogId = new string(pszId);
		if (!((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).TryGetValue(dialogId, out settings))
		{
			return false;
		}
		string preview = new string(pszValue);
		settings.Preview = preview;
		return true;
	}

	/// <summary>
	/// Returns 0 for an unknown id, which looks the same as a stored result of 0; HasHideableDialog
	/// tells the two cases apart.
	/// </summary>
	internal static unsafe int DictionaryGetResult(AdImpHideableDialogSettingsDictionary* t, char *pszId)
	{
		string dialogId;
		Autodesk.Internal.Windows.HideableDialogSettings vResult = null;
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		dialogId = new string(pszId);
		if (!((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).TryGetValue(dialogId, out vResult))
		{
			return 0;
		}
		return vResult.Result;
	}

	/// <summary>
	/// Overwrites Result on the stored settings object in place; returns false without adding
	/// anything when the id is unknown.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionarySetResult(AdImpHideableDialogSettingsDictionary* t, char *pszId, int nResult)
	{
		string dialogId;
		Autodesk.Internal.Windows.HideableDialogSettings vResult = null;
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		dialogId = new string(pszId);
		if (!((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).TryGetValue(dialogId, out vResult))
		{
			return false;
		}
		vResult.Result = nResult;
		return true;
	}

	/// <summary>
	/// Only checks for the key; it neither creates nor changes an entry.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionaryContains(AdImpHideableDialogSettingsDictionary* t, char *pszId)
	{
		Autodesk.Internal.Windows.HideableDialogSettingsDictionary dictionary = GetDictionary((DictionaryHandle*)t);
		string dialogId = new string(pszId);
		return ((Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)dictionary).ContainsKey(dialogId);
	}

	/// <summary>
	/// The id is required: a null pointer or an empty string (first char 0) returns false and adds
	/// nothing. Each optional string is copied only when non-null and non-empty, so passing "" for
	/// the title leaves Title as the new object set it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DictionaryAdd(AdImpHideableDialogSettingsDictionary* t, char *pszId, char *pszTitle, char *pszCategory, char *pszAppName, char *pszPreview)
	{
		if (pszId == null || *((ushort*) pszId) == 0)
		{
			return false;
		}
		Autodesk.Internal.Windows.HideableDialogSettings dialogSetting = new Autodesk.Internal.Windows.HideableDialogSettings();
		dialogSetting.Id = new string(pszId);
		if (pszTitle != null && *((ushort*) pszTitle) != 0)
		{
			dialogSetting.Title = new string(pszTitle);
		}
		if (pszCategory != null && *((ushort*) pszCategory) != 0)
		{
			dialogSetting.Category = new string(pszCategory);
		}
		if (pszAppName != null && *((ushort*) pszAppName) != 0)
		{
			dialogSetting.Application = new string(pszAppName);
		}
		if (pszPreview != null && *((ushort*) pszPreview) != 0)
		{
			dialogSetting.Preview = new string(pszPreview);
		}
		GetDictionary((DictionaryHandle*)t).Add(dialogSetting);
		return true;
	}

	/// <summary>
	/// obj carries the native implementation address as a boxed long, and the unboxing cast accepts
	/// only a boxed long. A zero address returns false without calling the handler.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TaskDialogCallbackXp(Autodesk.Windows.ActiveTaskDialog dlg, Autodesk.Windows.TaskDialogCallbackArgs args, object obj)
	{
		AdTaskDialogImp *pDlgImp = (AdTaskDialogImp *) (long) obj;
		if (pDlgImp == null)
		{
			return false;
		}
		return HandleTaskDialogCallback(pDlgImp, dlg, args);
	}

	/// <summary>
	/// lpRefData carries the native implementation address; 0 returns a fixed negative error code
	/// right away, otherwise the handler's true or false becomes 1 or 0.
	/// </summary>
	internal static unsafe int TaskDialogCallbackVista(HWND__* hwnd, uint msg, ulong wParam, long lParam, long lpRefData)
	{
		if (lpRefData == 0L)
		{
			return -2147467261;
		}
		int result;
		if (!HandleTaskDialogCallback(lpRefData, hwnd, msg, wParam, lParam))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Reads the handle from the slot and casts its target; ToVerificationHandler below does
	/// exactly the same.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe AdTaskDialogVerificationHandlerImp GetVerificationHandler(VerificationHandlerHandle* t)
	{
		IntPtr value = new IntPtr(*((long*)t));
		GCHandle gCHandle = (GCHandle) value;
		return (AdTaskDialogVerificationHandlerImp) gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe AdTaskDialogVerificationHandlerImp ToVerificationHandler(VerificationHandlerHandle* t)
	{
		IntPtr value = new IntPtr(*((long*)t));
		GCHandle gCHandle = (GCHandle) value;
		return (AdTaskDialogVerificationHandlerImp) gCHandle.Target;
	}

	/// <summary>
	/// Replaces the target of the handle that InitVerificationHandler created; a zero slot makes
	/// the GCHandle cast throw.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe VerificationHandlerHandle* AssignVerificationHandler(VerificationHandlerHandle* t, AdTaskDialogVerificationHandlerImp value)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Target = value;
		return t;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot, after which Get, To and Assign cannot be used until
	/// InitVerificationHandler runs again.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeVerificationHandler(VerificationHandlerHandle* t)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Free();
		*((long*)t) = 0L;
	}

	/// <summary>
	/// Allocates a normal GCHandle with a null target; until AssignVerificationHandler runs,
	/// GetVerificationHandler returns null.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe VerificationHandlerHandle* InitVerificationHandler(VerificationHandlerHandle* t)
	{
		*((long*)t) = (long) GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return t;
	}

	/// <summary>
	/// Returns the handle's target cast to the managed dictionary type; it is null until
	/// AssignDictionary has set it.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Autodesk.Internal.Windows.HideableDialogSettingsDictionary GetDictionary(DictionaryHandle* t)
	{
		IntPtr value = new IntPtr(*((long*)t));
		GCHandle gCHandle = (GCHandle) value;
		return (Autodesk.Internal.Windows.HideableDialogSettingsDictionary) gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe DictionaryHandle* AssignDictionary(DictionaryHandle* t, Autodesk.Internal.Windows.HideableDialogSettingsDictionary value)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Target = value;
		return t;
	}

	[SecuritySafeCritical]
	internal static unsafe Autodesk.Windows.ActiveTaskDialog GetActiveDialog(ActiveTaskDialogHandle* t)
	{
		IntPtr value = new IntPtr(*((long*)t));
		GCHandle gCHandle = (GCHandle) value;
		return (Autodesk.Windows.ActiveTaskDialog) gCHandle.Target;
	}

	/// <summary>
	/// Points the existing handle at the managed active dialog; InitActiveDialogHandle must have
	/// filled the slot first.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ActiveTaskDialogHandle* AssignActiveDialog(ActiveTaskDialogHandle* t, Autodesk.Windows.ActiveTaskDialog value)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Target = value;
		return t;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ActiveTaskDialogHandle* InitActiveDialogHandle(ActiveTaskDialogHandle* t)
	{
		*((long*)t) = (long) GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return t;
	}

	/// <summary>
	/// Returns early on self-assignment, because FreeString would otherwise release the source
	/// before CopyString reads it.
	/// </summary>
	internal static unsafe std.wstring* AssignString(std.wstring* t, std.wstring* _Right)
	{
		if (t == _Right)
		{
			return t;
		}
		FreeString(t);
		CopyString(t, _Right);
		return t;
	}

	[SecuritySafeCritical]
	internal static unsafe Autodesk.Windows.ActiveTaskDialog ToActiveDialog(ActiveTaskDialogHandle* t)
	{
		IntPtr value = new IntPtr(*((long*)t));
		GCHandle gCHandle = (GCHandle) value;
		return (Autodesk.Windows.ActiveTaskDialog) gCHandle.Target;
	}

	/// <summary>
	/// Returns a fixed limit and does not look at t.
	/// </summary>
	internal static unsafe ulong MaxSize(std.wstring* t)
	{
		return 9223372036854775806uL;
	}

	internal static unsafe char* AllocateChars(std.allocator* t, ulong _Count)
	{
		if (_Count > 9223372036854775807uL)
		{
			ThrowStringTooLong();
		}
		ulong bytes = _Count * 2;
		void *block;
		if (bytes >= 4096)
		{
			block = AllocateAlignedBlock(bytes);
		}
		else if (bytes != 0)
		{
			block = @new(bytes);
		}
		else
		{
			block = null;
		}
		return (char *) block;
	}

	internal static unsafe void DestroyStringBuffer(std._String_val._Bxty *t)
	{
	}

	internal static unsafe void DestroyStringValue(std.p *t)
	{
	}

	/// <summary>
	/// Carries both the exception that stopped the load and the one raised while cleaning up after
	/// it.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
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
	/// InitializeUninitializer uses this to hook DomainUnload into ModuleUninitializer.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Returns false when __scrt_native_dllmain_reason is 0 or 1 and true for any other value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		switch (__scrt_native_dllmain_reason)
		{
			case 0u:
			case 1u:
				return false;
			default:
				return true;
		}
	}

	/// <summary>
	/// Ignores the cookie and returns 0; the KeepAlive call has no effect on any state.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe int NoOpCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so this is true when the default domain has not started,
	/// or when native startup is needed, not started and still in the uninitialized state. For
	/// example, in a non-default domain with NativeStarted true the result is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool IsInitializationNeeded()
	{
		int result;
		if (IsInDefaultDomain() && !DefaultDomainStarted || NeedsNativeInitialization() && !NativeStarted && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLoaderReady()
	{
		return LoaderReady;
	}

	/// <summary>
	/// This and the Reset methods after it set one state field back to its starting value: 0, false
	/// or Progress.NotStarted.
	/// </summary>
	internal static void ResetModuleInitialized()
	{
		moduleInitialized = 0;
	}

	internal static void ResetUninitializeStarted()
	{
		uninitializeStarted = 0;
	}

	internal static void ResetInitializedFlag()
	{
		initializedFlag = false;
	}

	internal static void ResetProcessProgress()
	{
		processProgress = Progress.NotStarted;
	}

	internal static void ResetVtablesProgress()
	{
		vtablesProgress = Progress.NotStarted;
	}

	internal static void ResetAppDomainProgress()
	{
		appDomainProgress = Progress.NotStarted;
	}

	internal static void ResetNativeProgress()
	{
		nativeProgress = Progress.NotStarted;
	}

	/// <summary>
	/// The message is set first so that if the domain initialization throws, the catch in
	/// InitializeLanguageSupport reports this stage's message.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* t)
	{
		SetErrorMessage((ErrorMessageHandle*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultAppDomain();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void InitializeUninitializer(LanguageSupport* t)
	{
		SetErrorMessage((ErrorMessageHandle*)t, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks, then calls _cexit only when native startup completed, and only
	/// afterwards resets the startup state and NativeInitialized. NativeStarted and
	/// DefaultDomainStarted are cleared either way; it returns 0.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int NativeExitCallback(void* cookie)
	{
		_exit_callback();
		DefaultDomainStarted = false;
		if (NativeInitialized)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			NativeInitialized = false;
		}
		NativeStarted = false;
		return 0;
	}

	/// <summary>
	/// Runs only when the module is initialized and this is the first unload, because
	/// Interlocked.Exchange returns the previous value. It decrements DomainCount, runs the app
	/// exit callbacks, and the domain that brings the count to 0 also calls ShutdownLastDomain.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void DomainUnload(object sender, EventArgs e)
	{
		if (moduleInitialized != 0 && Interlocked.Exchange(ref uninitializeStarted, 1) == 0)
		{
			bool lastDomain = Interlocked.Decrement(ref DomainCount) == 0;
			RunAppExitCallback();
			if (lastDomain)
			{
				ShutdownLastDomain();
			}
		}
	}

	/// <summary>
	/// Undoes the DomainCount increment after a failed load with the same steps as DomainUnload; a
	/// second exception raised here is rethrown together with the original one.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void Cleanup(LanguageSupport* t, Exception innerException)
	{
		try
		{
			bool lastDomain = Interlocked.Decrement(ref DomainCount) == 0;
			RunAppExitCallback();
			if (lastDomain)
			{
				ShutdownLastDomain();
			}
		}
		catch (Exception ex)
		{
			ThrowNestedModuleLoadException(innerException, ex);
		}
	}

	/// <summary>
	/// Allocates the error-message GCHandle; DestructLanguageSupport below frees it, so the two
	/// calls go in pairs.
	/// </summary>
	[SecurityCritical]
	internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* t)
	{
		InitErrorMessage((ErrorMessageHandle*)t);
		return t;
	}

	[SecurityCritical]
	internal static unsafe void DestructLanguageSupport(LanguageSupport* t)
	{
		FreeErrorMessage((ErrorMessageHandle*)t);
	}

	/// <summary>
	/// Sets a general error message, increments DomainCount and then runs InitializeModule, whose
	/// stages replace the message as they go. On any exception, Cleanup runs only if the increment
	/// happened, and a ModuleLoadException is thrown carrying the last message set and the original
	/// exception.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void InitializeLanguageSupport(LanguageSupport* t)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetErrorMessage((ErrorMessageHandle*)t, "The C++ module failed to load.\n");
			// The increment sits in the finally of an empty try inside a constrained region, so
			// flag is set only once DomainCount has actually been raised and the two cannot drift
			// apart.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref DomainCount);
				flag = true;
			}
			InitializeModule(t);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				Cleanup(t, ex);
			}
			ThrowModuleLoadException(GetErrorMessage((ErrorMessageHandle*)t), ex);
		}
	}

	/// <summary>
	/// Returns the message currently held by the handle, which the last SetErrorMessage call
	/// stored.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe string GetErrorMessage(ErrorMessageHandle* t)
	{
		IntPtr value = new IntPtr(*((long*)t));
		GCHandle gCHandle = (GCHandle) value;
		return (string) gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ErrorMessageHandle* SetErrorMessage(ErrorMessageHandle* t, string value)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Target = value;
		return t;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeErrorMessage(ErrorMessageHandle* t)
	{
		GCHandle gCHandle = (GCHandle) new IntPtr(*((long*)t));
		gCHandle.Free();
		*((long*)t) = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ErrorMessageHandle* InitErrorMessage(ErrorMessageHandle* t)
	{
		*((long*)t) = (long) GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return t;
	}

	/// <summary>
	/// Returns the lock's GCHandle boxed as a ValueType, or null when lockHandle is null.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			return (ValueType) GCHandle.FromIntPtr(new IntPtr(lockHandle));
		}
		return null;
	}

	/// <summary>
	/// Clears lockHandle and then passes the value to CreateManagedHandle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void SetLockObject(object value)
	{
		lockHandle = null;
		CreateManagedHandle(value);
	}

	/// <summary>
	/// Returns true when GetLockObject gives a non-null object.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLock()
	{
		int result;
		if (GetLockObject() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// With no lock present it creates a new lock object and restarts the count at 0, then adds
	/// one: the first call gives 1, a second call 2.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AddLockRef()
	{
		if (!HasLock())
		{
			SetLockObject(new object());
			lockRefCount = 0;
		}
		lockRefCount += 1;
	}

	/// <summary>
	/// Drops the count and frees the handle at 0: from 2 it goes to 1 and keeps the lock, from 1 to
	/// 0 and releases it.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void RemoveLockRef()
	{
		lockRefCount -= 1;
		if (lockRefCount == 0)
		{
			FreeManagedHandle();
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterLock()
	{
		Monitor.Enter(GetLockObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	/// <summary>
	/// Enters the Monitor only when a lock object exists and reports whether it did; TryExitLock
	/// below mirrors this for leaving.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (HasLock())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (HasLock())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference, creating the lock if needed, and reports whether a lock object now exists.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		AddLockRef();
		return HasLock();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLock()
	{
		RemoveLockRef();
	}

	/// <summary>
	/// Returns 0 and allocates nothing when no lock is available. Otherwise it allocates 256 bytes,
	/// stores the encoded start as both begin and end so the list starts empty, records 32 as its
	/// size and returns 1.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		int result = 0;
		if (InitializeLock())
		{
			IntPtr list = Marshal.AllocHGlobal(256);
			ExitListBegin = EncodePointer(list.ToPointer());
			ExitListEnd = ExitListBegin;
			ExitListSize = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Fills the app-domain exit-list fields the same way as _initatexit_m, but returns 1 whether
	/// or not the lock was obtained.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		if (InitializeLock())
		{
			IntPtr list = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = EncodePointer(list.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	/// <summary>
	/// Takes the handle of the module that contains ThisModule, which ResolveFunction uses to look
	/// up method tokens.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the incoming pointer value as a metadata method token, resolves it in this module and
	/// returns the real entry point of that method as a function pointer.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> ResolveFunction(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetModuleHandle();
		RuntimeMethodHandle handle = moduleHandle.ResolveMethodHandle((int)(long)methodToken);
		IntPtr functionPointer = handle.GetFunctionPointer();
		return (delegate*<void*>) functionPointer.ToPointer();
	}
	#endregion
}
