/*
 * Turns the calculator's numbers into the text of the screen, the memory line and the tape, and
 * gives AddNumber the digits of a fraction. ToCalcFormat and TakeRightPane use no WPF type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Calculator
{
    public static class Helpers
    {
        /// <summary>
        /// Number formats in the order of FloatType: F shows the decimals the value has and none
        /// when it is whole, 4 to 0 round to that many decimals, ADD2 shows two.
        /// </summary>
        static readonly string[] Formats = { "0.###############", "F4", "F3", "F2", "F1", "F0", "F2" };
        /// <summary>
        /// Operator signs in the order of FnType, as on the buttons.
        /// </summary>
        static readonly string[] Signs = { "", "=", "+", "-", "*", "/", "%" };

        /// <summary>
        /// The text uses '.' and no group separators on every culture, so Paste can read back
        /// what Copy put on the clipboard.
        /// </summary>
        public static string ToCalcFormat(double number, FloatType floatType)
        {
            return number.ToString(Formats[(int)floatType], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives the digits of a fraction, at least 0 and below 1, as a whole number, with
        /// decimals digits when that is above 0: 0.5 with 2 gives 50. With 0 it gives all the
        /// digits, 0.25 gives 25, and sets decimals to their count. Those are read after rounding
        /// to 8 decimals, which drops the binary noise of splitting the fraction off a whole part
        /// below 2^26 (3.2 - 3 = 0.20000000000000018).
        /// </summary>
        public static double TakeRightPane(double rightPane, ref int decimals)
        {
            if (decimals > 0)
            {
                return Math.Round(rightPane * Math.Pow(10, decimals));
            }
            decimal digits = Math.Round((decimal)rightPane, 8);
            while (digits != decimal.Truncate(digits))
            {
                digits *= 10;
                decimals++;
            }
            return (double)digits;
        }

        /// <summary>
        /// One tape line: the number, then the sign of the operator it was entered with.
        /// </summary>
        public static UIElement AsStack(KeyValuePair<FnType, double> item, FloatType floatType)
        {
            StackPanel line = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            line.Children.Add(new TextBlock { Text = ToCalcFormat(item.Value, floatType) });
            line.Children.Add(new TextBlock { Text = Signs[(int)item.Key], Width = 16, TextAlignment = TextAlignment.Right });
            return line;
        }

        /// <summary>
        /// Lets the element's dispatcher run its render pass now, so a change such as IsPressed
        /// shows before the caller goes on.
        /// </summary>
        public static void Refresh(UIElement element)
        {
            element.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
        }
    }
}
