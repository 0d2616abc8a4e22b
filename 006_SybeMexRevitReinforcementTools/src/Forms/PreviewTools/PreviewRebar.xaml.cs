/*
 * A WPF control that redraws a rebar preview on its canvas from the wall reinforcement settings it
 * is bound to. When the DataContext changes, the handler finds which of three settings view model
 * types it holds (edge, additional edge or diagonal), subscribes to its Items collection and
 * property notifications through weak handlers, and then draws once. Every later notification goes
 * through CustomJoinChanged, which creates a new RebarDrawTool on the canvas and passes it the
 * current items as BarItemInConfigBaseVM. A DataContext of any other type gets no subscription and
 * no drawing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SybeMex.Revit.ReinforcementTools.Forms.DrawTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;
using SybeMex.Revit.WPFStyles.EventsHandlers;

namespace SybeMex.Revit.ReinforcementTools.Forms.PreviewTools
{
    /// <summary>
    ///     Логика взаимодействия для PreviewRebar.xaml
    /// </summary>
    public partial class PreviewRebar : UserControl
    {
        public PreviewRebar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chooses the branch by DataContext type, in the same order as the subscription handler,
        /// so the items drawn come from the view model that was subscribed to. If DataContext is
        /// none of the three types, including null, nothing is drawn.
        /// </summary>
        private void CustomJoinChanged()
        {
            if (IsWallEdgeReinfocement())
            {
                // ToList copies the items into a List so that ConvertAll can cast each one to the
                // shared base view model type. A fresh RebarDrawTool is built on every call rather
                // than kept in a field.
                new RebarDrawTool(canvas)
                    .CustomJoinChanged((DataContext as OneSideEdgeSettingsVM).Items.ToList().ConvertAll(x => (BarItemInConfigBaseVM)x));
            }
            else if (IsWallAddEdgeReinfocement())
            {
                new RebarDrawTool(canvas)
                    .CustomJoinChanged((DataContext as OneSideAddEdgeSettingsVM).Items.ToList().ConvertAll(x => (BarItemInConfigBaseVM)x));
            }
            else if (IsWallDiagonalReinfocement())
            {
                new RebarDrawTool(canvas)
                    .CustomJoinChanged((DataContext as OneSideDiagSettingsVM).Items.ToList().ConvertAll(x => (BarItemInConfigBaseVM)x));
            }
        }

        /// <summary>
        /// The is check is false for a null DataContext, so a null context matches none of the
        /// three branches.
        /// </summary>
        private bool IsWallEdgeReinfocement()
        {
            return DataContext is OneSideEdgeSettingsVM;
        }

        private bool IsWallAddEdgeReinfocement()
        {
            return DataContext is OneSideAddEdgeSettingsVM;
        }

        private bool IsWallDiagonalReinfocement()
        {
            return DataContext is OneSideDiagSettingsVM;
        }

        /// <summary>
        /// Wires the new view model's Items events and then draws at once, so the preview shows the
        /// current items before any change arrives. Any exception from subscribing or drawing is
        /// caught and discarded, leaving the canvas as it was.
        /// </summary>
        private void PreviewJoins_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (IsWallEdgeReinfocement())
                {
                    var customJoin = DataContext as OneSideEdgeSettingsVM;

                    if (customJoin != null)
                    {
                        // MakeWeakSpecial wraps CollectionChanged and is also given a callback
                        // that removes CollectionChanged from this same Items collection.
                        customJoin.Items.CollectionChanged +=
                            EventHandlerUtils.MakeWeakSpecial<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(
                                CollectionChanged,
                                h => customJoin.Items.CollectionChanged -= CollectionChanged);
                        // Property notifications raised by the Items collection itself also lead
                        // to a redraw, not only adds and removes.
                        customJoin.Items.PropertyChanged +=
                            EventHandlerUtils.MakeWeakSpecial<System.ComponentModel.PropertyChangedEventHandler>(
                                PropertyChanged,
                                h => customJoin.Items.PropertyChanged -= PropertyChanged);
                    }
                }
                else if (IsWallAddEdgeReinfocement())
                {
                    var customJoin = DataContext as OneSideAddEdgeSettingsVM;

                    if (customJoin != null)
                    {
                        customJoin.Items.CollectionChanged +=
                            EventHandlerUtils.MakeWeakSpecial<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(
                                CollectionChanged,
                                h => customJoin.Items.CollectionChanged -= CollectionChanged);
                        customJoin.Items.PropertyChanged +=
                            EventHandlerUtils.MakeWeakSpecial<System.ComponentModel.PropertyChangedEventHandler>(
                                PropertyChanged,
                                h => customJoin.Items.PropertyChanged -= PropertyChanged);
                    }
                }
                else if (IsWallDiagonalReinfocement())
                {
                    var customJoin = DataContext as OneSideDiagSettingsVM;

                    if (customJoin != null)
                    {
                        customJoin.Items.CollectionChanged +=
                            EventHandlerUtils.MakeWeakSpecial<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(
                                CollectionChanged,
                                h => customJoin.Items.CollectionChanged -= CollectionChanged);
                        customJoin.Items.PropertyChanged +=
                            EventHandlerUtils.MakeWeakSpecial<System.ComponentModel.PropertyChangedEventHandler>(
                                PropertyChanged,
                                h => customJoin.Items.PropertyChanged -= PropertyChanged);
                    }
                }

                // Runs after any branch; for an unrecognised DataContext it does nothing.
                CustomJoinChanged();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The event arguments are ignored: any reported change rebuilds the whole preview from the
        /// full item list.
        /// </summary>
        private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            CustomJoinChanged();
        }

        private void CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            CustomJoinChanged();
        }
    }
}
