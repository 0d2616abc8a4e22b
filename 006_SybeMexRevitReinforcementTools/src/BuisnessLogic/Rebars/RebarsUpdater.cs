/*
 * Static helpers that change rebar display, selection or visibility in a Revit document, each
 * returning a Revit Result to the caller. Each method wraps its change in a SubTransaction, so an
 * outer Transaction must already be open on the document. A failure inside the SubTransaction
 * rolls it back and returns Cancelled. Failures outside it return Failed, or, in
 * SetReinforcementSolid, reach the caller. Elements that are not Rebar are skipped, except in
 * SetReinforcementSelected, which selects every element given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.BuisnessLogic.Rebars
{
    /// <summary>
    /// Набор методов для управления параметрами арматуры.
    /// </summary>
    internal static class RebarsUpdater
    {

        /// <summary>
        /// Установка режим "Отображать как тело" для арматурных стержней.
        /// </summary>
        /// <param name="document"> Документ Revit.</param>
        /// <param name="elements"> Список арматурных стержней.</param>
        /// <param name="solidState"> Состояние. </param>
        public static Result SetReinforcementSolid(Document document, IList<Element> elements, bool solidState)
        {
            List<View3D> views;
            // ToList runs inside the using block so the views are gathered before the collector is
            // disposed; a lazy query enumerated after disposal would fail.
            using (var collector = new FilteredElementCollector(document))
                views = collector.OfClass(typeof(View3D)).Cast<View3D>().ToList();
            if (views == null) return Result.Failed;

            using (var trans = new SubTransaction(document))
            {
                // Start is outside the try, so an exception here, for example when no outer
                // Transaction is open, reaches the caller instead of becoming a Result.
                trans.Start();
                try
                {
                    // Every element is applied to every 3D view: 10 rebars and 3 views give 30
                    // SetSolidInView calls, and non-Rebar elements turn into null and are skipped.
                    foreach (var element in elements)
                        foreach (var view in views)
                            (element as Rebar)?.SetSolidInView(view, solidState);
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back undoes the views already changed before the failing call, so
                    // the document keeps no partial state.
                    trans.RollBack();
                    return Result.Cancelled;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Выбор арматурных стержней.
        /// </summary>
        /// <param name="document"> Документ Revit.</param>
        /// <param name="elements"> Список арматурных стержней.</param>
        public static Result SetReinforcementSelected(Document document, IList<Element> elements)
        {
            try
            {
                // An exception from building the UIDocument goes to the outermost catch and gives
                // Failed.
                var uiDocument = new UIDocument(document);

                try
                {
                    // Exceptions from creating or starting the SubTransaction land in the middle
                    // catch and give Cancelled, not Failed.
                    using (var trans = new SubTransaction(document))
                    {
                        trans.Start();
                        try
                        {
                            // No Rebar filter is applied here, so every element passed in, of any
                            // kind, ends up selected.
                            var elementIds = elements.Select(s => s.Id).ToList();
                            // SetElementIds replaces the current selection instead of adding to
                            // it.
                            uiDocument.Selection.SetElementIds(elementIds);
                            trans.Commit();
                        }
                        catch (Exception ex)
                        {
                            trans.RollBack();

                            return Result.Cancelled;
                        }
                    }
                }
                catch (Exception ex)
                {
                    return Result.Cancelled;
                }

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                return Result.Failed;
            }
        }

        /// <summary>
        /// Скрыть арматурные стержни на виде.
        /// </summary>
        /// <param name="document"> Документ Revit.</param>
        /// <param name="elements"> Список арматурных стержней.</param>
        public static Result HideReinforcements(Document document, IList<Element> elements)
        {
            try
            {
                // If the document has no active view, the null-conditional calls below do nothing
                // and the method still commits and returns Succeeded.
                var activeView = new UIDocument(document).ActiveView;

                using (var trans = new SubTransaction(document))
                {
                    // Start sits outside the inner try, so a failure here goes to the outer catch
                    // and gives Failed.
                    trans.Start();
                    try
                    {
                        // Only Rebar elements are hidden; any other element in the list stays
                        // visible.
                        var elementIds = elements
                            .Where(w => w is Rebar)
                            .Select(s => s.Id)
                            .ToList();
                        // HideElements changes the view's saved visibility, unlike the temporary
                        // variants below.
                        activeView?.HideElements(elementIds);

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.RollBack();

                        return Result.Cancelled;
                    }
                }

                return Result.Succeeded;
            }
            catch
            {
                return Result.Failed;
            }
        }

        /// <summary>
        /// Временное скрытие арматурных стержней на виде.
        /// </summary>
        /// <param name="document"> Документ Revit.</param>
        /// <param name="elements"> Список арматурных стержней.</param>
        public static Result HideTemporaryReinforcements(Document document, IList<Element> elements)
        {
            try
            {
                var activeView = new UIDocument(document).ActiveView;
                using (var trans = new SubTransaction(document))
                {
                    trans.Start();
                    try
                    {
                        var elementIds = elements
                            .Where(w => w is Rebar)
                            .Select(s => s.Id)
                            .ToList();
                        // The temporary hide is a view display mode, not a permanent per-element
                        // hide.
                        activeView?.HideElementsTemporary(elementIds);

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.RollBack();

                        return Result.Cancelled;
                    }
                }

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                return Result.Failed;
            }
        }

        /// <summary>
        /// Изолированное отображение армаутрных стержней на виде.
        /// </summary>
        /// <param name="document"> Документ Revit.</param>
        /// <param name="elements"> Список арматурных стержней.</param>
        public static Result IsolateTemporaryReinforcements(Document document, IList<Element> elements)
        {
            try
            {
                var activeView = new UIDocument(document).ActiveView;
                using (var trans = new SubTransaction(document))
                {
                    trans.Start();
                    try
                    {
                        var elementIds = elements
                            .Where(w => w is Rebar)
                            .Select(s => s.Id)
                            .ToList();
                        // Temporary isolation shows only the given rebars in the active view and
                        // hides all other elements.
                        activeView?.IsolateElementsTemporary(elementIds);

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.RollBack();

                        return Result.Cancelled;
                    }
                }

                return Result.Succeeded;
            }
            catch
            {
                return Result.Failed;
            }
        }
    }
}
