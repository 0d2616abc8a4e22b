/*
 * Payload that carries the rebar style published by UpdateRebarStyleEvent.
 */
using System;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.Events
{
    internal class UpdateRebarStylePayload : EventArgs
    {
        public RebarStyle RebarStyle { get; set; }
    }
}
