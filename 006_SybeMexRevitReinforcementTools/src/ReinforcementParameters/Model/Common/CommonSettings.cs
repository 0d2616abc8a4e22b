namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common
{
    /// <summary>
    /// Settings that every kind of bar of a configuration shares. Public fields are serialized to
    /// the configuration's XML file.
    /// </summary>
    public class CommonSettings
    {
        public bool RemoveInserts;
        public bool IsSolidInView;
        public bool IsUnobscured;
        public bool UseModelCovers;

        /// <summary>
        /// The "set for all" switch and the switches of each group of bars.
        /// </summary>
        public bool AllRebarSet;
        public bool ExternalSet;
        public bool InternalSet;
        public bool OpenEdgeSet;
        public bool OpenDiagonalSet;
        public bool OpenStirrupSet;
        public bool PerimEdgeSet;
        public bool PerimDiagonalSet;
        public bool PerimStirrupSet;
        public bool DoorSet;
        public bool WindowSet;
        public bool ConnectionSet;
        public bool AdditionalSet;

        /// <summary>
        /// The numbering partition that created bars are put in; empty for none.
        /// </summary>
        public string Partition = "";

        public double MinimalRebarLength = 0.32808398950131235;
        public double MinCover = 0.0656167979;
        public double MinimalDistanceBetweenBars = 0.0656167979;

        /// <summary>
        /// The host's cover types, set on the host when UseModelCovers is on.
        /// </summary>
        public PersistModel ExteriorCover = new PersistModel { Id = "-1", Name = "" };
        public PersistModel InteriorCover = new PersistModel { Id = "-1", Name = "" };
        public PersistModel OtherCover = new PersistModel { Id = "-1", Name = "" };
    }
}
