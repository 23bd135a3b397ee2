/*
 * A WPF element whose content is the UI library's RibbonControl. Every Load call builds a new
 * control from XAML, and SetRibbon swaps it in and subscribes to it, so settings made on the old
 * control are lost. Commands are addressed by id across the tabs' panel items, the quick access
 * toolbar and the application menu, and tabs by id among the ribbon's tabs; each setter changes
 * every match and ignores unknown ids. The workspace and animation lists are split buttons found
 * by fixed ids, and their methods work by index into those buttons' item lists.
 */
namespace Autodesk.DesignReview.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Xml;
    using Autodesk.Windows;

    // The ribbon: a WPF element holding the UI library's ribbon control. Its size changes raise
    // RibbonSizeChanged, a command executed on it raises CommandExecute, a change of its quick
    // access toolbar raises UpdateQAT.
    public class DesignReviewRibbon : UserControl
    {
        /// <summary>
        /// Ids the loaded content must contain: List and GetSearchContent throw
        /// InvalidOperationException when no item of the needed type carries them.
        /// </summary>
        private const string WorkspacesId = "ID_WORKSPACES";
        private const string AnimationsId = "ID_ANIMATIONS";
        private const string FindTextId = "ID_FIND_TEXT";

        private RibbonControl m_ribbon;
        /// <summary>
        /// A single prompt instance, so Contains and Remove can find it by reference however often
        /// AddAnimationItem runs.
        /// </summary>
        private RibbonButton m_selectAnimationText = new RibbonButton { Text = "Select Animation" };

        public event SizeChangedEventHandler RibbonSizeChanged;
        public event ExecuteCommandEventHandler CommandExecute;
        public event UpdateQATEventHandler UpdateQAT;

        public DesignReviewRibbon()
        {
            Focusable = true;
            SetRibbon(new RibbonControl());
            // Reports this element's own size changes; HostWindowResized drives its width.
            SizeChanged += (sender, e) => RibbonSizeChanged?.Invoke(this, e);
        }

        private void SetRibbon(RibbonControl ribbon)
        {
            m_ribbon = ribbon;
            Content = ribbon;
            // Only buttons present when the content is set get a handler. Items added later by
            // AddMenuItem, AddWorkspaceItem or AddAnimationItem go inside split buttons and are
            // not subscribed here.
            foreach (RibbonButton button in RibbonContent.Items(ribbon).OfType<RibbonButton>())
                button.Executed += (sender, e) => CommandExecute?.Invoke(this, RibbonContent.CommandArgs(sender));
            // Any change to the toolbar's item collection, whether adding, removing or clearing,
            // raises UpdateQAT with no details.
            ribbon.QuickAccessToolBar.Items.CollectionChanged += (sender, e) => UpdateQAT?.Invoke();
        }

        private IEnumerable<RibbonItem> Find(string id)
        {
            return RibbonContent.Find(RibbonContent.Items(m_ribbon), id);
        }

        private IEnumerable<RibbonTab> FindTab(string id)
        {
            // Copied to a list, so callers can change tabs while they iterate; every tab with the
            // id is returned.
            return m_ribbon.Tabs.Where(t => t.Id == id).ToList();
        }

        private RibbonSplitButton List(string id)
        {
            return Find(id).OfType<RibbonSplitButton>().First();
        }

        public void Load()
        {
            SetRibbon(RibbonContent.LoadDefault());
        }

        public void Load(string file)
        {
            // If parsing throws, SetRibbon is never reached and the current ribbon stays in place.
            SetRibbon(RibbonContent.Load(XmlReader.Create(file)));
        }

        public void LoadRibbonContent(string ribbonContent)
        {
            SetRibbon(RibbonContent.Load(XmlReader.Create(new StringReader(ribbonContent))));
        }

        // The state: the active tab on the first line, then one line per tab: id=visible.
        public void SaveRibbonState(string file)
        {
            // Example: active tab V, with tab A shown and tab B hidden, gives the lines V, A=True
            // and B=False; with no active tab the first line is empty.
            File.WriteAllLines(file, new[] { GetActiveTab() }.Concat(m_ribbon.Tabs.Select(t => t.Id + "=" + t.IsVisible)));
        }

        public void LoadRibbonState(string file)
        {
            string[] lines = File.ReadAllLines(file);
            // Each tab line is split at '=', giving the id in tab[0] and the flag in tab[1].
            // bool.Parse throws on any text other than True or False in any letter case. Lines for
            // tabs that are not in the ribbon change nothing.
            foreach (string[] tab in lines.Skip(1).Select(l => l.Split('=')))
                ShowTab(tab[0], bool.Parse(tab[1]));
            SetActiveTab(lines[0]);
        }

        public void HostWindowResized(Size size)
        {
            Width = size.Width;
        }

        // Drop-downs open over the host window do not follow it: close them.
        public void HostWindowMoved()
        {
            foreach (RibbonSplitButton list in RibbonContent.Items(m_ribbon).OfType<RibbonSplitButton>())
                list.IsDropDownOpen = false;
        }

        public void ShowContextualTab(string id, bool show)
        {
            // Tabs with the id that are not contextual are ignored; showing one also activates it,
            // while hiding it leaves the active tab as it was.
            foreach (RibbonTab tab in FindTab(id).Where(t => t.IsContextualTab))
            {
                tab.IsVisible = show;
                if (show)
                    m_ribbon.ActiveTab = tab;
            }
        }

        public void ShowTab(string id, bool show)
        {
            foreach (RibbonTab tab in FindTab(id))
                tab.IsVisible = show;
        }

        public void EnableTab(string id, bool enable)
        {
            foreach (RibbonTab tab in FindTab(id))
                tab.IsEnabled = enable;
        }

        public void SetActiveTab(string id)
        {
            foreach (RibbonTab tab in FindTab(id))
                m_ribbon.ActiveTab = tab;
        }

        public string GetActiveTab()
        {
            return m_ribbon.ActiveTab?.Id;
        }

        public void SetCurrentTheme(int iTheme)
        {
            m_ribbon.Theme = iTheme;
        }

        // commandflag: 1 enabled, 2 checked, 4 visible (flags may be combined).
        public void UpdateCommandState(int commandflag, string id, bool show)
        {
            foreach (RibbonItem item in Find(id))
            {
                if ((commandflag & 1) != 0)
                    item.IsEnabled = show;
                if ((commandflag & 2) != 0 && item is RibbonToggleButton button)
                    button.IsChecked = show;
                if ((commandflag & 4) != 0)
                    item.IsVisible = show;
            }
        }

        // An embedded UI (mode other than 0) has no application menu and no quick access toolbar.
        public void SetEmbeddedUI(int iUIMode)
        {
            // Both get the same value: mode 0 shows them, and any other mode, negative ones
            // included, hides them.
            m_ribbon.ApplicationMenu.IsVisible = m_ribbon.QuickAccessToolBar.IsVisible = iUIMode == 0;
        }

        public void SetIsPanelEnabled(bool bEnabled)
        {
            foreach (RibbonPanel panel in m_ribbon.Tabs.SelectMany(t => t.Panels))
                panel.IsEnabled = bEnabled;
        }

        public void UnpinPanels()
        {
            foreach (RibbonPanel panel in m_ribbon.Tabs.SelectMany(t => t.Panels))
                panel.IsPinned = false;
        }

        public bool IsKeyTipsVisible()
        {
            return m_ribbon.IsKeyTipsVisible;
        }

        public void SetKeyTipsVisible(bool bVisible)
        {
            m_ribbon.IsKeyTipsVisible = bVisible;
        }

        public bool IsRibbonGetFocus()
        {
            return IsKeyboardFocusWithin;
        }

        public void SetActiveRibbon()
        {
            Focus();
        }

        public bool DoesRibbonControlAcceptKeyboardInput()
        {
            // True only while focus is inside the ribbon and the focused element is a text-editing
            // control.
            return IsKeyboardFocusWithin && Keyboard.FocusedElement is TextBoxBase;
        }

        public void ShowHelp(string helpSource, string helpContext)
        {
            // WinForms help with no parent window, opening helpContext as a topic of helpSource.
            System.Windows.Forms.Help.ShowHelp(null, helpSource, System.Windows.Forms.HelpNavigator.Topic, helpContext);
        }

        public string GetSearchContent()
        {
            return Find(FindTextId).OfType<RibbonTextBox>().First().Value;
        }

        public void SetFindTextToRibbon(string text)
        {
            foreach (RibbonTextBox box in Find(FindTextId).OfType<RibbonTextBox>())
                box.Value = text;
        }

        public void UpdateUIValue(string name, int value)
        {
            foreach (RibbonTextBox box in Find(name).OfType<RibbonTextBox>())
                box.Value = value.ToString(CultureInfo.CurrentCulture);
        }

        public void UpdateUIWithNoValue(string id)
        {
            foreach (RibbonTextBox box in Find(id).OfType<RibbonTextBox>())
                box.Value = string.Empty;
        }

        public void AddMenuItem(string parentId, string id, string text)
        {
            // Throws when parentId names no split button; the new item is appended after the
            // existing ones.
            List(parentId).Items.Add(new RibbonButton { Id = id, Text = text });
        }

        public void RemoveMenuItems(string id)
        {
            List(id).Items.Clear();
        }

        public void AddWorkspaceItem(string commandID, string name, bool bCurrent)
        {
            RibbonButton item = new RibbonButton { Id = commandID, Text = name };
            List(WorkspacesId).Items.Add(item);
            // The item is marked current only after it is added, so it is already in the list it
            // is chosen from.
            if (bCurrent)
                List(WorkspacesId).Current = item;
        }

        public void RemoveWorkspaceItem(int workspaceindex)
        {
            // Indexes count every item of the workspace list in insertion order; an index outside
            // the list throws.
            List(WorkspacesId).Items.RemoveAt(workspaceindex);
        }

        public void RenameWorkspaceItem(int workspaceIndex, string newName)
        {
            List(WorkspacesId).Items[workspaceIndex].Text = newName;
        }

        public void UpdateWorkspaceListCurrent(int layoutIndex)
        {
            List(WorkspacesId).Current = List(WorkspacesId).Items[layoutIndex];
        }

        // The "Select Animation" prompt stands first in the list, once.
        public void AddAnimationItem(string name, bool addSelectAnimationText)
        {
            RibbonSplitButton list = List(AnimationsId);
            // Example: AddAnimationItem("A", true) followed by ("B", true) gives prompt, A, B,
            // because the second call finds the prompt already there.
            if (addSelectAnimationText && !list.Items.Contains(m_selectAnimationText))
                list.Items.Insert(0, m_selectAnimationText);
            // Animation items carry no id, so a click reports the list's own id with the item's
            // index; the prompt counts as index 0 while it is present.
            list.Items.Add(new RibbonButton { Text = name });
        }

        public void RemoveSelectAnimationText()
        {
            List(AnimationsId).Items.Remove(m_selectAnimationText);
        }

        public void ResetAnimationItems()
        {
            List(AnimationsId).Items.Clear();
            // Current is cleared as well, so no removed item stays selected.
            List(AnimationsId).Current = null;
        }

        public void SetAnimationItemsCurSel(int currentSel)
        {
            RibbonSplitButton list = List(AnimationsId);
            // Any negative index clears the selection; indexes count the prompt when it is in the
            // list.
            list.Current = currentSel < 0 ? null : list.Items[currentSel];
        }
    }
}
