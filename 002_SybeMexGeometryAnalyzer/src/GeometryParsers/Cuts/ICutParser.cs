/*
 * Declares the contract that turns a parsed element and its cut information into a list of cuts.
 */
using SybeMex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using SybeMex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using SybeMex.GeometryAnalyzer.Models;
using System.Collections.Generic;

namespace SybeMex.GeometryAnalyzer.GeometryParsers.Cuts
{
    public interface ICutParser
    {
        List<ICut> Calculate(IParsedElement element, CutInfo cutInfo);
    }
}
