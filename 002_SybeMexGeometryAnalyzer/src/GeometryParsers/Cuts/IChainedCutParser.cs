/*
 * Declares one link in a chain of cut parsers: a test on an element and its cut info, the cut
 * parser it holds, and the following link.
 */
using SybeMex.CollectionExtensions;
using SybeMex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using SybeMex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using SybeMex.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;

namespace SybeMex.GeometryAnalyzer.GeometryParsers.Cuts
{

    public interface IChainedCutParser
    {
        /// <summary>
        /// Takes the same element and cut info that Calculate receives and returns a bool.
        /// </summary>
        Func<IParsedElement, CutInfo, bool> Predicate { get; set; }
        IChainedCutParser Next { get; set; }
        ICutParser CutParser { get; set; }



        List<ICut> Calculate(IParsedElement beam, CutInfo cutInfo);
    }


}
