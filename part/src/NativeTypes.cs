// The native types that Module1 names and the module does not hold: plain structs with only the
// fields the code reads or writes. A handle type is one long (a GCHandle as an integer).
using System.Runtime.InteropServices;

public struct HWND__
{
	public int unused;
}

internal struct HICON__
{
	internal int unused;
}

internal struct HINSTANCE__
{
	internal int unused;
}

// A task dialog as the application holds it: its implementation.
internal struct AdTaskDialog
{
	internal unsafe AdTaskDialogImp* m_pImp;
}

internal struct AdTaskDialogImp
{
	internal long m_dialog;                 // handle of the managed Autodesk.Windows.TaskDialog
	internal ActiveTaskDialogHandle m_activeDialog;              // the shown dialog while its callback runs
	internal unsafe AdTaskDialog* m_owner;
	internal unsafe HWND__* m_hwnd;         // the shown dialog's window (comctl32 path)
	internal long m_callback;               // the application's callback: void(AdTaskDialog*, uint, ulong, long)
	internal int m_returnValue;             // what the callback answers (true keeps the dialog open)
	internal std.wstring m_commonButtonLabel;
}

// A context on the task dialog whose callback is running.
internal struct AdActiveTaskDialog
{
	internal unsafe AdImpActiveTaskDialog* m_pImp;
}

internal struct AdImpActiveTaskDialog
{
	internal ActiveTaskDialogHandle m_dialog;
	internal unsafe HWND__* m_hwnd;
}

internal struct AdHideableDialogSettingsDictionary
{
	internal unsafe AdImpHideableDialogSettingsDictionary* m_pImp;
}

internal struct AdImpHideableDialogSettingsDictionary
{
	internal DictionaryHandle m_dictionary;
}

internal struct AdTaskDialogVerificationHandler
{
	internal VerificationHandlerHandle m_handler;
}

// The managed side of a verification handler (the target of its handle).
internal class AdTaskDialogVerificationHandlerImp
{
}

internal struct TASKDIALOG_KEYVALUE
{
	internal unsafe char* pszKey;
	internal unsafe char* pszValue;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct _TASKDIALOG_BUTTON
{
	internal int nButtonID;
	internal unsafe char* pszButtonText;
}

// Handles of the settings dictionary, an ActiveTaskDialog, a verification handler, an error message.
internal struct DictionaryHandle
{
	internal long handle;
}

internal struct ActiveTaskDialogHandle
{
	internal long handle;
}

internal struct VerificationHandlerHandle
{
	internal long handle;
}

internal struct ErrorMessageHandle
{
	internal long handle;
}

internal struct LanguageSupport
{
	internal ErrorMessageHandle m_errorMessage;
}

internal enum Progress
{
	NotStarted,
	Started,
	Finished
}

internal enum __scrt_native_startup_state
{
	uninitialized,
	initializing,
	initialized
}

internal class ThisModule
{
}

internal struct __std_exception_data
{
	internal unsafe sbyte* _What;
	internal byte _DoFree;
}

internal struct _s__ThrowInfo
{
	internal uint attributes;
}

internal struct _OSVERSIONINFOW
{
	internal uint dwOSVersionInfoSize;
}

internal struct _EXCEPTION_POINTERS
{
	internal unsafe void* ExceptionRecord;
	internal unsafe void* ContextRecord;
}

namespace std
{
	// A wide string: its characters (own allocation), length and capacity.
	internal struct wstring
	{
		internal _String_val _Myval;
	}

	// Its allocator.
	internal struct allocator
	{
	}

	internal struct p
	{
	}

	internal struct _String_val
	{
		internal _Bxty _Bx;
		internal ulong _Mysize;
		internal ulong _Myres;

		internal struct _Bxty
		{
			internal unsafe char* _Ptr;
		}
	}
}
