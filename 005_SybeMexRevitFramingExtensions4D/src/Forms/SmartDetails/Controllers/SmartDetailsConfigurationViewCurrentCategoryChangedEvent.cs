/*
 * Declares another payloadless Prism pub-sub event; handlers receive no data about what changed.
 */
using Prism.Events;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.Controllers {
	public class SmartDetailsConfgurationViewCurrentCategoryChangedEvent : PubSubEvent {
	}
}
