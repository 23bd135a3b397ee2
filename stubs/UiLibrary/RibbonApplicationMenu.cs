// Stand-in for the maker's UI library (not available here): the ribbon's application menu (its
// button's tooltip, menu items, recent documents that the user can pin). Plain classes, no WPF.
using System;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace Autodesk.Windows
{
    [ContentProperty("Items")]
    public class ApplicationMenu : RibbonItem
    {
        public ValidatingRibbonItemCollection Items { get; } = new ValidatingRibbonItemCollection();
        public Collection<RibbonDocumentItem> RecentDocuments { get; } = new Collection<RibbonDocumentItem>();
        public string ToolTip { get; set; }
        public bool IsToolTipOpen { get; set; }
    }

    public class RibbonDocumentItem : RibbonItem
    {
        private bool m_isPinned;

        public event EventHandler PinChanged;

        public bool IsOpen { get; set; }

        public bool IsPinned
        {
            get { return m_isPinned; }
            set
            {
                if (m_isPinned == value)
                    return;
                m_isPinned = value;
                PinChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
