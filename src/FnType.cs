/*
 * Names the operations the window passes to helper.FCalculate.
 */
namespace Calculator
{
    public enum FnType
    {
        Empty = 0,
        Eq = 1,
        Sum = 2,
        Subract = 3,
        Multiply = 4,
        Divison = 5,
        Remain = 6
    }
}
