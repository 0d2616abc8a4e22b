/*
 * Builds lists of reinforcement elements for select, hide and isolate actions in the active Revit
 * view. GetSelectedRebarsByFilter is the entry point and works in three stages: it gathers a
 * source list (the whole active view, elements found from the selected hosts, or the current
 * selection), narrows it with one filter chosen by RebarSelectBy, then may add host elements or
 * everything hosted by those hosts. The public filter methods each take a list and return a new
 * one, so the stages chain without sharing state. Every method reads the document and selection of
 * the active UI document, so one must be open.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.ElementUtils;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.BuisnessLogic.Rebars
{
    internal static class RebarsGetter
    {
        /// <summary>
        /// Returns every element of the rebar category that the view-scoped collector reports for
        /// the document's active view; other reinforcement categories are not included.
        /// </summary>
        public static IList<Element> GetAllRebarsInView(Document document)
        {
            ElementCategoryFilter rebarFilter = new ElementCategoryFilter(
                BuiltInCategory.OST_Rebar);

            return new FilteredElementCollector(document, document.ActiveView.Id)
                .WherePasses(rebarFilter).ToElements();
        }

        /// <summary>
        /// Returns every element in the current selection, of any kind, in selection order; with
        /// nothing selected the list is empty.
        /// </summary>
        public static IList<Element> GetSelectedRebarsInView(UIApplication uiApp)
        {
            IList<Element> selectedRebars = new List<Element>();
            UIDocument uidoc = uiApp.ActiveUIDocument;

            foreach (ElementId elemId in uidoc.Selection.GetElementIds())
            {
                selectedRebars.Add(uiApp.ActiveUIDocument.Document
                    .GetElement(elemId));
            }
            return selectedRebars;
        }

        /// <summary>
        /// Returns every element the collector reports for the active view, with no category or
        /// class filter, so hosts and annotations come back along with the bars.
        /// </summary>
        public static IList<Element> GetAllElementsInView(Document document)
        {
            return new FilteredElementCollector(document, document.ActiveView.Id)
                .Cast<Element>().ToList();
        }

        /// <summary>
        /// Runs the host walk once for each selected element and adds all results to one shared
        /// list, which stays empty when nothing is selected.
        /// </summary>
        public static IList<Element> GetRebarsInViewByHost(UIApplication uiApp)
        {
            IList<Element> elements = new List<Element>();
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Document doc = uiApp.ActiveUIDocument.Document;

            foreach (ElementId elemId in uidoc.Selection.GetElementIds())
            {
                CollectRebarsInViewByHost(doc,
                    uiApp.ActiveUIDocument.Document.GetElement(elemId),
                    ref elements);
            }
            return elements;
        }

        /// <summary>
        /// Walks the host tree from one element and appends the bars it reaches to the list passed
        /// by reference. A Rebar or RebarInSystem is added and ends its branch. Any other element
        /// is treated as a host: the whole document, not just the view, is searched for Rebar,
        /// RebarInSystem, PathReinforcement, RebarContainer and AreaReinforcement elements whose
        /// host id equals its id, and the method recurses into each match. Path reinforcement, area
        /// reinforcement and containers are never added themselves; only the bars reached beneath
        /// them are. The list is not checked for entries already present.
        /// </summary>
        public static void CollectRebarsInViewByHost(Document doc,
            Element hostElement,
            ref IList<Element> elements)
        {
            if (hostElement is Rebar || hostElement is RebarInSystem)
            {
                elements.Add(hostElement);
                return;
            }
            // The five queries are joined with Union, so one element returned by two of them is
            // visited only once per call; host ids are compared as integer values.
            foreach (Element element in new FilteredElementCollector(doc)
                .OfClass(typeof(Rebar))
                .Where(m => (m as Rebar).GetHostId().IntegerValue == hostElement.Id.IntegerValue)
                .Union(new FilteredElementCollector(doc)
                .OfClass(typeof(RebarInSystem))
                .Where(m => (m as RebarInSystem).GetHostId().IntegerValue == hostElement.Id.IntegerValue))
                .Union(new FilteredElementCollector(doc)
                .OfClass(typeof(PathReinforcement))
                .Where(m => (m as PathReinforcement).GetHostId().IntegerValue == hostElement.Id.IntegerValue))
                .Union(new FilteredElementCollector(doc)
                .OfClass(typeof(RebarContainer))
                .Where(m => (m as RebarContainer).GetHostId().IntegerValue == hostElement.Id.IntegerValue))
                .Union(new FilteredElementCollector(doc)
                .OfClass(typeof(AreaReinforcement))
                .Where(m => (m as AreaReinforcement).GetHostId().IntegerValue == hostElement.Id.IntegerValue)))
            {
                CollectRebarsInViewByHost(doc, element, ref elements);
            }
        }

        /// <summary>
        /// Entry point for the select, hide and isolate tools. For example, with
        /// SelectRebars.BySelectedHosts, RebarSelectBy.Stirrups and IncludeHost set: the bars found
        /// under the selected hosts are cut down to stirrup-style bars, and then each remaining
        /// bar's host is appended.
        /// </summary>
        public static IList<Element> GetSelectedRebarsByFilter(UIApplication uiApp,
            Document doc,
            SelectHideIsolateModel selectHideIsolateModel,
            RebarSelectBy rebarSelectBy)
        {
            IList<Element> selectedRebars = new List<Element>();
            // A SelectRebars value other than these three leaves the source list empty.
            if (selectHideIsolateModel.SelectRebars == SelectRebars.AllInView)
            {
                selectedRebars = GetAllElementsInView(doc);
            }
            else if (selectHideIsolateModel.SelectRebars == SelectRebars.BySelectedHosts)
            {
                selectedRebars = GetRebarsInViewByHost(uiApp);
            }
            else if (selectHideIsolateModel.SelectRebars == SelectRebars.SelectedRebars)
            {
                selectedRebars = GetSelectedRebarsInView(uiApp);
            }

            // A RebarSelectBy value without a case here passes the source list through unfiltered.
            switch (rebarSelectBy)
            {
                case RebarSelectBy.Stirrups:
                    selectedRebars = GetRebarsByStyle(uiApp, selectedRebars,
                        RebarStyle.StirrupTie);
                    break;

                case RebarSelectBy.Standard:
                    selectedRebars = GetRebarsByStyle(uiApp, selectedRebars,
                        RebarStyle.Standard);
                    break;

                case RebarSelectBy.VerticalBars:
                    selectedRebars = GetRebarsByOrientation(uiApp, selectedRebars,
                        RebarOrientation.Vertical);
                    break;

                case RebarSelectBy.HorizontalBars:
                    selectedRebars = GetRebarsByOrientation(uiApp, selectedRebars,
                        RebarOrientation.Horizontal);
                    break;

                case RebarSelectBy.SingleSets:
                    selectedRebars = GetRebarsByLayout(uiApp, selectedRebars,
                        SelectRebarsByLayout.Single);
                    break;

                case RebarSelectBy.RebarSets:
                    selectedRebars = GetRebarsByLayout(uiApp, selectedRebars,
                        SelectRebarsByLayout.Other);
                    break;

                // Type, shape and number matching start from the bars the user picked, so for any
                // other source mode the result is an empty list.
                case RebarSelectBy.ByType:
                    if (selectHideIsolateModel.SelectRebars == SelectRebars.SelectedRebars)
                    {
                        selectedRebars = GetRebarsBySelectedType(uiApp, selectedRebars);
                    }
                    else
                    {
                        selectedRebars = new List<Element>();
                    }
                    break;

                case RebarSelectBy.ByShape:
                    if (selectHideIsolateModel.SelectRebars == SelectRebars.SelectedRebars)
                    {
                        selectedRebars = GetRebarsByShape(uiApp, selectedRebars);
                    }
                    else
                    {
                        selectedRebars = new List<Element>();
                    }
                    break;

                case RebarSelectBy.ByRebarNumber:
                    if (selectHideIsolateModel.SelectRebars == SelectRebars.SelectedRebars)
                    {
                        selectedRebars = GetRebarsByRebarNumber(uiApp, selectedRebars);
                    }
                    else
                    {
                        selectedRebars = new List<Element>();
                    }
                    break;

                case RebarSelectBy.ByHost:
                    selectedRebars = GetRebarsByHost(uiApp, selectedRebars);
                    break;

                case RebarSelectBy.AreaReinforcement:
                    selectedRebars = GetAreaReinforcementRebars(uiApp, selectedRebars);
                    break;

                case RebarSelectBy.PathReinforcement:
                    selectedRebars = GetPathReinforcementRebars(uiApp, selectedRebars);
                    break;

                case RebarSelectBy.FabricAreaSheets:
                    selectedRebars = GetFabricRebars(uiApp, selectedRebars);
                    break;
            }

            // The two include steps run after filtering, so they extend only the bars that
            // survived the filter.
            if (selectHideIsolateModel.IncludeHost)
            {
                selectedRebars = IncludeHost(uiApp, selectedRebars);
            }

            if (selectHideIsolateModel.IncludeHostedElements)
            {
                selectedRebars = IncludeHostedElements(uiApp, selectedRebars);
            }

            return selectedRebars;
        }

        /// <summary>
        /// Keeps only Rebar elements whose shape, looked up in the document through the shape id,
        /// has the given style, such as StirrupTie or Standard; every other kind of element is
        /// dropped.
        /// </summary>
        public static IList<Element> GetRebarsByStyle(UIApplication uiApp,
            IList<Element> elements, RebarStyle rebarStyle)
        {
            UIDocument uiDocument = uiApp.ActiveUIDocument;
            Document doc = uiDocument.Document;

            return elements.Where(w =>
            {
                if (!(w is Rebar))
                {
                    return false;
                }
                Rebar rebar = (Rebar)w;
                ElementId rebarShapeId = rebar.GetShapeId();
                RebarShape rebarShape = doc.GetElement(rebarShapeId) as RebarShape;
                if (rebarShape.RebarStyle == rebarStyle)
                {
                    return true;
                }
                return false;
            }).Select(s => s).ToList();
        }

        /// <summary>
        /// Single keeps bars whose layout rule is Single; any other value keeps bars with every
        /// other layout rule, so the two choices split the Rebar elements between them. Non-Rebar
        /// elements are always dropped.
        /// </summary>
        public static IList<Element> GetRebarsByLayout(UIApplication uiApp,
            IList<Element> elements, SelectRebarsByLayout selectRebarsByLayout)
        {
            UIDocument uiDocument = uiApp.ActiveUIDocument;
            Document doc = uiDocument.Document;

            return elements.Where(w =>
            {
                if (!(w is Rebar))
                {
                    return false;
                }
                Rebar rebar = (Rebar)w;

                return selectRebarsByLayout == SelectRebarsByLayout.Single
                    ? rebar.LayoutRule == RebarLayoutRule.Single
                    : rebar.LayoutRule != RebarLayoutRule.Single;
            }).Select(s => s).ToList();
        }

        /// <summary>
        /// Keeps Rebar elements whose orientation, as computed by RebarUtils.GetRebarOrientation,
        /// equals the requested value.
        /// </summary>
        public static IList<Element> GetRebarsByOrientation(UIApplication uiApp,
            IList<Element> elements, RebarOrientation rebarOrientation)
        {
            UIDocument uiDocument = uiApp.ActiveUIDocument;
            Document doc = uiDocument.Document;

            return elements.Where(w =>
            {
                if (!(w is Rebar))
                {
                    return false;
                }
                Rebar rebar = (Rebar)w;

                return RebarUtils.GetRebarOrientation(rebar) == rebarOrientation;
            }).Select(s => s).ToList();
        }

        /// <summary>
        /// Collects the distinct type ids of the Rebar elements in the input, then returns every
        /// rebar-category element in the active view with one of those types. For example, picking
        /// two bars of type A and one of type B returns all bars of type A or B in the view,
        /// including ones not picked. With no Rebar in the input the type list is empty and so is
        /// the result.
        /// </summary>
        public static IList<Element> GetRebarsBySelectedType(UIApplication uiApp, IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            List<ElementId> types = elements.Where(w =>
            {
                return w is Rebar;
            }).Select(s => s.GetTypeId()).Distinct().ToList();

            return GetAllRebarsInView(doc).Where(w =>
            {
                return types.Contains(w.GetTypeId());
            }).Select(s => s).ToList();
        }

        /// <summary>
        /// A bar can report several shape ids, so all of them are gathered across the input Rebar
        /// elements and duplicates are removed.
        /// </summary>
        public static IList<Element> GetRebarsByShape(UIApplication uiApp,
            IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            List<ElementId> shapes = elements.Where(w =>
            {
                return w is Rebar;
            }).SelectMany(s => ((Rebar)s).GetAllRebarShapeIds()).Distinct().ToList();

            // A bar in the active view matches when any of its shape ids is in the gathered set;
            // for example, a bar with shapes {S1, S2} matches a set containing only S2.
            return GetAllRebarsInView(doc).Where(w =>
            {
                if (w is Rebar)
                {
                    IList<ElementId> RebarShapeIds = ((Rebar)w).GetAllRebarShapeIds();
                    foreach (ElementId id in shapes)
                    {
                        if (RebarShapeIds.Contains(id))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }).Select(s => s).ToList();
        }

        /// <summary>
        /// Gathers, for each input Rebar, the elements RebarUtils.GetRebarNumber returns for it,
        /// keeping only Rebar results and adding each just once, in the order they are first met.
        /// The duplicate check is a linear search of the result list.
        /// </summary>
        public static IList<Element> GetRebarsByRebarNumber(UIApplication uiApp,
            IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            IList<Element> rebars = new List<Element>();

            foreach (Element element in elements)
            {
                if (element is Rebar)
                {
                    foreach (Element rebar in RebarUtils.GetRebarNumber(doc, (Rebar)element))
                    {
                        if (rebar is Rebar && !rebars.Contains(rebar))
                        {
                            rebars.Add(rebar);
                        }
                    }
                }
            }
            return rebars;
        }

        public static IList<Element> GetRebarsByHost(UIApplication uiApp,
            IList<Element> elements)
        {
            // With nothing selected the result is empty whatever the input holds; otherwise only
            // Rebar and RebarInSystem elements are kept.
            if (uiApp.ActiveUIDocument.Selection.GetElementIds().Count() == 0)
            {
                return new List<Element>();
            }
            return elements.Where(w =>
            {
                return w is Rebar || w is RebarInSystem;
            }).Select(s => s).ToList();
        }

        /// <summary>
        /// Builds the result from the AreaReinforcement elements of the active view. All of them
        /// are placed in the result first, whether or not they were in the input; then each input
        /// Rebar or RebarInSystem whose id is among the bar ids those area reinforcements report is
        /// appended. For example, with one area reinforcement in the view owning bars 10 and 11,
        /// and input bars 10 and 12, the result is the area reinforcement followed by bar 10.
        /// </summary>
        public static IList<Element> GetAreaReinforcementRebars(UIApplication uiApp,
            IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            IList<Element> rebars = new List<Element>();
            ElementClassFilter elementClassFilter =
                new ElementClassFilter(typeof(AreaReinforcement));
            IList<Element> areaRebars =
                new FilteredElementCollector(doc, doc.ActiveView.Id)
                .WherePasses(elementClassFilter).ToElements();

            IList<ElementId> rebarIds = areaRebars.Where(w =>
            {
                return w is AreaReinforcement;
            }).SelectMany(s => ((AreaReinforcement)s).GetRebarInSystemIds()).ToList();

            // The list built above is replaced here by a copy of every collected area
            // reinforcement, so they lead the result.
            rebars = areaRebars.Select(s => s).ToList();
            foreach (Element element in elements)
            {
                if (element is Rebar || element is RebarInSystem)
                {
                    if (rebarIds.Contains(element.Id) && !rebars.Contains(element))
                    {
                        rebars.Add(element);
                    }
                }
            }
            return rebars;
        }

        /// <summary>
        /// Works like the area version but for PathReinforcement: every path reinforcement in the
        /// active view is placed in the result first, then each input Rebar or RebarInSystem is
        /// appended when its id is among the bar ids they report.
        /// </summary>
        public static IList<Element> GetPathReinforcementRebars(UIApplication uiApp,
            IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            IList<Element> rebars = new List<Element>();
            ElementClassFilter elementClassFilter =
                new ElementClassFilter(typeof(PathReinforcement));
            IList<Element> areaRebars =
                new FilteredElementCollector(doc, doc.ActiveView.Id)
                .WherePasses(elementClassFilter).ToElements();

            IList<ElementId> rebarIds = areaRebars.Where(w =>
            {
                return w is PathReinforcement;
            }).SelectMany(s => ((PathReinforcement)s).GetRebarInSystemIds()).ToList();

            rebars = areaRebars.Select(s => s).ToList();
            foreach (Element element in elements)
            {
                if (element is Rebar || element is RebarInSystem)
                {
                    if (rebarIds.Contains(element.Id) && !rebars.Contains(element))
                    {
                        rebars.Add(element);
                    }
                }
            }
            return rebars;
        }

        /// <summary>
        /// Keeps FabricArea and FabricSheet elements from the input, each once, and drops
        /// everything else, so no new elements are fetched from the document.
        /// </summary>
        public static IList<Element> GetFabricRebars(UIApplication uiApp,
            IList<Element> elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            IList<Element> rebars = new List<Element>();
            foreach (Element element in elements)
            {
                if ((element is FabricArea || element is FabricSheet)
                    && !rebars.Contains(element))
                {
                    rebars.Add(element);
                }
            }
            return rebars;
        }

        /// <summary>
        /// For every Rebar or RebarInSystem whose host is not already in the list, looks up the
        /// host element and appends it to the list. Other kinds of element contribute no host.
        /// Union drops entries equal under the default comparer, so a host shared by several bars
        /// is not repeated, and the input order stays first.
        /// </summary>
        public static IList<Element> IncludeHost(UIApplication uiApp,
            IList<Element> elements)
        {
            IList<Element> hosts = elements.Where(w =>
            {
                ElementId hostId = null;
                if (w is Rebar)
                {
                    hostId = ((Rebar)w).GetHostId();
                }
                else if (w is RebarInSystem)
                {
                    hostId = ((RebarInSystem)w).GetHostId();
                }

                // The same host can pass this test once for each of its bars; the Union below
                // removes those repeats.
                if (hostId != null
                    && !elements.Contains(uiApp.ActiveUIDocument.Document.GetElement(hostId)))
                {
                    return true;
                }
                return false;
            }).Select(s =>
            {
                Element host = null;
                if (s is Rebar)
                {
                    host = uiApp.ActiveUIDocument.Document.GetElement(((Rebar)s).GetHostId());
                }
                if (s is RebarInSystem)
                {
                    host = uiApp.ActiveUIDocument.Document.GetElement(((RebarInSystem)s).GetHostId());
                }
                return host;
            }).ToList();
            return elements.Union(hosts).ToList();
        }

        /// <summary>
        /// Finds the hosts of the input bars in the same way as IncludeHost, but instead of adding
        /// the hosts it runs the host walk on each one and appends every bar found under them,
        /// across the whole document. So choosing one bar brings in its sibling bars on the same
        /// host, while the hosts themselves are not added.
        /// </summary>
        public static IList<Element> IncludeHostedElements(UIApplication uiApp,
            IList<Element> elements)
        {
            List<Element> hosts = elements.Where(w =>
            {
                ElementId hostId = null;
                if (w is Rebar)
                {
                    hostId = ((Rebar)w).GetHostId();
                }
                else if (w is RebarInSystem)
                {
                    hostId = ((RebarInSystem)w).GetHostId();
                }

                if (hostId != null
                    && !elements.Contains(uiApp.ActiveUIDocument.Document.GetElement(hostId)))
                {
                    return true;
                }
                return false;
            }).Select(s =>
            {
                Element host = null;
                if (s is Rebar)
                {
                    host = uiApp.ActiveUIDocument.Document.GetElement(((Rebar)s).GetHostId());
                }
                if (s is RebarInSystem)
                {
                    host = uiApp.ActiveUIDocument.Document.GetElement(((RebarInSystem)s).GetHostId());
                }
                return host;
            }).ToList();

            // One list is shared across all hosts, so bars found under more than one host may
            // appear in it more than once until the final Union removes the repeats.
            IList<Element> hostedElements = new List<Element>();

            foreach (Element hostElement in hosts)
            {
                CollectRebarsInViewByHost(uiApp.ActiveUIDocument.Document, hostElement, ref hostedElements);
            }
            return elements.Union(hostedElements).ToList();
        }
    }
}
