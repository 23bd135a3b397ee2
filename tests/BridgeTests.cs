/*
 * Exercises the bridge assembly from the managed side. The tests cover the digital signatures
 * object's lifetime and its trace listener, the info center connector and toolbar, module start
 * and unload, reflection bridges onto core classes that are absent or cannot load, and a failing
 * start. The unload test calls OnProcessUnload directly, and its asserts show that this leaves
 * StringManager and the lock object null. The static exitRuns counter is shared state that only
 * that test touches.
 */
extern alias bridge;
using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Internal.InfoCenter;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows;
using Xunit;
using Module1 = bridge::Module1;

public class BridgeTests
{
    /// <summary>
    /// Counts CountExit runs. The unload test registers CountExit once and expects 1 after two
    /// unload calls, so the exit list must run only once.
    /// </summary>
    private static int exitRuns;

    private static void CountExit()
    {
        exitRuns++;
    }

    // A bridge onto a Core class by name, as the part's bridges are.
    private class CoreBridge : bridge::ReflectionHost
    {
        /// <summary>
        /// Creates the core instance by type name and then hooks CommandExecute with an empty
        /// handler. For a missing or unloadable type, neither step may throw.
        /// </summary>
        public CoreBridge(string typeName)
        {
            _createDesignReviewCoreInstance(typeName);
            _safeHookEvent("CommandExecute", new Autodesk.DesignReview.Core.ExecuteCommandEventHandler((s, e) => { }));
        }

        /// <summary>
        /// Public wrappers over the host's protected _safe members, so the tests can call them from
        /// outside the class.
        /// </summary>
        public object Call(string name) { return _safeInvokeMethod(name, null); }
        public object Get(string name) { return _safeGetProperty(name); }
        public void Set(string name, object value) { _safeSetProperty(name, value); }
    }

    [Fact]
    public unsafe void SignaturesObjectKeepsItsReferenceUntilReleased()
    {
        string file = Path.GetTempFileName();
        // Baseline count: creating the signatures object adds one listener, and releasing it must
        // remove that listener again.
        int listeners = Trace.Listeners.Count;
        // The temp file exists but is empty, so it is not a package. ValidatePackage and
        // FetchCertificate give it the same -4 that a missing file gets.
        fixed (char* title = "title", msg = "message", name = file)
        {
            bridge::IDesignReviewDigitalSignatures* signatures = Module1.CreateDigitalSignatures(title, msg);
            bridge::ManagedDigitalSignature* d = (bridge::ManagedDigitalSignature*) signatures;
            Assert.NotNull(Module1.ReadSignatureRef((bridge::SignatureRefHandle*) d));
            Assert.Equal(listeners + 1, Trace.Listeners.Count);
            Assert.Equal(-4, Module1.ValidatePackage(d, name));
            Assert.Equal(-4, Module1.FetchCertificate(d, name));
            // No certificate has been fetched yet, so none exists and the subject name pointer is
            // null.
            Assert.False(Module1.CertificateExists(d));
            Assert.True(Module1.FetchSubjectName(d) == null);
            Module1.ReleaseDigitalSignatures(signatures);
        }
        Assert.Equal(listeners, Trace.Listeners.Count);
        File.Delete(file);
    }

    [Fact]
    public void InfoCenterReadsTheProductThroughTheConnector()
    {
        using (bridge::DesignReviewCommCtrConnector connector = new bridge::DesignReviewCommCtrConnector())
        {
            InfoCenterManager.SetConnector(connector);
        }
        Assert.False(string.IsNullOrEmpty(InfoCenterManager.ProductRootKey));
        // The connector supplies one root key for both registry paths. The product path is the app
        // base directory, and the culture is the current thread's UI culture.
        Assert.Equal(InfoCenterManager.ProductRootKey, InfoCenterManager.Profile.ProductHKCUPath);
        Assert.Equal(InfoCenterManager.ProductRootKey, InfoCenterManager.Profile.ProductHKLMPath);
        Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, InfoCenterManager.Profile.ProductPath);
        Assert.Equal(System.Threading.Thread.CurrentThread.CurrentUICulture, InfoCenterManager.Culture);
    }

    [Fact]
    public unsafe void InfoCenterToolBarItemsAreDisabledAndHidden()
    {
        var items = ((ToolBarControl) ComponentManager.InfoCenterToolBar).Source.Items;
        // With null and zero arguments, this disables item 2 only; item 3 stays enabled.
        Module1.DisableInfoCenterItem(null, 0U, 0UL, 0L, null);
        Assert.False(items[2].IsEnabled);
        Assert.True(items[3].IsEnabled);
        Module1.DisableRibbonItems();
        for (int i = 0; i < items.Count; i++)
        {
            // Worked pattern: only items 0, 1, 7, 13, 14 and 15 stay enabled. Items 13 and 14 are
            // enabled yet hidden.
            Assert.Equal(i < 2 || i == 7 || i >= 13 && i <= 15, items[i].IsEnabled);
            Assert.Equal(i != 13 && i != 14, items[i].IsVisible);
        }
        Assert.False(ComponentManager.HelpButton.IsVisible);
    }

    [Fact]
    public unsafe void ModuleStartsAndItsExitFunctionsRunOnceAtUnload()
    {
        Assert.True(Module1.IsLoaderReady());
        Assert.True(Module1.StringManager != null);
        // Passes the address of the static CountExit as the exit function pointer.
        Module1._atexit_m(&CountExit);
        Module1.OnProcessUnload(null, EventArgs.Empty);
        // The second unload must not run the exit list again, so exitRuns stays 1.
        Module1.OnProcessUnload(null, EventArgs.Empty);
        Assert.Equal(1, exitRuns);
        Assert.True(Module1.StringManager == null);
        Assert.Null(Module1.GetLockObject());
    }

    [Fact]
    public void BridgeStaysInertWhenItsCoreClassIsAbsentOrCannotLoad()
    {
        // One type name that does not exist and one that exists but cannot load. Each bridge must
        // return null from a method and a property, and must ignore a set.
        foreach (string typeName in new[] { "Autodesk.DesignReview.Core.Absent", "Autodesk.DesignReview.Core.DesignReviewRibbon" })
        {
            CoreBridge bridge = new CoreBridge(typeName);
            Assert.Null(bridge.Call("Load"));
            Assert.Null(bridge.Get("Width"));
            bridge.Set("Width", 10.0);
        }
    }

    [Fact]
    public void FailingStartRaisesModuleLoadExceptionWithTheStagesMessage()
    {
        Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n", FailingStart.Message(typeof(Module1).Assembly));
    }
}
