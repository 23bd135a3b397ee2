/*
 * Builds the quick access toolbar and the application menu through Module1's native factories. For
 * each one it resolves the managed bridge from the impl's m_bridge, gives it a recording Viewer,
 * and then inspects the underlying controls. The core object behind a bridge is reached by
 * reflection on ReflectionHost's private m_Instance. State flattens the items into one string, so
 * a single assert covers ids, enabled, visible and checked. The viewer must be set before any
 * click or pin, so that the event has a target.
 */
extern alias bridge;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.DesignReview.Core;
using Autodesk.Windows;
using Xunit;
using Module1 = bridge::Module1;

public class RibbonTests
{
    // The application's viewer: records what the bridges pass on.
    private class Viewer : bridge::IAdDwfViewer
    {
        /// <summary>
        /// Records each call as one string: "id index", "name pinned", "widthxheight" or
        /// "UpdateQAT".
        /// </summary>
        public readonly List<string> Received = new List<string>();
        public void ExecuteCommand(string id, int index) { Received.Add(id + " " + index); }
        public void DocumentItemPinChanged(string documentName, bool isPinned) { Received.Add(documentName + " " + isPinned); }
        public void RibbonSizeChanged(double width, double height) { Received.Add(width + "x" + height); }
        public void UpdateQAT() { Received.Add("UpdateQAT"); }
    }

    private static object CoreInstance(bridge::ReflectionHost host)
    {
        // Reads the private m_Instance field, the core object the bridge forwards to, so the test
        // can reach its m_toolBar or m_menu.
        return typeof(bridge::ReflectionHost).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
    }

    private static unsafe bridge::DesignReviewQATBarBridge CreateQATBar(Viewer viewer)
    {
        bridge::DesignReviewQATBarImpl* impl = (bridge::DesignReviewQATBarImpl*) Module1.CreateQATBar();
        // Resolves the managed bridge from the address of the impl's m_bridge field.
        bridge::DesignReviewQATBarBridge qat = Module1.ResolveQatBarBridge(&impl->m_bridge);
        qat.SetViewer(viewer);
        // Without the default content, the toolbar has no items for the later asserts to find.
        qat.LoadDefaultContent();
        return qat;
    }

    private static unsafe bridge::DesignReviewMenuBrowserBridge CreateMenuBrowser(Viewer viewer)
    {
        bridge::DesignReviewMenuBrowserImpl* impl = (bridge::DesignReviewMenuBrowserImpl*) Module1.CreateMenuBrowser();
        bridge::DesignReviewMenuBrowserBridge menu = Module1.ResolveMenuBrowserBridge(&impl->m_bridge);
        menu.SetViewer(viewer);
        return menu;
    }

    private static string State(IEnumerable<RibbonItem> items)
    {
        // Appends a suffix for each non-default state. For example, a disabled, hidden item "X"
        // becomes "X-disabled-hidden", and a checked toggle gets "-checked".
        return string.Join(" ", items.Select(i => i.Id + (i.IsEnabled ? "" : "-disabled") + (i.IsVisible ? "" : "-hidden") + ((i as RibbonToggleButton)?.IsChecked == true ? "-checked" : "")));
    }

    [Fact]
    public void QATBarChangesItsCommandsAndAClickedCommandReachesTheViewer()
    {
        Viewer viewer = new Viewer();
        bridge::DesignReviewQATBarBridge qat = CreateQATBar(viewer);
        qat.EnableCommand("ID_FILE_SAVE", false);
        qat.ToggleCommand("ID_VIEW_FULLSCREEN", true);
        qat.ShowCommand("ID_EDIT_REDO", false);
        QuickAccessToolBar toolBar = ((DesignReviewQATBar) CoreInstance(qat)).m_toolBar;
        Assert.Equal("ID_FILE_OPEN ID_FILE_SAVE-disabled ID_FILE_PRINT ID_EDIT_UNDO ID_EDIT_REDO-hidden ID_VIEW_FULLSCREEN-checked", State(toolBar.Items));

        // Executes both Save and Print, but only Print reaches the viewer, with index 0, because
        // Save was disabled.
        foreach (RibbonButton button in toolBar.Items.Where(i => i.Id == "ID_FILE_PRINT" || i.Id == "ID_FILE_SAVE"))
            button.Execute();
        Assert.Equal(new[] { "ID_FILE_PRINT 0" }, viewer.Received);
    }

