namespace Autodesk.DesignReview.Core
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xaml;
    using System.Xml;
    using Autodesk.Windows;

    // Reads ribbon content (XAML of the UI library's ribbon classes) and finds its items.
    internal static class RibbonContent
    {
        internal static RibbonControl LoadDefault()
        {
            using (Stream stream = typeof(RibbonContent).Assembly.GetManifestResourceStream("DefaultContent.xaml"))
                return Load(XmlReader.Create(stream));
        }

        // Content is in the UI library's XAML namespace; the schema holds that library alone (Mono's
        // schema of all loaded assemblies fails on WindowsBase's namespaces).
        internal static RibbonControl Load(XmlReader xml)
        {
            XamlSchemaContext schema = new XamlSchemaContext(new[] { typeof(RibbonControl).Assembly });
            return (RibbonControl)XamlServices.Load(new XamlXmlReader(xml, schema));
        }

        internal static IEnumerable<RibbonItem> Items(RibbonControl ribbon)
        {
            return ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Items)
                .Concat(ribbon.QuickAccessToolBar.Items).Concat(ribbon.ApplicationMenu.Items);
        }

        internal static IEnumerable<RibbonItem> Find(IEnumerable<RibbonItem> items, string id)
        {
            return items.Where(i => i.Id == id).ToList();
        }

        // A click on a button, or on the current item of a split button's list, is the command
        // (the item's id, or the button's) with the item's index in the list.
        internal static ExecuteCommandEventArgs CommandArgs(object sender)
        {
            RibbonSplitButton split = sender as RibbonSplitButton;
            if (split == null)
                return new ExecuteCommandEventArgs(((RibbonItem)sender).Id, 0);
            return new ExecuteCommandEventArgs(split.Current?.Id ?? split.Id, split.Items.IndexOf(split.Current));
        }
    }
}
