// Stand-in for the maker's UI library (not available here): InfoCenter, its connector interface
// and product profile, and its toolbar with the help button. Plain classes, no WPF.
using System;
using System.Globalization;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows.ToolBars;

namespace Autodesk.Internal.InfoCenter
{
    public class ProductProfile
    {
        public string ProductHKCUPath { get; set; }
        public string ProductHKLMPath { get; set; }
        public string ProductMsiGuid { get; set; }
        public string ProductName { get; set; }
        public string ProductNameVersion { get; set; }
        public string SerialNumber { get; set; }
        public string ProductLine { get; set; }
        public string Release { get; set; }
        public string Locale { get; set; }
        public string ProductPath { get; set; }
        public string UserDataFilePath { get; set; }
    }

    public interface ICommunicationCenterConnector
    {
        ProductProfile GetProductProfile();
        string ProductRootKey { get; }
        string SubAwareClientInfo { get; }
        void LaunchSubAwareModule(short resReqId, string CourseId, string ModuleId);
        CultureInfo CurrentUICulture();
        string CurrentProfileKey { get; }
        string SubAwareServiceUrl { get; }
        string SearchServiceUrl { get; }
        event EventHandler<EventArgs> CurrentProfileChanged;
    }

    // InfoCenter takes the product's connector and reads the product's settings through it.
    public static class InfoCenterManager
    {
        public static ProductProfile Profile { get; private set; }
        public static string ProductRootKey { get; private set; }
        public static CultureInfo Culture { get; private set; }
        public static string SubAwareServiceUrl { get; private set; }
        public static string SearchServiceUrl { get; private set; }

        public static void SetConnector(ICommunicationCenterConnector connector)
        {
            Profile = connector.GetProductProfile();
            ProductRootKey = connector.ProductRootKey;
            Culture = connector.CurrentUICulture();
            SubAwareServiceUrl = connector.SubAwareServiceUrl;
            SearchServiceUrl = connector.SearchServiceUrl;
        }
    }
}

namespace Autodesk.Windows.ToolBars
{
    public class ToolBar
    {
        public Autodesk.Windows.ValidatingRibbonItemCollection Items { get; } = new Autodesk.Windows.ValidatingRibbonItemCollection();
    }
}

namespace Autodesk.Private.Windows.ToolBars
{
    public class ToolBarControl
    {
        public ToolBar Source { get; } = new ToolBar();
    }
}

namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        private static ToolBarControl infoCenterToolBar;

        // InfoCenter's toolbar: search box, its buttons and separators (17 items).
        public static object InfoCenterToolBar
        {
            get
            {
                // Built once on the first get and then kept, the toolbar holds seventeen bare
                // RibbonItem placeholders with ids InfoCenterItem0 to InfoCenterItem16, which
                // carry no search box or button behaviour.
                if (infoCenterToolBar == null)
                {
                    infoCenterToolBar = new ToolBarControl();
                    for (int i = 0; i < 17; i++)
                        infoCenterToolBar.Source.Items.Add(new RibbonItem { Id = "InfoCenterItem" + i });
                }
                return infoCenterToolBar;
            }
        }

        public static RibbonItem HelpButton { get; } = new RibbonItem { Id = "Help" };
    }
}
