// Stand-in for the maker's UI library (not available here): the ribbon's buttons (plain, toggle,
// split with a drop-down list) and its text box. A user's click is Execute(). Plain classes, no WPF.
using System;
using System.Windows.Markup;

namespace Autodesk.Windows
{
    public class RibbonButton : RibbonItem
    {
        public event EventHandler Executed;

        public virtual void Execute()
        {
            if (IsEnabled)
                Executed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RibbonToggleButton : RibbonButton
    {
        public bool IsChecked { get; set; }

        public override void Execute()
        {
            if (IsEnabled)
                IsChecked = !IsChecked;
            base.Execute();
        }
    }

    [ContentProperty("Items")]
    public class RibbonSplitButton : RibbonButton
    {
        public ValidatingRibbonItemCollection Items { get; } = new ValidatingRibbonItemCollection();
        public RibbonItem Current { get; set; }
        public bool IsDropDownOpen { get; set; }
    }

    public class RibbonTextBox : RibbonItem
    {
        public string Value { get; set; }
    }
}
