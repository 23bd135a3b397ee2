// The application's calls into the bridge module (b): the signatures object, InfoCenter's
// connector and toolbar, the module start.
extern alias bridge;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.Internal.InfoCenter;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows;
using B = bridge::Module1;

internal static partial class Commands
{
    // signatures FILE: creates the signatures object, validates FILE, reads its signer, releases it.
    public static unsafe int signatures(string[] args)
    {
        fixed (char* title = "Select a certificate", msg = "Sign with", file = args[0])
        {
            bridge::IDesignReviewDigitalSignatures* signatures = B.CreateDigitalSignatures(title, msg);
            bridge::ManagedDigitalSignature* d = (bridge::ManagedDigitalSignature*) signatures;
            Console.WriteLine("ValidatePackage: " + B.ValidatePackage(d, file));
            Console.WriteLine("IsSignatureValid: " + B.IsSignatureValid(d));
            Console.WriteLine("FetchCertificate: " + B.FetchCertificate(d, file));
            Console.WriteLine("CertificateExists: " + B.CertificateExists(d));
            char* name = B.FetchSubjectName(d);
            Console.WriteLine("FetchSubjectName: " + (name == null ? "(none)" : new string(name)));
            Marshal.FreeHGlobal(new IntPtr(name));
            Console.WriteLine("FetchValidationFlag: " + B.FetchValidationFlag(d));
            B.ReleaseDigitalSignatures(signatures);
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
        B.DisableInfoCenterItem(null, 0U, 0UL, 0L, null);
        PrintToolBar("after DisableInfoCenterItem");
        B.DisableRibbonItems();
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
        Console.WriteLine("LoaderReady: " + B.LoaderReady + ", domains: " + B.DomainCount + ", process part started: " + B.DefaultDomainStarted);
        B._atexit_m(&OnExit);
        return 0;
    }

    private static void OnExit()
    {
        Console.WriteLine("exit function ran");
    }
}