    [Fact]
    public void QATBarIgnoresAnUnknownCommandId()
    {
        bridge::DesignReviewQATBarBridge qat = CreateQATBar(new Viewer());
        QuickAccessToolBar toolBar = ((DesignReviewQATBar) CoreInstance(qat)).m_toolBar;
        string before = State(toolBar.Items);
        // An id with no matching item is ignored by all three calls, so State is unchanged.
        qat.EnableCommand("ID_UNKNOWN", false);
        qat.ToggleCommand("ID_UNKNOWN", true);
        qat.ShowCommand("ID_UNKNOWN", false);
        Assert.Equal(before, State(toolBar.Items));
    }

    [Fact]
    public void AppMenuChangesItsItemsListsRecentDocumentsAndAPinReachesTheViewer()
    {
        Viewer viewer = new Viewer();
        bridge::DesignReviewMenuBrowserBridge menu = CreateMenuBrowser(viewer);
        ApplicationMenu appMenu = ((DesignReviewAppMenu) CoreInstance(menu)).m_menu;
        menu.EnableMenuItem("ID_FILE_SAVE_AS", false);
        menu.ShowMenuItem("ID_APP_EXIT", false);
        Assert.Equal("ID_FILE_NEW ID_FILE_OPEN ID_FILE_SAVE ID_FILE_SAVE_AS-disabled ID_FILE_PRINT ID_FILE_CLOSE ID_APP_EXIT-hidden", State(appMenu.Items));

        menu.ShowAppButtonTooltip();
        Assert.True(appMenu.IsToolTipOpen);
        menu.CloseAppButtonTooltip();
        Assert.False(appMenu.IsToolTipOpen);

        menu.BeginUpdateRecentDocument();
        // The flag given here shows up as IsOpen. The item's Text is only the file name, while its
        // Id keeps the full path.
        menu.AddRecentDocument("/docs/plan.dwf", true);
        menu.AddRecentDocument("/docs/site.dwfx", false);
        menu.EndUpdateRecentDocument();
        Assert.Equal(new[] { "plan.dwf True", "site.dwfx False" }, appMenu.RecentDocuments.Select(d => d.Text + " " + d.IsOpen));

        // Pinning item 1 passes its full path and True to DocumentItemPinChanged.
        appMenu.RecentDocuments[1].IsPinned = true;
        Assert.Equal(new[] { "/docs/site.dwfx True" }, viewer.Received);
    }

    [Fact]
    public void AppMenuRecentDocumentPassReplacesTheListKeepingPinsAndMayEmptyIt()
    {
        bridge::DesignReviewMenuBrowserBridge menu = CreateMenuBrowser(new Viewer());
        ApplicationMenu appMenu = ((DesignReviewAppMenu) CoreInstance(menu)).m_menu;
        menu.BeginUpdateRecentDocument();
        menu.AddRecentDocument("/docs/a.dwf", false);
        menu.AddRecentDocument("/docs/b.dwf", false);
        menu.EndUpdateRecentDocument();
        appMenu.RecentDocuments[1].IsPinned = true;

        menu.BeginUpdateRecentDocument();
        menu.AddRecentDocument("/docs/c.dwf", true);
        menu.AddRecentDocument("/docs/b.dwf", false);
        // Inside a pass the shown list is untouched, so it still holds the two earlier entries.
        Assert.Equal(2, appMenu.RecentDocuments.Count);
        menu.EndUpdateRecentDocument();
        // c is first and unpinned even though it is open; b keeps the pin it had before this pass.
        Assert.Equal(new[] { "/docs/c.dwf False", "/docs/b.dwf True" }, appMenu.RecentDocuments.Select(d => d.Id + " " + d.IsPinned));

        menu.BeginUpdateRecentDocument();
        // A pass with no additions empties the list.
        menu.EndUpdateRecentDocument();
        Assert.Empty(appMenu.RecentDocuments);
    }
}
