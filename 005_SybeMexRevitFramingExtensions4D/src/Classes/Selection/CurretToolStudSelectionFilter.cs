/*
 * Revit selection filter that accepts only family instances whose category ID is in a global
 * allowed set and that have stud info; any exception thrown while checking also rejects the
 * element.
 */
using Autodesk.Revit.DB;

using SybeMex.Revit.FramingExtensions4D;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses;

using System.Linq;

using Autodesk.Revit.UI.Selection;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Selection {
    public class CurretToolStudSelectionFilter : ISelectionFilter {
        public virtual bool AllowElement(Element element) {
            try {
                if (element != null) {
                    if (element.Category == null) {
                        return false;
                    }

                    // The category test runs before the FamilyInstance cast, so elements in other
                    // categories are rejected early.
                    if (!GLOBAL_PARAMETERS.allowedCategoriesInt.Contains(element.Category.Id.IntegerValue)) {
                        return false;
                    }

                    if (element is FamilyInstance) {
                        var fi = element as FamilyInstance;
                        // An exception from HasStudInfo counts as having no stud info.
                        try {
                            if (StudInfo.HasStudInfo(fi)) {
                                return true;
                            }
                        } catch {
                        }
                        return false;
                    } else {
                        return false;
                    }
                }
            } catch {
            }

            return false;
        }

        /// <summary>
        /// Every reference is refused, so only whole elements can be picked.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point) {
            return false;
        }
    }
}
