/*
 * Declares a Prism pub-sub event with no payload, so subscribers get only the notification.
 */
using Prism.Events;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.Controllers {
	public class SmartDetailsConfigurationGroupChangedEvent : PubSubEvent {
	}
}
