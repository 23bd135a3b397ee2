// Stand-in for the maker's UI library (not available here): the ribbon item and its collection,
// shared by the InfoCenter toolbar and the ribbon classes. Plain classes, no WPF.
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }

    public class ValidatingRibbonItemCollection : ObservableCollection<RibbonItem>
    {
    }
}
