using System.Collections.Generic;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Edge bar item. Every accessor casts the base model to EdgeItemInConfig, so it must be built
    /// with one, as the constructor requires.
    /// </summary>
    public class EdgeItemInConfigVM : BarItemInConfigBaseVM
    {
        public EdgeItemInConfigVM(EdgeItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        public double MinSearchDist
        {
            get => (Model as EdgeItemInConfig).MinSearchDist;
            set => SetProperty(ref (Model as EdgeItemInConfig).MinSearchDist, value);
        }

        public double MaxSearchDist
        {
            get => (Model as EdgeItemInConfig).MaxSearchDist;
            set => SetProperty(ref (Model as EdgeItemInConfig).MaxSearchDist, value);
        }

        public double AnchorageLength
        {
            get => (Model as EdgeItemInConfig).AnchorageLength;
            set => SetProperty(ref (Model as EdgeItemInConfig).AnchorageLength, value);
        }

        public double LShapeLegLength
        {
            get => (Model as EdgeItemInConfig).LShapeLegLength;
            set => SetProperty(ref (Model as EdgeItemInConfig).LShapeLegLength, value);
        }
    }

    /// <summary>
    /// An additional edge bar: an edge bar with its own shape, wall edge and start cover.
    /// </summary>
    public class AddEdgeItemInConfigVM : EdgeItemInConfigVM
    {
        /// <summary>
        /// The wall edges an additional bar can follow.
        /// </summary>
        public List<PositionName> WallEdges { get; } = new List<PositionName> { PositionName.Top, PositionName.Bottom, PositionName.Left, PositionName.Right };

        public AddEdgeItemInConfigVM(AddEdgeItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        public BarShape BarShape
        {
            get => (Model as AddEdgeItemInConfig).BarShape;
            set => SetProperty(ref (Model as AddEdgeItemInConfig).BarShape, value);
        }

        public PositionName WallEdge
        {
            get => (Model as AddEdgeItemInConfig).WallEdge;
            set => SetProperty(ref (Model as AddEdgeItemInConfig).WallEdge, value);
        }

        public double StartCover
        {
            get => (Model as AddEdgeItemInConfig).StartCover;
            set => SetProperty(ref (Model as AddEdgeItemInConfig).StartCover, value);
        }
    }

    /// <summary>
    /// An edge bar of an opening, door or window, with the extension it takes at the opening's
    /// corners and the opening sides it is placed on.
    /// </summary>
    public class ExtendEdgeItemInConfigVM : EdgeItemInConfigVM
    {
        /// <summary>
        /// The opening sides a bar can be placed on, one or a pair.
        /// </summary>
        public List<PositionName> WallEdges { get; } = new List<PositionName> { PositionName.Top, PositionName.Bottom, PositionName.Left, PositionName.Right, PositionName.TopAndBottom, PositionName.LeftAndRight };

        public ExtendEdgeItemInConfigVM(ExtendEdgeItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        public ExtensionName Extension
        {
            get => (Model as ExtendEdgeItemInConfig).Extension;
            set => SetProperty(ref (Model as ExtendEdgeItemInConfig).Extension, value);
        }

        public PositionName WallEdge
        {
            get => (Model as ExtendEdgeItemInConfig).WallEdge;
            set => SetProperty(ref (Model as ExtendEdgeItemInConfig).WallEdge, value);
        }
    }
}
