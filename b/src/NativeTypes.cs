// The native types that Module1 names and the module does not hold: plain structs with only the
// fields the code reads or writes. A handle type is one long (a GCHandle as an integer). Where the
// application casts a native object to its handle, the handle is the object's first field.
public struct HWND__
{
  public int unused;
}

internal struct HINSTANCE__
{
}

internal struct HMENU__
{
}

internal struct HICON__
{
}

internal struct tagRECT
{
}

internal struct tagWNDCLASSEXW
{
}

internal struct _RTL_CRITICAL_SECTION
{
}

internal struct CComCriticalSection
{
  internal _RTL_CRITICAL_SECTION m_sec;
}

internal struct CAtlException
{
  internal int m_hr;
}

internal struct CAtlComModule
{
}

internal struct IAtlStringMgr
{
}

// ATL's string manager; the module builds one at start (ConstructStringManager).
internal struct CAtlStringMgr
{
}

internal struct ComBstrNative
{
  internal unsafe char* m_str;
}

internal struct AtlThunkData_t
{
}

internal struct _s__ThrowInfo
{
}

internal struct __std_exception_data
{
}

internal struct _EXCEPTION_POINTERS
{
}

internal struct CommandToken
{
}

internal struct IADREnvironment
{
}

internal enum Progress
{
  NotStarted,
  Started,
  Finished,
}

internal enum __scrt_native_startup_state
{
  uninitialized,
  initializing,
  initialized,
}

// Names this module (Module1.GetThisModuleHandle).
internal struct ThisModule
{
}

internal struct ErrorMessageHandle
{
  internal long m_handle;
}

// The module loader's state: the message of the stage that runs.
internal struct LanguageSupport
{
  internal ErrorMessageHandle m_errorMessage;
}

internal struct AppDomainHandle
{
  internal long m_handle;
}

internal struct ExitHandleBase
{
  internal long m_handle;
}

internal struct ExitHandle
{
  internal ExitHandleBase m_base;
}

internal struct SignatureRefHandle
{
  internal long m_handle;
}

// The signatures object the application holds: the interface it calls and the implementation
// (DigitalSignaturesInterop) whose handle keeps the ManagedDigitalSignatureRef.
internal struct IDesignReviewDigitalSignatures
{
}

internal struct ManagedDigitalSignature
{
  internal SignatureRefHandle m_ref;
}

internal struct DigitalSignaturesInterop
{
  internal ManagedDigitalSignature m_signature;
}

internal struct QatBarBridgeHandle
{
  internal long m_handle;
}

internal struct DesignReviewQATBar
{
}

internal struct DesignReviewQATBarImpl
{
  internal QatBarBridgeHandle m_bridge;
}

internal struct MenuBrowserBridgeHandle
{
  internal long m_handle;
}

internal struct DesignReviewMenuBrowser
{
}

internal struct DesignReviewMenuBrowserImpl
{
  internal MenuBrowserBridgeHandle m_bridge;
}

internal struct IDesignReviewRibbonHost
{
}

internal struct RibbonHandle
{
  internal long m_handle;
}

internal struct RibbonHwndHandle
{
  internal long m_handle;
}

// The ribbon window's base: the window it is attached to.
internal struct ControlHandleBase
{
  internal unsafe HWND__* m_hWnd;
}

internal struct CustomRibbonHandle
{
  internal ControlHandleBase m_base;
}

namespace ATL
{
  namespace ATLImplementationDetails
  {
    internal struct CAtlStringMgrStaticInitializer
    {
    }
  }
}
