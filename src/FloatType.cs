/*
 * Lists the display modes picked by the window's radio buttons.
 */
namespace Calculator
{
    public enum FloatType
    {
        F = 0,
        F4 = 1,
        F3 = 2,
        F2 = 3,
        F1 = 4,
        F0 = 5,
        ADD2 = 6
    }
}
