/*
 * Wraps the application menu from the default ribbon content for the host. Items are found by id
 * among the menu's top-level items and enabled or shown, and the tooltip flag is set directly. A
 * pin change on a recent-document item comes back out as DocumentItemPinChanged, carrying the path
 * and the pin state. Recent documents go through a staging list, so a pass must run Begin, then
 * each Add, then End; the menu keeps showing the previous list until End copies the staged items
 * in.
 */
namespace Autodesk.DesignReview.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Autodesk.Windows;

    // The application menu: items the application enables and shows, the recent documents (a
    // Begin/Add/End pass replaces the list), the application button's tooltip; a recent document
    // pinned or unpinned by the user raises DocumentItemPinChanged.
    public class DesignReviewAppMenu
    {
        /// <summary>
        /// Each instance parses its own copy of the default content and keeps only its menu.
        /// </summary>
        internal ApplicationMenu m_menu = RibbonContent.LoadDefault().ApplicationMenu;
        private List<RibbonDocumentItem> m_recentDocuments = new List<RibbonDocumentItem>();

        public event DocumentItemPinChangedEventHandler DocumentItemPinChanged;

        public void EnableMenuItem(string id, bool enabled)
        {
            foreach (RibbonItem item in RibbonContent.Find(m_menu.Items, id))
                item.IsEnabled = enabled;
        }

        public void ShowMenuItem(string id, bool visible)
        {
            foreach (RibbonItem item in RibbonContent.Find(m_menu.Items, id))
                item.IsVisible = visible;
        }

        public void BeginUpdateRecentDocument()
        {
            m_recentDocuments.Clear();
        }

        public void AddRecentDocument(string path, bool isOpening)
        {
            // a document already listed keeps its item (and so its pin)
            RibbonDocumentItem item = m_menu.RecentDocuments.FirstOrDefault(d => d.Id == path);
            // The lookup runs over the list the menu shows now, not over the staged one, so adding
            // the same path twice in one pass stages the same item twice.
            if (item == null)
            {
                item = new RibbonDocumentItem { Id = path, Text = Path.GetFileName(path) };
                // The handler is attached only when the item is created, so a reused item is never
                // subscribed twice.
                item.PinChanged += OnPinChanged;
            }
            item.IsOpen = isOpening;
            m_recentDocuments.Add(item);
        }

        public void EndUpdateRecentDocument()
        {
            m_menu.RecentDocuments.Clear();
            foreach (RibbonDocumentItem item in m_recentDocuments)
                m_menu.RecentDocuments.Add(item);
        }

        public void ShowAppButtonTooltip()
        {
            m_menu.IsToolTipOpen = true;
        }

        public void CloseAppButtonTooltip()
        {
            m_menu.IsToolTipOpen = false;
        }

        private void OnPinChanged(object sender, EventArgs e)
        {
            RibbonDocumentItem item = (RibbonDocumentItem)sender;
            DocumentItemPinChanged?.Invoke(this, new DocumentItemPinChangedEventArgs(item.Id, item.IsPinned));
        }
    }
}
