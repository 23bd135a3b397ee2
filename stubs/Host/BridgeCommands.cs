// The application's calls into the bridge module (b): the signatures object, InfoCenter's
// connector and toolbar, the module start.
extern alias bridge;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.Internal.InfoCenter;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows;
using Module1 = bridge::Module1;

internal static partial class Commands
{
    // signatures FILE: creates the signatures object, validates FILE, reads its signer, releases it.
    public static unsafe int signatures(string[] args)
    {
        fixed (char* title = "Select a certificate", msg = "Sign with", file = args[0])
        {
            bridge::IDesignReviewDigitalSignatures* signatures = Module1.CreateDigitalSignatures(title, msg);
            bridge::ManagedDigitalSignature* d = (bridge::ManagedDigitalSignature*) signatures;
            Console.WriteLine("ValidatePackage: " + Module1.ValidatePackage(d, file));
            Console.WriteLine("IsSignatureValid: " + Module1.IsSignatureValid(d));
            Console.WriteLine("FetchCertificate: " + Module1.FetchCertificate(d, file));
            Console.WriteLine("CertificateExists: " + Module1.CertificateExists(d));
            char* name = Module1.FetchSubjectName(d);
            Console.WriteLine("FetchSubjectName: " + (name == null ? "(none)" : new string(name)));
            Marshal.FreeHGlobal(new IntPtr(name));
            Console.WriteLine("FetchValidationFlag: " + Module1.FetchValidationFlag(d));
            Module1.ReleaseDigitalSignatures(signatures);
        }
        return 0;
    }

    // infocenter: the product hands its connector to InfoCenter; prints what InfoCenter read.
    public static int infocenter(string[] args)
    {
        using (bridge::DesignReviewCommCtrConnector connector = new bridge::DesignReviewCommCtrConnector())
        {
            InfoCenterManager.SetConnector(connector);
            foreach (PropertyInfo p in typeof(ProductProfile).GetProperties())
                Console.WriteLine(p.Name + ": " + p.GetValue(InfoCenterManager.Profile));
            Console.WriteLine("ProductRootKey: " + InfoCenterManager.ProductRootKey);
            Console.WriteLine("Culture: " + InfoCenterManager.Culture.DisplayName);
            Console.WriteLine("SubAwareServiceUrl: " + InfoCenterManager.SubAwareServiceUrl);
            Console.WriteLine("SearchServiceUrl: " + InfoCenterManager.SearchServiceUrl);
        }
        return 0;
    }

    // toolbar: InfoCenter's toolbar items (enabled, visible) after each call.
    public static unsafe int toolbar(string[] args)
    {
        PrintToolBar("before");
        Module1.DisableInfoCenterItem(null, 0U, 0UL, 0L, null);
        PrintToolBar("after DisableInfoCenterItem");
        Module1.DisableRibbonItems();
        PrintToolBar("after DisableRibbonItems");
        return 0;
    }

    private static void PrintToolBar(string when)
    {
        Console.WriteLine(when + ":");
        foreach (RibbonItem item in ((ToolBarControl) ComponentManager.InfoCenterToolBar).Source.Items)
            Console.WriteLine("  " + item.Id + " enabled=" + item.IsEnabled + " visible=" + item.IsVisible);
        Console.WriteLine("  " + ComponentManager.HelpButton.Id + " enabled=" + ComponentManager.HelpButton.IsEnabled + " visible=" + ComponentManager.HelpButton.IsVisible);
    }

    // start: the module's start state; an exit function registered now runs at process exit.
    public static unsafe int start(string[] args)
    {
        Console.WriteLine("LoaderReady: " + Module1.LoaderReady + ", domains: " + Module1.DomainCount + ", process part started: " + Module1.DefaultDomainStarted);
        Module1._atexit_m(&OnExit);
        return 0;
    }

    private static void OnExit()
    {
        Console.WriteLine("exit function ran");
    }
}
