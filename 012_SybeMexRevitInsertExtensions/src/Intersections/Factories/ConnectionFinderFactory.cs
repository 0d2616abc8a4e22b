using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.InsertExtensions.Model.Base;

namespace SybeMex.Revit.InsertExtensions.Intersections.Factories
{
    /// <summary>
    /// Makes the connection finder that a detail rule needs for a host; an arrangement rule looks at
    /// the walls joined at the host's ends.
    /// </summary>
    public class ConnectionFinderFactory
    {
        private readonly ElementHost _host;
        private readonly SDRule _rule;

        public ConnectionFinderFactory(ElementHost host, SDRule rule)
        {
            _host = host;
            _rule = rule;
        }

        public WallEndConnectionFinder Create(ConnectionDirection direction)
        {
            return _rule.ConnTypeSettings.ConnectionType == ConnectionType.Arrangement ? new WallEndConnectionFinder(_host) : null;
        }
    }
}
