/*
 * Holds the data for one framing dimension, namely its measure line, references, direction,
 * category and tag, along with helpers to move the line and to test for sloped framing.
 */
using System.Collections.Generic;

using SybeMex.Geometry.Extensions;

using Autodesk.Revit.DB;

using SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure.Enums;

namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure;

public class MeasurementBase
{
    public XYZ RealMeasurementDirectionInSlopedStrFraming { get; set; }
    public XYZ PerpendicularToRealMeasurementDirectionInSlopedStrFraming { get; set; }
    public bool FlipDimension { get; set; }
    public virtual Line MeasureLine { get; set; }
    public virtual ReferenceArray References { get; set; }
    public virtual Dictionary<string, Reference> DuplicateReferences { get; set; }
    public virtual XYZ Direction { get; set; }
    public MeasurementCategory MeasurementCategoryType { get; set; }
    public string Tag { get; set; }
    public MeasurementBase()
    {
        // The constructor leaves MeasureLine unset, so it must be assigned before MoveTo is
        // called. Initialize still sets empty reference collections and a zero direction.
        Initialize();
    }
    private void Initialize()
    {
        References = new ReferenceArray();
        DuplicateReferences = new Dictionary<string, Reference>();
        Direction = XYZ.Zero;
    }
    public virtual void MoveTo(XYZ point)
    {
        // The moved line returned by the extension is assigned back, so MeasureLine then refers to
        // the new line.
        MeasureLine = MeasureLine.MoveTo(point);
    }
    public bool IsSlopedStrFraming()
    {
        return MeasurementCategoryType == MeasurementCategory.Sloped;
    }
}
