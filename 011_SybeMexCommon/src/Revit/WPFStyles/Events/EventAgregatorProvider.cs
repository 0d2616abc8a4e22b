using Prism.Events;

namespace SybeMex.Revit.WPFStyles.Events
{
    /// <summary>
    /// The one event aggregator that the windows and their view models share.
    /// </summary>
    public static class EventAgregatorProvider
    {
        private static readonly IEventAggregator Aggregator = new EventAggregator();

        public static IEventAggregator GetWpfStylesEventAggregator()
        {
            return Aggregator;
        }
    }
}
