/*
 * Wraps one corbel bar row model so the column configuration UI can edit it. Each property reads a
 * field of the wrapped model and writes it back through SetProperty by reference, so the model
 * itself holds every edit. The two hook properties convert between the model's stored PersistModel
 * and the DisplayModel entries of the stirrup hook list, looking the stored hook up again on every
 * read.
 */
using System.Collections.Generic;
using System.Linq;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    /// <summary>
    /// One bar row of a corbel type: which of the corbel's bars it is, how many and how spaced, its
    /// offsets and leg lengths, and the stirrup hooks at its ends.
    /// </summary>
    public class ColumnCorbelItemInConfigVM : ItemInConfigVM
    {
        /// <summary>
        /// None leaves the row out; bars 1 to 8 are the corbel's bar positions.
        /// </summary>
        public List<RowPosition> RowPositions { get; } = new List<RowPosition>
        {
            RowPosition.None, RowPosition.Bar1, RowPosition.Bar2, RowPosition.Bar3, RowPosition.Bar4,
            RowPosition.Bar5, RowPosition.Bar6, RowPosition.Bar7, RowPosition.Bar8
        };

        /// <summary>
        /// The properties below cast Model to ColumnCorbelItemInConfig, so the model given here
        /// must stay of that type.
        /// </summary>
        public ColumnCorbelItemInConfigVM(ColumnCorbelItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        public RowPosition RowPos
        {
            get => Model.RowPos;
            // RowPos is a field of the base ItemInConfig, so unlike the fields below it needs no
            // cast.
            set => SetProperty(ref Model.RowPos, value);
        }

        public int Count
        {
            get => (Model as ColumnCorbelItemInConfig).Count;
            // SetProperty gets a reference to the model's own field, so the value is written
            // straight into the model.
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).Count, value);
        }

        public double Spacing
        {
            get => (Model as ColumnCorbelItemInConfig).Spacing;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).Spacing, value);
        }

        public double FOffset
        {
            get => (Model as ColumnCorbelItemInConfig).FOffset;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).FOffset, value);
        }

        public double BOffset
        {
            get => (Model as ColumnCorbelItemInConfig).BOffset;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).BOffset, value);
        }

        public double LOffset
        {
            get => (Model as ColumnCorbelItemInConfig).LOffset;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).LOffset, value);
        }

        public double ROffset
        {
            get => (Model as ColumnCorbelItemInConfig).ROffset;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).ROffset, value);
        }

        public double L1
        {
            get => (Model as ColumnCorbelItemInConfig).L1;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).L1, value);
        }

        public double L2
        {
            get => (Model as ColumnCorbelItemInConfig).L2;
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).L2, value);
        }

        /// <summary>
        /// Corbel stirrups take stirrup hooks.
        /// </summary>
        public List<DisplayModel> RebarHookTypes => OptionProvider.GetStirrupTieHookTypes();

        public DisplayModel StartHookType
        {
            // A fallback to the first hook is only shown; the model keeps its stored hook until
            // the user picks one.
            get => FindHookType((Model as ColumnCorbelItemInConfig).StartHookType);
            // The hook is copied into a new PersistModel, so the model holds only Id and Name and
            // not the list entry itself.
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).StartHookType, new PersistModel { Id = value.Id, Name = value.Name });
        }

        public DisplayModel EndHookType
        {
            get => FindHookType((Model as ColumnCorbelItemInConfig).EndHookType);
            set => SetProperty(ref (Model as ColumnCorbelItemInConfig).EndHookType, new PersistModel { Id = value.Id, Name = value.Name });
        }

        /// <summary>
        /// The stored hook found by Id or Name, else the first hook type offered, else null.
        /// </summary>
        private DisplayModel FindHookType(PersistModel stored)
        {
            // RebarHookTypes asks OptionProvider again on each access, so the list is read once
            // here and both lookups search that same list.
            var hookTypes = RebarHookTypes;
            // Id or Name is enough to match: a stored hook whose Id is not offered but whose name
            // is returns that named entry.
            return hookTypes.FirstOrDefault(x => x.Id == stored?.Id || x.Name == stored?.Name) ?? hookTypes.FirstOrDefault();
        }
    }
}
