/*
 * Glue between the native viewer and the managed Core classes. ReflectionHost creates a Core class
 * by name and reaches it only through reflection, so while no instance exists every hook and call
 * does nothing and returns null. The bridge classes keep the viewer given to SetViewer and pass
 * Core's command and pin events on to it, dropping them while no viewer is set.
 * CDesignReviewRibbonHost passes the ribbon's commands, size changes and toolbar updates to the
 * viewer, and DesignReviewApplicationServices forwards commands to that host.
 */
using System;
using System.IO;
using System.Reflection;

internal partial class ReflectionHost
{
    // Creates the named Core class; the bridge stays inert (no instance) when Core lacks it or
    // cannot load it (Core's ribbon derives from a WPF element).
    protected void _createDesignReviewCoreInstance(string typeName)
    {
        // Removing the handler before adding it keeps the static handler registered at most once,
        // however often an instance is created; removing a handler that is absent does nothing.
        ResolveEventHandler resolve = new ResolveEventHandler(DesignReviewRibbon.DesignReviewResolveEventHandler);
        AppDomain.CurrentDomain.AssemblyResolve -= resolve;
        AppDomain.CurrentDomain.AssemblyResolve += resolve;
        try
        {
            // GetType returns null for an unknown name; load failures of the assembly or of its
            // dependencies are caught here and also leave m_Type null.
            m_Type = typeof(Autodesk.DesignReview.Core.ExecuteCommandEventArgs).Assembly.GetType(typeName);
        }
        catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException || e is FileLoadException)
        {
            m_Type = null;
        }
        if (null != m_Type)
            m_Instance = Activator.CreateInstance(m_Type);
    }

    protected void _safeHookEvent(string eventName, Delegate handler)
    {
        // The named event must exist on the type; the handler is attached to this one instance.
        if (null != m_Instance)
            m_Type.GetEvent(eventName).AddEventHandler(m_Instance, handler);
    }

    // Calls the method that takes these arguments; isRef marks the ones passed by reference.
    protected Object _safeInvokeMethod(string methodName, object[] args, bool[] isRef)
    {
        if (null == m_Instance)
            return null;
        ParameterModifier[] modifiers = null;
        if (null != isRef)
        {
            // One ParameterModifier covers the whole argument list. For example, isRef {false,
            // true} marks only the second argument as by reference, and InvokeMember writes that
            // argument's new value back into args.
            modifiers = new ParameterModifier[] { new ParameterModifier(isRef.Length) };
            for (int i = 0; i < isRef.Length; i++)
                modifiers[0][i] = isRef[i];
        }
        return m_Type.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, m_Instance, args, modifiers, null, null);
    }

    protected Object _safeGetProperty(string name, object[] index)
    {
        if (null == m_Instance)
            return null;
        return m_Type.InvokeMember(name, BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, m_Instance, index);
    }

    protected void _safeSetProperty(string name, object value, object[] index)
    {
        if (null == m_Instance)
            return;
        // The value goes after the index arguments: index [2] with value v gives args [2, v], and
        // no index gives [v].
        object[] args = new object[(null == index ? 0 : index.Length) + 1];
        if (null != index)
            index.CopyTo(args, 0);
        args[args.Length - 1] = value;
        m_Type.InvokeMember(name, BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance, null, m_Instance, args);
    }
};

internal partial class DesignReviewQATBarBridge
{
    public void SetViewer(IAdDwfViewer viewer)
    {
        m_pViewer = viewer;
    }

    private void OnExecuteCommand(object Sender, Autodesk.DesignReview.Core.ExecuteCommandEventArgs e)
    {
        if (null != m_pViewer)
            m_pViewer.ExecuteCommand(e.CommandID, e.CommandIndex);
    }
};

internal partial class DesignReviewMenuBrowserBridge
{
    public void SetViewer(IAdDwfViewer viewer)
    {
        m_pViewer = viewer;
    }

    private void DocumentItemPinChanged(object Sender, Autodesk.DesignReview.Core.DocumentItemPinChangedEventArgs e)
    {
        if (null != m_pViewer)
            m_pViewer.DocumentItemPinChanged(e.DocumentName, e.IsPinned);
    }
};

internal partial class DesignReviewApplicationServices
{
    public void HandleCommand(string id, int index)
    {
        if (null != _ribbonHost)
            _ribbonHost.HandleCommand(id, index);

        // Keeps this object reachable until the forwarded call has returned.
        GC.KeepAlive(this);
    }
}

// The application's ribbon window: it holds the ribbon and passes the ribbon's size changes,
// commands and quick access toolbar updates on to the viewer.
internal class CDesignReviewRibbonHost
{
    private IAdDwfViewer m_pViewer;
    public DesignReviewRibbon Ribbon;

    public CDesignReviewRibbonHost(IAdDwfViewer viewer, DesignReviewRibbon ribbon)
    {
        m_pViewer = viewer;
        Ribbon = ribbon;
        // The ribbon gets a services object that points back here, so its commands reach
        // HandleCommand and, from there, the viewer's ExecuteCommand.
        ribbon.SetApplicationService(new DesignReviewApplicationServices(this));
    }

    public void SizeChanged(double width, double height)
    {
        m_pViewer.RibbonSizeChanged(width, height);
    }

    public void UpdateQAT()
    {
        m_pViewer.UpdateQAT();
    }

    public void HandleCommand(string id, int index)
    {
        m_pViewer.ExecuteCommand(id, index);
    }
}
