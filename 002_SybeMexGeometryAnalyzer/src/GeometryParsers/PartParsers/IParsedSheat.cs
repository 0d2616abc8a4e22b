/*
 * Extends the parsed element contract with settable properties for a contour given by vectors,
 * corner points given by a frame, and cuts.
 */
using SybeMex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using SybeMex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using SybeMex.GeometryAnalyzer.Models;
using SybeMex.GeometryAnalyzer.ValueObjects;
using System.Collections.Generic;

namespace SybeMex.GeometryAnalyzer.GeometryParsers.PartParsers
{
    public interface IParsedSheat : IParsedElement
    {
        ProfileByVectors ProfileContour { get; set; }
        BoundaryPointsByFrame CornerPoints { get; set; }
        /// <summary>
        /// Uses the same ICut type that cut parsers return from Calculate, so their results can be
        /// stored here.
        /// </summary>
        List<ICut> Cuts { get; set; }

    }
}
