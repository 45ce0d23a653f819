/*
 * Drives CalculatorHelper the way MainWindow's handlers do and reads the screen, the memory line
 * and the tape through Helpers.ToCalcFormat, as helper_PropertyChanged does.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xunit;

namespace Calculator.Tests
{
    public class CalculatorHelperTests
    {
        // Presses the keys as the buttons do: digits, '.', the operators and '='.
        static void Press(CalculatorHelper helper, string keys)
        {
            // Each character is one key press, handled in order, so a string reads like typing on
            // the keypad.
            foreach (char key in keys)
            {
                switch (key)
                {
                    // Clearing IsLeftPane makes the digits that follow go after the decimal point,
                    // as the '.' button does.
                    case '.': helper.IsLeftPane = false; break;
                    case '+': helper.FCalculate(FnType.Sum, false); break;
                    case '-': helper.FCalculate(FnType.Subract, false); break;
                    case '*': helper.FCalculate(FnType.Multiply, false); break;
                    case '/': helper.FCalculate(FnType.Divison, false); break;
                    case '%': helper.FCalculate(FnType.Remain, false); break;
                    // '=' is the only key here that passes true as the second argument of
                    // FCalculate.
                    case '=': helper.FCalculate(FnType.Eq, true); break;
                    // Any other character is taken as a digit by its distance from '0', so '7' -
                    // '0' gives 7.
                    default: helper.AddNumber((byte)(key - '0')); break;
                }
            }
        }

        /// <summary>
        /// Reads the screen the way the window does: CurrentNumber in the helper's current
        /// FloatType.
        /// </summary>
        static string Screen(CalculatorHelper helper)
        {
            return Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);
        }

        [Fact]
        public void DigitsBuildTheNumberAndADigitReachingMaxValueIsDropped()
        {
            CalculatorHelper helper = new CalculatorHelper();
            // The leading 0 adds nothing, so "0123" shows as 123.
            Press(helper, "0123");
            Assert.Equal("123", Screen(helper));

            helper.Clear();
            // The sixteenth 9 is not taken, and the screen stays at fifteen nines.
            Press(helper, "9999999999999999");
            Assert.Equal("999999999999999", Screen(helper));
        }

        [Fact]
        public void DecimalPointAppendsDigitsWithoutBinaryNoise()
        {
            CalculatorHelper helper = new CalculatorHelper();
            Press(helper, "3.25");
            Assert.Equal("3.25", Screen(helper));

            helper.Clear();
            // A ten-digit whole part still gets its two decimals back exactly.
            Press(helper, "1234567890.25");
            Assert.Equal("1234567890.25", Screen(helper));

            helper.Clear();
            Press(helper, "1.0507");
            Assert.Equal("1.0507", Screen(helper));

            // A negative value, as Paste or MR puts it on the screen, keeps its sign and digits.
            helper.Clear();
            // The value is set directly, with no digit presses, as Paste or MR would set it.
            helper.CurrentNumber = -2.5;
            Press(helper, ".7");
            Assert.Equal("-2.57", Screen(helper));

            // A point pressed right after an operator starts the new number.
            helper.Clear();
            // Here '.' comes before any digit of the second operand, so 1 + 0.5 gives 1.5.
            Press(helper, "1+.5=");
            Assert.Equal("1.5", Screen(helper));
        }

        [Fact]
        public void ChainCalculatesAndFillsTapeAndCounter()
        {
            CalculatorHelper helper = new CalculatorHelper();
            List<KeyValuePair<FnType, double>> tape = new List<KeyValuePair<FnType, double>>();
            // Collects every ExpandItem the helper announces, in order, which is what the window
            // turns into tape lines.
            helper.PropertyChanged += (sender, e) => { if (e.PropertyName == "ExpandItem") tape.Add(helper.ExpandItem); };

            Press(helper, "8-");
            // One operator is pending after "8-".
            Assert.Equal(1u, helper.Operation);
            Press(helper, "3=");
            Assert.Equal("5", Screen(helper));
            Assert.Equal(0u, helper.Operation);
            // The first number goes on the tape with Empty, each later number with the operator it
            // was entered with, and the result with Eq.
            Assert.Equal(new[]
            {
                new KeyValuePair<FnType, double>(FnType.Empty, 8),
                new KeyValuePair<FnType, double>(FnType.Subract, 3),
                new KeyValuePair<FnType, double>(FnType.Eq, 5)
            }, tape);
        }

        [Fact]
        public void OperatorAfterOperatorReplacesItAndEqualsWithNothingPendingKeepsTheNumber()
        {
            CalculatorHelper helper = new CalculatorHelper();
            // The '*' pressed right after '-' replaces it, so this is 8 * 3 and not 8 - 3.
            Press(helper, "8-*3=");
            Assert.Equal("24", Screen(helper));
            Assert.Equal(FnType.Empty, helper.FnType);

            // A second '=' with no operator pending leaves 24 on the screen.
            Press(helper, "=");
            Assert.Equal("24", Screen(helper));
        }

        [Fact]
        public void MemoryKeys()
        {
            CalculatorHelper helper = new CalculatorHelper();
            Press(helper, "5");
            // M+ adds the 5 on the screen to memory, which starts at 0.
            helper.FMemSum();
            // The digit typed after M+ starts a new number, so the screen shows 2 and not 52.
            Press(helper, "2");
            Assert.Equal("2", Screen(helper));
            // M- takes the screen's 2 from memory: 5 - 2 = 3.
            helper.FMemSubract();
            Assert.Equal("3", Helpers.ToCalcFormat(helper.MemNumber, helper.FloatType));

            helper.Clear();
            // MR after Clear puts the memory value back on the screen.
            helper.FTakeMem();
            Assert.Equal("3", Screen(helper));
            helper.ClearMem();
            Assert.Equal(0, helper.MemNumber);
        }

        [Fact]
        public void ClearKeepsMemoryAndClearAllEmptiesItAndTheCounter()
        {
            CalculatorHelper helper = new CalculatorHelper();
            Press(helper, "5");
            helper.FMemSum();
            Press(helper, "4+");

            // Clear resets the screen and the pending '+', but memory keeps its 5.
            helper.Clear();
            Assert.Equal("0", Screen(helper));
            Assert.Equal(5, helper.MemNumber);
            Assert.Equal(FnType.Empty, helper.FnType);

            helper.ClearAll();
            Assert.Equal(0, helper.MemNumber);
            // ClearAll also sets the operation counter back to 0; after "4+" it was not 0.
            Assert.Equal(0u, helper.Operation);
        }

        [Fact]
        public void BackUndoesOneDigitAtATimeAndReturnsToTheResultShownBeforeTyping()
        {
            CalculatorHelper helper = new CalculatorHelper();
            // After "8-3=" the screen shows 5, and typing 1 and 2 then shows 12.
            Press(helper, "8-3=12");
            helper.TakeFromBackup();
            Assert.Equal("1", Screen(helper));
            // With no typed digit left to undo, Back goes to the result 5 that was on the screen
            // before typing began.
            helper.TakeFromBackup();
            Assert.Equal("5", Screen(helper));

            helper.Clear();
            Press(helper, "1.05");
            // Back removes the 5 of 1.05 and keeps the decimal position, so the 7 typed next gives
            // 1.07.
            helper.TakeFromBackup();
            Press(helper, "7");
            Assert.Equal("1.07", Screen(helper));
        }

        [Theory]
        [InlineData("")]
        [InlineData("de-DE")]
        public void DecimalSwitchFormatsTextThatPasteParsesBack(string culture)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // An empty name gives the invariant culture; de-DE uses ',' for decimals and '.' for
            // groups, which the expected text must not show.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                CalculatorHelper helper = new CalculatorHelper();
                Press(helper, "1234.5678");
                // The expected texts follow the order of switches: F shows all four decimals, F4
                // to F0 round (F3 gives 1234.568, F0 gives 1235), and ADD2 shows two like F2.
                string[] expected = { "1234.5678", "1234.5678", "1234.568", "1234.57", "1234.6", "1235", "1234.57" };
                FloatType[] switches = { FloatType.F, FloatType.F4, FloatType.F3, FloatType.F2, FloatType.F1, FloatType.F0, FloatType.ADD2 };
                for (int i = 0; i < switches.Length; i++)
                {
                    helper.FloatType = switches[i];
                    Assert.Equal(expected[i], Screen(helper));
                }

                double pasted;
                // Reads the Copy text back with the invariant culture, as Paste does.
                Assert.True(double.TryParse(Helpers.ToCalcFormat(1234.5, FloatType.F), NumberStyles.Float, CultureInfo.InvariantCulture, out pasted));
                Assert.Equal(1234.5, pasted);
            }
            finally
            {
                // Sets back the thread's culture even after a failed assertion, so later tests on
                // the same thread still format under the culture they started with.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void Add2EntersDigitsAsHundredths()
        {
            CalculatorHelper helper = new CalculatorHelper();
            helper.FloatType = FloatType.ADD2;
            // In ADD2 the typed digits count as hundredths: 537 shows as 5.37.
            Press(helper, "537");
            Assert.Equal("5.37", Screen(helper));
        }
    }
}
