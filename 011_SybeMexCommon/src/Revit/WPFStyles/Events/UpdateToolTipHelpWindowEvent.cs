using Prism.Events;

namespace SybeMex.Revit.WPFStyles.Events
{
    /// <summary>
    /// Asks the interactive help to show the text of a help key.
    /// </summary>
    public class UpdateToolTipHelpWindowEvent : PubSubEvent<UpdateToolTipHelpWindowPayload>
    {
    }
}
