// Stand-in for the viewer's COM interface IAdDwfViewer (the application, not here): the members
// the bridges call to pass the ribbon's, quick access toolbar's and application menu's events on.
public interface IAdDwfViewer
{
    void ExecuteCommand(string id, int index);
    void DocumentItemPinChanged(string documentName, bool isPinned);
    void RibbonSizeChanged(double width, double height);
    void UpdateQAT();
}
