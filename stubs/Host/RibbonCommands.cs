// The application's quick access toolbar and application menu (the bridge module's bridges over
// Core): the bridge calls given on the command line, the resulting state, and what the viewer
// receives when the user clicks a command or pins a recent document.
extern alias bridge;
using System;
using System.Reflection;
using Autodesk.DesignReview.Core;
using Autodesk.Windows;
using Module1 = bridge::Module1;

internal static partial class Commands
{
    // qat [enable|toggle|show:ID=true|false]... [click:ID]...
    public static unsafe int qat(string[] args)
    {
        bridge::DesignReviewQATBarImpl* impl = (bridge::DesignReviewQATBarImpl*) Module1.CreateQATBar();
        bridge::DesignReviewQATBarBridge qat = Module1.ResolveQatBarBridge(&impl->m_bridge);
        qat.SetViewer(new Viewer());
        qat.LoadDefaultContent();
        QuickAccessToolBar toolBar = ((DesignReviewQATBar) CoreInstance(qat)).m_toolBar;
        foreach (string arg in args)
        {
            string[] a = arg.Split(':', '=');
            Console.WriteLine(arg);
            if (a[0] == "enable") qat.EnableCommand(a[1], bool.Parse(a[2]));
            if (a[0] == "toggle") qat.ToggleCommand(a[1], bool.Parse(a[2]));
            if (a[0] == "show") qat.ShowCommand(a[1], bool.Parse(a[2]));
            if (a[0] == "click")
                foreach (RibbonItem item in toolBar.Items)
                    if (item.Id == a[1])
                        ((RibbonButton) item).Execute();
        }
        foreach (RibbonItem item in toolBar.Items)
            Console.WriteLine("  " + item.Id + " enabled=" + item.IsEnabled + " visible=" + item.IsVisible + (item is RibbonToggleButton t ? " checked=" + t.IsChecked : ""));
        return 0;
    }

    // menu [enable|show:ID=true|false]... [begin] [add:PATH=isOpening]... [end] [tooltip:show|close] [pin:PATH=true|false]...
    public static unsafe int menu(string[] args)
    {
        bridge::DesignReviewMenuBrowserImpl* impl = (bridge::DesignReviewMenuBrowserImpl*) Module1.CreateMenuBrowser();
        bridge::DesignReviewMenuBrowserBridge menu = Module1.ResolveMenuBrowserBridge(&impl->m_bridge);
        menu.SetViewer(new Viewer());
        ApplicationMenu appMenu = ((DesignReviewAppMenu) CoreInstance(menu)).m_menu;
        foreach (string arg in args)
        {
            string[] a = arg.Split(new[] { ':' }, 2);
            string[] v = a.Length > 1 ? a[1].Split('=') : a;
            Console.WriteLine(arg);
            if (a[0] == "enable") menu.EnableMenuItem(v[0], bool.Parse(v[1]));
            if (a[0] == "show") menu.ShowMenuItem(v[0], bool.Parse(v[1]));
            if (a[0] == "begin") menu.BeginUpdateRecentDocument();
            if (a[0] == "add") menu.AddRecentDocument(v[0], bool.Parse(v[1]));
            if (a[0] == "end") menu.EndUpdateRecentDocument();
            if (arg == "tooltip:show") menu.ShowAppButtonTooltip();
            if (arg == "tooltip:close") menu.CloseAppButtonTooltip();
            if (a[0] == "pin")
                foreach (RibbonDocumentItem document in appMenu.RecentDocuments)
                    if (document.Id == v[0])
                        document.IsPinned = bool.Parse(v[1]);
        }
        foreach (RibbonItem item in appMenu.Items)
            Console.WriteLine("  " + item.Id + " enabled=" + item.IsEnabled + " visible=" + item.IsVisible);
        Console.WriteLine("  tooltip \"" + appMenu.ToolTip + "\" open=" + appMenu.IsToolTipOpen);
        foreach (RibbonDocumentItem document in appMenu.RecentDocuments)
            Console.WriteLine("  recent " + document.Text + " (" + document.Id + ") open=" + document.IsOpen + " pinned=" + document.IsPinned);
        return 0;
    }

    private static object CoreInstance(bridge::ReflectionHost host)
    {
        return typeof(bridge::ReflectionHost).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
    }

    // The application's viewer: prints what the bridges pass on to it.
    private class Viewer : bridge::IAdDwfViewer
    {
        public void ExecuteCommand(string id, int index) { Console.WriteLine("  viewer: ExecuteCommand " + id + " index " + index); }
        public void DocumentItemPinChanged(string documentName, bool isPinned) { Console.WriteLine("  viewer: DocumentItemPinChanged " + documentName + " pinned=" + isPinned); }
        public void RibbonSizeChanged(double width, double height) { Console.WriteLine("  viewer: RibbonSizeChanged " + width + "x" + height); }
        public void UpdateQAT() { Console.WriteLine("  viewer: UpdateQAT"); }
    }
}
