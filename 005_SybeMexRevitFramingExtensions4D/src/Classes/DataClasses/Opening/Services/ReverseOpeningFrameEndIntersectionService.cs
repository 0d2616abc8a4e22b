using System;
using SybeMex.ElementUtils;
using SybeMex.Revit.FramingExtensions4D.Classes.Bounding;
using SybeMex.Revit.FramingExtensions4D.Classes.Framing.Update;
using SybeMex.Revit.FramingExtensions4D.Classes.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.Opening.Services
{
    public class ReverseOpeningFrameEndIntersectionService
    {
        private UIDocument _uiDoc;

        public ReverseOpeningFrameEndIntersectionService(UIDocument uiDoc)
        {
            _uiDoc = uiDoc;
        }
        /// <summary>
        /// The result stays Cancelled when nothing valid is picked, when the mark isn't found in
        /// the frame, or when an exception is thrown, because the empty catch swallows it.
        /// </summary>
        public Result PromptToReverseDeleteType()
        {
            Result result = Result.Cancelled;

            try
            {
                // Toggles how one user-picked opening on a framed wall resolves a frame end that
                // intersects it: either the opening's elements are deleted or the frame end is.
                // The opening's mark is looked up in the host's first frame, its setting is
                // flipped, the frame is persisted back on the host under its main layer, and the
                // framing updater then refreshes the geometry.
                FramedHostObjectSelectionManager.GetSingleOpeningAndFrame(_uiDoc, out string openingMark, out WallAndFrames wallAndFrames, true, true, false);

                // The selection is cleared straight after picking, whether or not a valid opening
                // came back.
                SelectionUtils.ClearSelection(_uiDoc);

                if (String.IsNullOrWhiteSpace(openingMark) == false && wallAndFrames != null && wallAndFrames.FrameHost != null)
                {
                    // Only the first frame on the host is searched for the opening.
                    TotalFrame totalFrame = wallAndFrames.Frames[0];

                    FrameOpening frameOpening = FrameOpeningUtils.FindOpening(totalFrame, openingMark);

                    if (frameOpening != null)
                    {
                        //Check current setting and flip it
                        frameOpening.InstanceSettings.FrameEndIntersectionResolveType = Flip(frameOpening.InstanceSettings.FrameEndIntersectionResolveType);

                        //Persist the frame object
                        totalFrame.PersistOn(wallAndFrames.FrameHost, totalFrame.LayerInfo.MainLayer);

                        //Update the frame to refresh the geometry and intersections
                        if (FramingUpdater.GetUpdaterForFrame(wallAndFrames.FrameHost, totalFrame).Update(totalFrame) == false)
                        {
                            result = Result.Succeeded;
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        private OpeningFrameEndIntersectsResolveType Flip(OpeningFrameEndIntersectsResolveType resolveType)
        {
            switch (resolveType)
            {
                case OpeningFrameEndIntersectsResolveType.DeleteOpeningElements:
                    return OpeningFrameEndIntersectsResolveType.DeleteFrameEnd;

                case OpeningFrameEndIntersectsResolveType.DeleteFrameEnd:
                    return OpeningFrameEndIntersectsResolveType.DeleteOpeningElements;

                // Any value other than the two delete options maps to DeleteFrameEnd, so later
                // calls alternate between the two.
                default:
                    return OpeningFrameEndIntersectsResolveType.DeleteFrameEnd;
            }
        }
    }
}
