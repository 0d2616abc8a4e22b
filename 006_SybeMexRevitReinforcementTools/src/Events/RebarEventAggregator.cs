/*
 * Provides one shared Prism event aggregator through a static field.
 */
using Prism.Events;

namespace SybeMex.Revit.ReinforcementTools.Events;

public class RebarEventAggregator
{
    public static IEventAggregator EventAggregator = new EventAggregator();
}
