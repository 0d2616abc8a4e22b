// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Критерии выбора плоской арматуры на модели.
    /// </summary>
    public enum RebarSelectBy
    {
        /// <summary>
        /// Expression.Хомуты
        /// </summary>
        Stirrups = 0,

        /// <summary>
        /// Expression.Стандартных форм
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Expression.Вертикальных стержней
        /// </summary>
        VerticalBars = 2,

        /// <summary>
        /// Expression.Горизонтальных стержней
        /// </summary>
        HorizontalBars = 3,

        /// <summary>
        /// Expression.Отдельных комплектов
        /// </summary>
        SingleSets = 4,

        /// <summary>
        /// Expression.Индивидуальных групп
        /// </summary>
        RebarSets = 5,

        /// <summary>
        /// Expression.По типу арматуры
        /// </summary>
        ByType = 6,

        /// <summary>
        /// Expression.По форме арматуры
        /// </summary>
        ByShape = 7,

        /// <summary>
        /// Expression.По поз. элемента
        /// </summary>
        ByRebarNumber = 8,

        /// <summary>
        /// Expression.По выбору основы
        /// </summary>
        ByHost = 9,

        /// <summary>
        /// Expression.AreaReinforcement
        /// </summary>
        AreaReinforcement = 10,

        /// <summary>
        /// Expression.PathReinforcement
        /// </summary>
        PathReinforcement = 11,

        /// <summary>
        /// Expression.FabricAreaSheets
        /// </summary>
        FabricAreaSheets = 12
    }
}
