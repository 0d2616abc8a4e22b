/*
 * Prism pub/sub event that delivers an UpdateRebarStylePayload to its subscribers.
 */
using Prism.Events;

namespace SybeMex.Revit.ReinforcementTools.Events
{
    internal class UpdateRebarStyleEvent : PubSubEvent<UpdateRebarStylePayload> { }
}
