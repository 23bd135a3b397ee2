// Stand-in for the maker's UI library (not available here): the ribbon control with its tabs,
// panels, quick access toolbar and application menu, and its XAML namespace. Plain classes, no WPF.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:ui-library-ribbon", "Autodesk.Windows")]

namespace Autodesk.Windows
{
    [ContentProperty("Tabs")]
    public class RibbonControl
    {
        private RibbonTab m_activeTab;

        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
        public QuickAccessToolBar QuickAccessToolBar { get; set; } = new QuickAccessToolBar();
        public ApplicationMenu ApplicationMenu { get; set; } = new ApplicationMenu();
        public int Theme { get; set; }
        public bool IsKeyTipsVisible { get; set; }

        public RibbonTab ActiveTab
        {
            get { return m_activeTab ?? Tabs.FirstOrDefault(); }
            set { m_activeTab = value; }
        }
    }

    [ContentProperty("Panels")]
    public class RibbonTab : RibbonItem
    {
        public bool IsContextualTab { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    [ContentProperty("Items")]
    public class RibbonPanel : RibbonItem
    {
        public bool IsPinned { get; set; }
        public ValidatingRibbonItemCollection Items { get; } = new ValidatingRibbonItemCollection();
    }

    [ContentProperty("Items")]
    public class QuickAccessToolBar : RibbonItem
    {
        public ValidatingRibbonItemCollection Items { get; } = new ValidatingRibbonItemCollection();
    }
}
