/*
 * Lists the curve shapes a regression can use: linear, logarithmic and power.
 */
namespace SybeMex.Utilities.Regression
{
    public enum RegressionType
    {
        Linear,
        Logarithmic,
        Power,
    }
}
