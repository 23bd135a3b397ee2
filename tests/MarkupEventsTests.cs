/*
 * Checks that a client implementing IMarkupEvents gets each of the four markup events through the
 * interface, with the page descriptor it was given. Received records them so that their order can
 * be compared.
 */
using System.Collections.Generic;
using DwfComApi;
using Xunit;

public class MarkupEventsTests
{
    private class MarkupClient : IMarkupEvents
    {
        /// <summary>
        /// Holds each event as its kind followed by the page descriptor, in call order.
        /// </summary>
        public readonly List<string> Received = new List<string>();
        public void OnMarkupCreated(object pEPlotInstance, string bstrPageDescriptor) { Received.Add("created " + bstrPageDescriptor); }
        public void OnDeletingMarkup(object pEPlotInstance, string bstrPageDescriptor) { Received.Add("deleting " + bstrPageDescriptor); }
        public void OnMarkupModified(object pEPlotInstance, string bstrPageDescriptor) { Received.Add("modified " + bstrPageDescriptor); }
        public void OnMarkupSelected(object pEPlotInstance, string bstrPageDescriptor) { Received.Add("selected " + bstrPageDescriptor); }
    }

    [Fact]
    public void ClientReceivesTheFourMarkupEventsThroughTheInterface()
    {
        MarkupClient client = new MarkupClient();
        IMarkupEvents events = client;
        events.OnMarkupCreated(null, "page1");
        events.OnMarkupModified(null, "page1");
        events.OnMarkupSelected(null, "page2");
        events.OnDeletingMarkup(null, "page2");
        // Expects call order, which differs from the order in which the methods are declared.
        Assert.Equal(new[] { "created page1", "modified page1", "selected page2", "deleting page2" }, client.Received);
    }
}
