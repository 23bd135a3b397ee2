/*
 * Drives Design Review core UI objects (ribbon, quick access toolbar and application menu) whose
 * types are named by strings, and calls them only through method and property names given as
 * strings. Each bridge constructor creates its core instance and then hooks core events to private
 * handlers. Public methods pack their arguments into an object array and pass it, with the member
 * name, to _safeInvokeMethod. Ribbon size changes and QAT updates flow back through
 * DesignReviewRibbon to the DesignReviewApplicationServices object given to SetApplicationService,
 * which forwards them to the ribbon host; until that service is set, those events do nothing.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

internal partial class ReflectionHost
{
    /// <summary>
    /// Target object that the _safe helpers act on; it is null until a derived constructor creates
    /// the core instance, and GetRootVisual returns it when it is a Visual.
    /// </summary>
    protected object m_Instance;
    protected Type m_Type;

    public ReflectionHost()
    {
        m_Instance = null;
        m_Type = null;
    }

    /// <summary>
    /// Marks every argument as passed by value. For two arguments it builds isRef = {false, false}.
    /// For null or empty args it leaves isRef null rather than making an empty array, so the
    /// three-argument overload receives a null flag array in that case.
    /// </summary>
    protected Object _safeInvokeMethod(string methodName, object[] args)
    {
        int argCount;
        if (args != null)
            argCount = args.GetLength(0);
        else
            argCount = 0;

        bool[] isRef = null;
        if (0 < argCount)
            isRef = new bool[argCount];
        for (int i = 0; i < argCount; i++)
        {
            isRef[i] = false;
        }
        return _safeInvokeMethod(methodName, args, isRef);
    }

    /// <summary>
    /// Passes null as the second argument of the two-argument overload; _safeSetProperty below does
    /// the same with its third argument.
    /// </summary>
    protected Object _safeGetProperty(string name)
    {
        return _safeGetProperty(name, null);
    }

    protected void _safeSetProperty(string name, object value)
    {
        _safeSetProperty(name, value, null);
    }

    /// <summary>
    /// Sets both the formatting culture and the UI culture on the calling thread only;
    /// GetCultureInfo throws CultureNotFoundException for an unknown name before either culture
    /// changes.
    /// </summary>
    static void _setCulture(string culture)
    {
        CultureInfo cultureInfo = CultureInfo.GetCultureInfo(culture);
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;
    }
};


internal partial class DesignReviewQATBarBridge : ReflectionHost
{
    private IAdDwfViewer m_pViewer;

    public DesignReviewQATBarBridge()
    {
        m_pViewer = null;
        _createDesignReviewCoreInstance("Autodesk.DesignReview.Core.DesignReviewQATBar");
        _safeHookEvent("CommandExecute", new Autodesk.DesignReview.Core.ExecuteCommandEventHandler(OnExecuteCommand));
    }

    public void LoadDefaultContent()
    {
        _safeInvokeMethod("LoadDefaultContent", null);
    }

    /// <summary>
    /// The id and flag are boxed into a two-element array in the order id, flag; ToggleCommand,
    /// ShowCommand and the menu and ribbon methods below use the same layout.
    /// </summary>
    public void EnableCommand(string id, bool enabled)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)enabled;

        _safeInvokeMethod("EnableCommand", args);
    }

    public void ToggleCommand(string id, bool toggled)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)toggled;

        _safeInvokeMethod("ToggleCommand", args);
    }

    public void ShowCommand(string id, bool visible)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)visible;

        _safeInvokeMethod("ShowCommand", args);
    }
};

internal partial class DesignReviewMenuBrowserBridge : ReflectionHost
{
    private IAdDwfViewer m_pViewer;

    public DesignReviewMenuBrowserBridge()
    {
        _createDesignReviewCoreInstance("Autodesk.DesignReview.Core.DesignReviewAppMenu");
        _safeHookEvent("DocumentItemPinChanged", new Autodesk.DesignReview.Core.DocumentItemPinChangedEventHandler(DocumentItemPinChanged));
    }

    public void EnableMenuItem(string id, bool enabled)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)enabled;

        _safeInvokeMethod("EnableMenuItem", args);
    }

    public void ShowMenuItem(string id, bool visible)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)visible;

        _safeInvokeMethod("ShowMenuItem", args);
    }

    /// <summary>
    /// Each of these three recent-document calls is forwarded on its own; this class keeps no state
    /// about whether an update is in progress.
    /// </summary>
    public void BeginUpdateRecentDocument()
    {
        _safeInvokeMethod("BeginUpdateRecentDocument", null);
    }

    public void AddRecentDocument(string path, bool isOpening)
    {
        object[] args = new Object[2];
        args[0] = (object)path;
        args[1] = (object)isOpening;

        _safeInvokeMethod("AddRecentDocument", args);
    }

    public void EndUpdateRecentDocument()
    {
        _safeInvokeMethod("EndUpdateRecentDocument", null);
    }

    public void ShowAppButtonTooltip()
    {
        _safeInvokeMethod("ShowAppButtonTooltip", null);
    }

    public void CloseAppButtonTooltip()
    {
        _safeInvokeMethod("CloseAppButtonTooltip", null);
    }
};

/// <summary>
/// Adds nothing to HwndSource beyond a constructor that passes the parameters straight through.
/// </summary>
class RibbonHwndSource : HwndSource
{
    public static string RIBBON_HWNDSOURCE_NAME = "RibbonHwndSource";

    public RibbonHwndSource(HwndSourceParameters @params) :
        base(@params)
    {
    }
}

internal partial class DesignReviewApplicationServices
{
    private CDesignReviewRibbonHost _ribbonHost;

    public DesignReviewApplicationServices(CDesignReviewRibbonHost ribbonHost)
    {
        _ribbonHost = ribbonHost;
    }

    /// <summary>
    /// Passes only newSize's width and height to the ribbon host; a null host makes this a no-op.
    /// </summary>
    public void SizeChanged(Size preSize, Size newSize)
    {
        if (null != _ribbonHost)
            _ribbonHost.SizeChanged(newSize.Width, newSize.Height);

        // GC.KeepAlive keeps this object reachable until the host call has returned, so it cannot
        // be collected in the middle of the forwarded call.
        GC.KeepAlive(this);
    }

    public void UpdateQAT()
    {
        if (null != _ribbonHost)
            _ribbonHost.UpdateQAT();

        GC.KeepAlive(this);
    }
}

internal class DesignReviewRibbon : ReflectionHost
{
    private DesignReviewApplicationServices m_service;

    public DesignReviewRibbon()
    {
        m_service = null;

        _createDesignReviewCoreInstance("Autodesk.DesignReview.Core.DesignReviewRibbon");

        // Each of the three hooked handlers forwards through m_service, so none of them has any
        // effect before SetApplicationService is called.
        _safeHookEvent("RibbonSizeChanged", new SizeChangedEventHandler(OnSizeChanged));
        _safeHookEvent("CommandExecute", new Autodesk.DesignReview.Core.ExecuteCommandEventHandler(OnExecuteCommand));
        _safeHookEvent("UpdateQAT", new Autodesk.DesignReview.Core.UpdateQATEventHandler(OnUpdateQAT));
    }

    public static Assembly DesignReviewResolveEventHandler(object sender, ResolveEventArgs args)
    {
        Assembly ret = null;
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        for (int i = 0; i < assemblies.Length; i++)
        {
            Assembly ass = assemblies[i];
            if (ass.FullName == args.Name)
            {
                ret = ass;
                break;
            }
        }

        return ret;
    }

    public void HostWindowResized(Size size)
    {
        // Size is a WPF struct, so it is boxed into the argument array.
        object[] args = new Object[1];
        args[0] = (object)size;
        _safeInvokeMethod("HostWindowResized", args);
    }

    public void HostWindowMoved()
    {
        _safeInvokeMethod("HostWindowMoved", null);
    }

    public Visual GetRootVisual()
    {
        // Returns the core instance only when it derives from Visual; otherwise, or before the
        // instance exists, the result is null.
        Visual visual = m_Instance as Visual;
        if (null != visual)
            return visual;
        return null;
    }

    public void ShowContextualTab(string id, bool show)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)show;

        _safeInvokeMethod("ShowContextualTab", args);
    }

    public void ShowTab(string id, bool show)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)show;

        _safeInvokeMethod("ShowTab", args);
    }

    public void EnableTab(string id, bool enable)
    {
        object[] args = new Object[2];
        args[0] = (object)id;
        args[1] = (object)enable;

        _safeInvokeMethod("EnableTab", args);
    }

    public void SetCurrentTheme(int iTheme)
    {
        object[] args = new Object[1];
        args[0] = (object)iTheme;

        _safeInvokeMethod("SetCurrentTheme", args);
    }

    public void UpdateCommandState(int commandflag, string id, bool show)
    {
        // Three arguments, in the order flag, id, show.
        object[] args = new Object[3];
        args[0] = (object)commandflag;
        args[1] = (object)id;
        args[2] = (object)show;

        _safeInvokeMethod("UpdateCommandState", args);
    }

    public void SetEmbeddedUI(int iUIMode)
    {
        object[] args = new Object[1];
        args[0] = (object)iUIMode;

        _safeInvokeMethod("SetEmbeddedUI", args);
    }

    public void SetIsPanelEnabled(bool bEnabled)
    {
        object[] args = new Object[1];
        args[0] = (object)bEnabled;

        _safeInvokeMethod("SetIsPanelEnabled", args);
    }

    public bool IsKeyTipsVisible()
    {
        // The result is unboxed directly to bool, so the core method must return a bool;
        // IsRibbonGetFocus and DoesRibbonControlAcceptKeyboardInput rely on the same cast.
        return (bool)_safeInvokeMethod("IsKeyTipsVisible", null);
    }

    public bool IsRibbonGetFocus()
    {
        return (bool)_safeInvokeMethod("IsRibbonGetFocus", null);
    }

    public void SetActiveRibbon()
    {
        _safeInvokeMethod("SetActiveRibbon", null);
    }

    public void UnpinPanels()
    {
        _safeInvokeMethod("UnpinPanels", null);
    }

    public void SetKeyTipsVisible(bool bVisible)
    {
        object[] args = new Object[1];
        args[0] = (object)bVisible;

        _safeInvokeMethod("SetKeyTipsVisible", args);
    }

    public bool DoesRibbonControlAcceptKeyboardInput()
    {
        return (bool)_safeInvokeMethod("DoesRibbonControlAcceptKeyboardInput", null);
    }

    public string GetSearchContent()
    {
        // With the (string) cast, a null result comes back as null, while a result of any other
        // type throws InvalidCastException.
        return (string)_safeInvokeMethod("GetSearchContent", null);
    }

    public void LoadRibbonContent(string ribbonContent)
    {
        object[] args = new Object[1];
        args[0] = (object)ribbonContent;

        _safeInvokeMethod("LoadRibbonContent", args);
    }

    public void ShowHelp(string helpSource, string helpContext)
    {
        object[] args = new Object[2];
        args[0] = (object)helpSource;
        args[1] = (object)helpContext;

        _safeInvokeMethod("ShowHelp", args);
    }

    /// <summary>
    /// The two Load overloads name the same core method and differ only in whether a file argument
    /// is passed.
    /// </summary>
    public void Load(string file)
    {
        object[] args = new Object[1];
        args[0] = (object)file;

        _safeInvokeMethod("Load", args);
    }

    public void Load()
    {
        _safeInvokeMethod("Load", null);
    }

    public void LoadRibbonState(string file)
    {
        object[] args = new Object[1];
        args[0] = (object)file;

        _safeInvokeMethod("LoadRibbonState", args);
    }

    public void SaveRibbonState(string file)
    {
        object[] args = new Object[1];
        args[0] = (object)file;

        _safeInvokeMethod("SaveRibbonState", args);
    }

    public void AddWorkspaceItem(string commandID, string name, bool bCurrent)
    {
        object[] args = new Object[3];
        args[0] = (object)commandID;
        args[1] = (object)name;
        args[2] = (object)bCurrent;

        _safeInvokeMethod("AddWorkspaceItem", args);
    }

    public void RemoveWorkspaceItem(int workspaceindex)
    {
        object[] args = new Object[1];
        args[0] = (object)workspaceindex;

        _safeInvokeMethod("RemoveWorkspaceItem", args);
    }

    public void RenameWorkspaceItem(int workspaceIndex, string newName)
    {
        object[] args = new Object[2];
        args[0] = (object)workspaceIndex;
        args[1] = (object)newName;

        _safeInvokeMethod("RenameWorkspaceItem", args);
    }

    public void AddAnimationItem(string name, bool addSelectAnimationText)
    {
        object[] args = new Object[2];
        args[0] = (object)name;
        args[1] = (object)addSelectAnimationText;

        _safeInvokeMethod("AddAnimationItem", args);
    }

    public void RemoveSelectAnimationText()
    {
        _safeInvokeMethod("RemoveSelectAnimationText", null);
    }

    public void ResetAnimationItems()
    {
        _safeInvokeMethod("ResetAnimationItems", null);
    }

    public void SetAnimationItemsCurSel(int currentSel)
    {
        object[] args = new Object[1];
        args[0] = (object)currentSel;

        _safeInvokeMethod("SetAnimationItemsCurSel", args);
    }

    public void UpdateUIValue(string name, int value)
    {
        object[] args = new Object[2];
        args[0] = (object)name;
        args[1] = (object)value;

        _safeInvokeMethod("UpdateUIValue", args);
    }

    public void AddMenuItem(string parentId, string id, string text)
    {
        object[] args = new Object[3];
        args[0] = (object)parentId;
        args[1] = (object)id;
        args[2] = (object)text;

        _safeInvokeMethod("AddMenuItem", args);
    }

    public void RemoveMenuItems(string id)
    {
        object[] args = new Object[1];
        args[0] = (object)id;

        _safeInvokeMethod("RemoveMenuItems", args);
    }

    public void SetFindTextToRibbon(string text)
    {
        object[] args = new Object[1];
        args[0] = (object)text;

        _safeInvokeMethod("SetFindTextToRibbon", args);
    }

    public void UpdateUIWithNoValue(string id)
    {
        object[] args = new Object[1];
        args[0] = (object)id;

        _safeInvokeMethod("UpdateUIWithNoValue", args);
    }

    public void UpdateWorkspaceListCurrent(int layoutIndex)
    {
        object[] args = new Object[1];
        args[0] = (object)layoutIndex;

        _safeInvokeMethod("UpdateWorkspaceListCurrent", args);
    }

    public void SetActiveTab(string id)
    {
        object[] args = new Object[1];
        args[0] = (object)id;

        _safeInvokeMethod("SetActiveTab", args);
    }

    public string GetActiveTab()
    {
        object iResult = _safeInvokeMethod("GetActiveTab", null);

        return (string)iResult;
    }

    /// <summary>
    /// Visibility, Width and Height are read and written on the core instance by property name; the
    /// getters unbox directly, so each property must hold a value of exactly that type.
    /// </summary>
    public Visibility Visibility
    {
        get
        {
            return (Visibility)_safeGetProperty("Visibility");
        }
        set
        {
            _safeSetProperty("Visibility", (object)value);
        }
    }

    public double Width
    {
        get
        {
            return (double)_safeGetProperty("Width");
        }
        set
        {
            _safeSetProperty("Width", (object)value);
        }
    }
    
    public double Height
    {
        get
        {
            return (double)_safeGetProperty("Height");
        }
        set
        {
            _safeSetProperty("Height", (object)value);
        }
    }

    /// <summary>
    /// Can be replaced or set to null at any time, because each handler reads m_service when its
    /// event fires.
    /// </summary>
    public void SetApplicationService(DesignReviewApplicationServices service)
    {
        m_service = service;
    }

    private void OnSizeChanged(object Sender, SizeChangedEventArgs e)
    {
        // Only the new size reaches the host, through DesignReviewApplicationServices.SizeChanged.
        if (null != m_service)
            m_service.SizeChanged(e.PreviousSize, e.NewSize);
    }

    private void OnExecuteCommand(object Sender, Autodesk.DesignReview.Core.ExecuteCommandEventArgs e)
    {
        if (null != m_service) 
            m_service.HandleCommand(e.CommandID, e.CommandIndex);
    }

    /// <summary>
    /// Takes no arguments, matching the UpdateQATEventHandler used when this handler was hooked.
    /// </summary>
    private void OnUpdateQAT()
    {
        if (null != m_service)
            m_service.UpdateQAT();
    }
};
