/*
 * Flags that tell subscribers which groups of settings changed. Every flag with an initializer
 * starts false, so a publisher sets only the groups it changed.
 */
using System;

namespace SybeMex.Revit.ReinforcementTools.Events
{
    internal class UpdateSettingsPayload : EventArgs
    {
        public bool IsEdgeBarLengthSettingsUpdated { get; set; } = false;
        public bool IsRebarBarSettingsUpdated { get; set; } = false;
        public bool IsEdgeBarCoverSettingsUpdated { get; set; } = false;
        public bool IsWallUStirrupCoverSettingsUpdated { get; set; } = false;
        public bool IsWallUStirrupLengthSettingsUpdated { get; set; } = false;
        public bool IsOStirrupHookSettingsUpdated { get; set; } = false;
        public bool IsDifferentFromAnotherSideUpdated { get; set; } = false;
        /// <summary>
        /// NotAsTop and NotAsLeft are nullable, so null can mean that no value was given.
        /// </summary>
        public bool? NotAsTop { get; set; }
        public bool? NotAsLeft { get; set; }
        public bool RowPosUpdate { get; set; }
        public bool BeamTypeChanged { get; set; } = false;
    }
}
