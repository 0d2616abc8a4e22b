/*
 * Carries everything needed to create a set of bars: the host, the style, the bar type, the hooks
 * with their orientations and rotations, and the curves. Each public constructor takes the curves
 * at one nesting depth and assigns only the matching property, leaving the other two of Curve,
 * Curves and CurvesList null, so code reading an instance has to check which of them is not null.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    /// <summary>
    /// What the bars to create share: host, style, bar type and hooks; and their curves, as one
    /// bar's curves, several bars' curves or groups of them.
    /// </summary>
    public class RebarCreatorData
    {
        /// <summary>
        /// Shared by the three public constructors through this(...), so the host, style, bar type
        /// and hook settings are assigned in one place before the one curve property is set.
        /// </summary>
        private RebarCreatorData(Element host, RebarStyle rebarStyle, RebarBarType rebarBarType,
            RebarHookType startHook, RebarHookType endHook,
            RebarHookOrientation startHookOrientation, RebarHookOrientation endHookOrientation,
            double hookRotationAtStart, double hookRotationAtEnd)
        {
            Host = host;
            RebarStyle = rebarStyle;
            RebarBarType = rebarBarType;
            StartHook = startHook;
            EndHook = endHook;
            StartHookOrientation = startHookOrientation;
            EndHookOrientation = endHookOrientation;
            HookRotationAtStart = hookRotationAtStart;
            HookRotationAtEnd = hookRotationAtEnd;
        }

        /// <summary>
        /// Both hook rotations default to 0 when left out, in all three public constructors.
        /// </summary>
        public RebarCreatorData(Element host, List<Curve> curve, RebarStyle rebarStyle, RebarBarType rebarBarType,
            RebarHookType startHook, RebarHookType endHook,
            RebarHookOrientation startHookOrientation, RebarHookOrientation endHookOrientation,
            double hookRotationAtStart = 0, double hookRotationAtEnd = 0)
            : this(host, rebarStyle, rebarBarType, startHook, endHook, startHookOrientation, endHookOrientation, hookRotationAtStart, hookRotationAtEnd)
        {
            // The list is stored by reference, not copied, so later changes the caller makes to it
            // show here too.
            Curve = curve;
        }

        public RebarCreatorData(Element host, List<List<Curve>> curves, RebarStyle rebarStyle, RebarBarType rebarBarType,
            RebarHookType startHook, RebarHookType endHook,
            RebarHookOrientation startHookOrientation, RebarHookOrientation endHookOrientation,
            double hookRotationAtStart = 0, double hookRotationAtEnd = 0)
            : this(host, rebarStyle, rebarBarType, startHook, endHook, startHookOrientation, endHookOrientation, hookRotationAtStart, hookRotationAtEnd)
        {
            Curves = curves;
        }

        /// <summary>
        /// This depth matches what BeamSupportCurvesCreator.GetSupportMultipleCurves returns: runs
        /// of bars, each bar a list of curves.
        /// </summary>
        public RebarCreatorData(Element host, List<List<List<Curve>>> curvesList, RebarStyle rebarStyle, RebarBarType rebarBarType,
            RebarHookType startHook, RebarHookType endHook,
            RebarHookOrientation startHookOrientation, RebarHookOrientation endHookOrientation,
            double hookRotationAtStart = 0, double hookRotationAtEnd = 0)
            : this(host, rebarStyle, rebarBarType, startHook, endHook, startHookOrientation, endHookOrientation, hookRotationAtStart, hookRotationAtEnd)
        {
            CurvesList = curvesList;
        }

        /// <summary>
        /// Every property is get-only and set only in a constructor, so an instance cannot be
        /// reassigned afterwards, though the curve lists themselves stay mutable.
        /// </summary>
        public Element Host { get; }

        /// <summary>
        /// One bar's curves.
        /// </summary>
        public List<Curve> Curve { get; }

        /// <summary>
        /// Several bars' curves.
        /// </summary>
        public List<List<Curve>> Curves { get; }

        /// <summary>
        /// Groups of bars' curves.
        /// </summary>
        public List<List<List<Curve>>> CurvesList { get; }

        public RebarStyle RebarStyle { get; }

        public RebarBarType RebarBarType { get; }

        public RebarHookType StartHook { get; }

        public RebarHookType EndHook { get; }

        public RebarHookOrientation StartHookOrientation { get; }

        public RebarHookOrientation EndHookOrientation { get; }

        public double HookRotationAtStart { get; }

        public double HookRotationAtEnd { get; }
    }
}
