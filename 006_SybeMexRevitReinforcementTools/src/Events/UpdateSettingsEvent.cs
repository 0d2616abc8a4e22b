/*
 * Prism pub/sub event that delivers an UpdateSettingsPayload to its subscribers.
 */
using Prism.Events;

namespace SybeMex.Revit.ReinforcementTools.Events
{
    internal class UpdateSettingsEvent : PubSubEvent<UpdateSettingsPayload>
    {
    }
}
