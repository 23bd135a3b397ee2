/*
 * Wraps a quick access toolbar: commands are found by id among its top-level items and enabled,
 * checked or shown. A click on one of its buttons is passed on as CommandExecute, with the id and
 * index built by RibbonContent.CommandArgs. Only LoadDefaultContent subscribes to the buttons, so
 * no click is reported before it runs.
 */
namespace Autodesk.DesignReview.Core
{
    using System;
    using System.Linq;
    using Autodesk.Windows;

    // The quick access toolbar: commands the application enables, toggles and shows; a command
    // executed on it raises CommandExecute.
    public class DesignReviewQATBar
    {
        /// <summary>
        /// Until LoadDefaultContent replaces it, this toolbar is empty and every setter finds
        /// nothing.
        /// </summary>
        internal QuickAccessToolBar m_toolBar = new QuickAccessToolBar();

        public event ExecuteCommandEventHandler CommandExecute;

        public void LoadDefaultContent()
        {
            m_toolBar = RibbonContent.LoadDefault().QuickAccessToolBar;
            foreach (RibbonButton button in m_toolBar.Items.OfType<RibbonButton>())
                button.Executed += OnExecuted;
        }

        public void EnableCommand(string id, bool enabled)
        {
            foreach (RibbonItem item in RibbonContent.Find(m_toolBar.Items, id))
                item.IsEnabled = enabled;
        }

        public void ToggleCommand(string id, bool toggled)
        {
            // Items with the id that are not toggle buttons are left untouched.
            foreach (RibbonToggleButton item in RibbonContent.Find(m_toolBar.Items, id).OfType<RibbonToggleButton>())
                item.IsChecked = toggled;
        }

        public void ShowCommand(string id, bool visible)
        {
            foreach (RibbonItem item in RibbonContent.Find(m_toolBar.Items, id))
                item.IsVisible = visible;
        }

        private void OnExecuted(object sender, EventArgs e)
        {
            CommandExecute?.Invoke(this, RibbonContent.CommandArgs(sender));
        }
    }
}
