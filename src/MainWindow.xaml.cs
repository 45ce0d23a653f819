/*
 * Runs a WPF calculator window by turning button clicks and key presses into calls on a
 * CalculatorHelper, which holds the numbers and the operation state. After those calls, the window
 * learns of results only through the helper's PropertyChanged event. It then copies CurrentNumber,
 * MemNumber and Operation into text blocks, formatted by the chosen FloatType, and appends each
 * ExpandItem to a history panel. Radio buttons choose the FloatType. Keyboard shortcuts go through
 * CallBtn, which raises the matching button's Click and briefly shows the button as pressed. The
 * helper is only created in Window_Loaded, so every handler that uses it relies on that event
 * having run.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading;

namespace Calculator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in Window_Loaded, not in the constructor, and dereferenced by every click, radio
        /// and key handler.
        /// </summary>
        CalculatorHelper helper;
        
        public MainWindow()
        {
            InitializeComponent();
            // 304 is the width with the history panel hidden; btnexpand_Click switches between
            // this and 530.
            this.Width = 304;
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            helper = new CalculatorHelper();
            helper.PropertyChanged += new PropertyChangedEventHandler(helper_PropertyChanged);
            // Called after subscribing, so any change notifications it raises already reach
            // helper_PropertyChanged and fill the displays.
            helper.ClearAll();

            // Checking rF runs rF_Checked, which sets FloatType.F and reformats the screen; that
            // handler needs helper to exist already.
            rF.IsChecked = true;
            // Shortcuts are attached only once the helper exists, since every mapped key ends in a
            // button click that calls into it.
            KeyDown += new KeyEventHandler(MainWindow_KeyDown);
        }

        /// <summary>
        /// Routes each notified property name to one display; names are compared as exact strings,
        /// so a property renamed in the helper stops updating its display.
        /// </summary>
        void helper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName=="CurrentNumber")
            {
                txtscreen.Text=Helpers.ToCalcFormat(helper.CurrentNumber,helper.FloatType);
            }
            if (e.PropertyName == "MemNumber")
            {
                txtmem.Text = Helpers.ToCalcFormat(helper.MemNumber, helper.FloatType);
            }
            if (e.PropertyName=="Operation")
            {
                txtoperation.Text = helper.Operation.ToString();
            }
            if (e.PropertyName=="ExpandItem")
            {
                // Each ExpandItem notification appends one new history row, even if the value
                // repeats; rows are removed only by buttonCA_Click and btnnew_Click.
                expander.Children.Add(Helpers.AsStack(helper.ExpandItem,helper.FloatType));
                // Auto-scrolls only while the history panel is shown; rows added while it is
                // hidden are still kept.
                if ( dockPanel7.Visibility==Visibility.Visible)
                {
                    scrooll.ScrollToBottom();
                }
            }
        }


        private void numbers_Click(object sender, RoutedEventArgs e)
        {
            // Digit buttons share this handler and carry their digit in Tag; a Tag that does not
            // parse as a byte (0–255) adds nothing.
            Button btn=(Button)sender;
            byte b;
            if (byte.TryParse(btn.Tag.ToString(),out b))
            {
                helper.AddNumber(b);
            }
        }

        private void btntotal_Click(object sender, RoutedEventArgs e)
        {
            // The second argument is true only for the equals button; every operator button passes
            // false.
            helper.FCalculate(FnType.Eq,true);
        }

        private void buttonCA_Click(object sender, RoutedEventArgs e)
        {
            helper.ClearAll();
            // The history rows belong to the window, not the helper, so they must be cleared here
            // alongside ClearAll.
            expander.Children.Clear();
        }

        private void buttonMC_Click(object sender, RoutedEventArgs e)
        {
            helper.ClearMem();
        }

        private void buttonC_Click(object sender, RoutedEventArgs e)
        {

            helper.Clear();
        }

        private void btndot_Click(object sender, RoutedEventArgs e)
        {
            // Only switches helper.IsLeftPane off; no digit is added here.
            helper.IsLeftPane = false;

        }

        private void btnplus_Click(object sender, RoutedEventArgs e)
        {
            helper.FCalculate(FnType.Sum, false);
        }

        private void btnsubract_Click(object sender, RoutedEventArgs e)
        {
            helper.FCalculate(FnType.Subract, false);
        }

        private void btncarp_Click(object sender, RoutedEventArgs e)
        {
            helper.FCalculate(FnType.Multiply, false);
        }

        private void btnbol_Click(object sender, RoutedEventArgs e)
        {
            helper.FCalculate(FnType.Divison, false);
        }

        private void btnkalan_Click(object sender, RoutedEventArgs e)
        {
            helper.FCalculate(FnType.Remain, false);
        }

        private void btnMR_Click(object sender, RoutedEventArgs e)
        {
            helper.FTakeMem();
        }

        private void btnMSubract_Click(object sender, RoutedEventArgs e)
        {
            helper.FMemSubract();
        }

        private void btnMSum_Click(object sender, RoutedEventArgs e)
        {
            helper.FMemSum();
        }

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            // Backspace (via buttonBack) and Ctrl+U (via btnrollback_Click) both end up in
            // TakeFromBackup.
            helper.TakeFromBackup();
        }

        private void button00_Click(object sender, RoutedEventArgs e)
        {
            // Same as pressing the 0 button twice; bound to Space.
            helper.AddNumber(0);
            helper.AddNumber(0);
        }

        private void rF_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.F;
            // The screen is reformatted here directly because helper_PropertyChanged only
            // reformats on a CurrentNumber notification, not when FloatType changes; each radio
            // handler below does the same.
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);
        }

        private void r4_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.F4;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);

        }

        private void r3_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.F3;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.F2;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);

        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.F1;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);

        }

        private void r0_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.F0;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);
        }

        private void radd2_Checked(object sender, RoutedEventArgs e)
        {
            helper.FloatType = FloatType.ADD2;
            // Checking ADD2 scales the value down by 100, e.g. 1234 becomes 12.34; radd2_Unchecked
            // multiplies it back.
            helper.CurrentNumber = helper.CurrentNumber / 100;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);
        }

        private void radd2_Unchecked(object sender, RoutedEventArgs e)
        {
            // Reverses the division from radd2_Checked (12.34 back to 1234); FloatType is not set
            // here, so the format comes from whichever radio sets it.
            helper.CurrentNumber = helper.CurrentNumber * 100;
            txtscreen.Text = Helpers.ToCalcFormat(helper.CurrentNumber, helper.FloatType);

        }

   

        private void btnnew_Click(object sender, RoutedEventArgs e)
        {
            helper.ClearAll();
            // Same effect as buttonCA_Click; reached by Ctrl+N.
            expander.Children.Clear();

        }

        private void btncopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies the formatted screen text, not the raw number, so the chosen FloatType
            // affects what lands on the clipboard.
            Clipboard.SetText(txtscreen.Text);
        }

        private void btnpaste_Click(object sender, RoutedEventArgs e)
        {
            if (Clipboard.ContainsText())
            {
                string txt = Clipboard.GetText();
                double val;
                // Parsed with invariant culture and NumberStyles.Float, so "1.5e3" gives 1500,
                // while text such as "1,5" fails and leaves CurrentNumber unchanged.
                if (double.TryParse(txt, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val))
                {
                    helper.CurrentNumber = val;
                }
            }

        }

        private void btnrollback_Click(object sender, RoutedEventArgs e)
        {
            helper.TakeFromBackup();

        }

        private void btnexpand_Click(object sender, RoutedEventArgs e)
        {
            Visibility res = dockPanel7.Visibility;
            // Only Hidden and Visible are toggled; a Collapsed panel matches neither case and is
            // left as it is.
            switch (res)
            {
                case Visibility.Hidden:
                    dockPanel7.Visibility = Visibility.Visible;
                    // The window widens to 530 to make room for the history panel.
                    this.Width = 530;
                    break;
                case Visibility.Visible:
                    dockPanel7.Visibility = Visibility.Hidden;
                    this.Width = 304;
                    break;
                default:
                    break;
            }
        }

        private void btnprint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            if (pd.ShowDialog() == true)
            {
                // Prints the vbox element as it currently looks on screen.
                pd.PrintVisual(vbox, "Printing Calculator Results");
            }
            // Returns keyboard focus to the window once the dialog has closed, whether or not
            // printing happened.
            Focus();
        }

        private void defbrowseropen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the address with the system's default handler; any exception is shown in a
                // message box instead of propagating.
                System.Diagnostics.Process.Start("http://www.numbers-home.example/");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_KeyDown(object sender, RoutedEventArgs e)
        {

        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers is compared for equality, so combinations such as Ctrl+Shift or Alt match
            // neither branch and fall through to the plain-key table.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                switch (e.Key)
                {
                    // Delete clears differently by modifier: Shift presses buttonCA, Ctrl presses
                    // buttonMC, and no modifier presses buttonC.
                    case Key.Delete:
                        CallBtn(buttonCA);
                        break;
                    // With Shift held, some digit keys become operators instead of digits: D0
                    // presses equals, D8 multiply and D5 remainder.
                    case Key.D0:
                        CallBtn(btntotal);
                        break;
                    case Key.OemPlus:
                        CallBtn(btnplus);
                        break;
                    case Key.D8:
                        CallBtn(btnmultipy);
                        break;
                    case Key.D5:
                        CallBtn(btnremain);
                        break;
                    case Key.M:
                        CallBtn(btnMR);
                        break;
                    // Shift+Add and Shift+Subtract reach the memory buttons, while the same keys
                    // without Shift reach plus and minus.
                    case Key.Add:
                        CallBtn(btnMSum);
                        break;
                    case Key.Subtract:
                    case Key.OemMinus:
                        CallBtn(btnMSubract);
                        break;
                    default:
                        break;
                }
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.Delete:
                        CallBtn(buttonMC);
                        break;
                    case Key.N:
                        CallBtn(btnnew);
                        break;
                    case Key.C:
                        CallBtn(btncopy);
                        break;
                    case Key.V:
                        CallBtn(btnpaste);
                        break;
                    case Key.P:
                        CallBtn(btnprint);
                        break;
                    case Key.U:
                        CallBtn(btnrollback);
                        break;
                    case Key.T:
                        CallBtn(btnexpand);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Top-row and numpad digits press the same button, so numbers_Click reads the
                // digit from that button's Tag either way.
                switch (e.Key)
                {
                    case Key.D0:
                    case Key.NumPad0:
                        CallBtn(button0);
                        break;
                    case Key.D1:
                    case Key.NumPad1:
                        CallBtn(button1);
                        break;
                    case Key.D2:
                    case Key.NumPad2:
                        CallBtn(button2);
                        break;
                    case Key.D3:
                    case Key.NumPad3:
                        CallBtn(btn3);
                        break;
                    case Key.D4:
                    case Key.NumPad4:
                        CallBtn(button4);
                        break;
                    case Key.D5:
                    case Key.NumPad5:
                        CallBtn(button5);
                        break;
                    case Key.D6:
                    case Key.NumPad6:
                        CallBtn(btn6);
                        break;
                    case Key.D7:
                    case Key.NumPad7:
                        CallBtn(button7);
                        break;
                    case Key.D8:
                    case Key.NumPad8:
                        CallBtn(button8);
                        break;
                    case Key.D9:
                    case Key.NumPad9:
                        CallBtn(btn9);
                        break;
                    case Key.Back:
                        CallBtn(buttonBack);
                        break;
                    case Key.Add:
                        CallBtn(btnplus);
                        break;
                    case Key.Subtract:
                    case Key.OemMinus:
                        CallBtn(btnsubract);
                        break;
                    case Key.Multiply:
                    case Key.Oem8:
                        CallBtn(btnmultipy);
                        break;
                    case Key.Divide:
                    case Key.Oem2:
                    case Key.Oem102:
                        CallBtn(btndivide);
                        break;
                    case Key.Decimal:
                    case Key.OemPeriod:
                        CallBtn(btndot);
                        break;
                    case Key.Return:
                    // OemPlus without Shift presses equals, while Shift+OemPlus presses plus in
                    // the branch above.
                    case Key.OemPlus:
                        CallBtn(btntotal);
                        break;
                    case Key.Delete:
                        CallBtn(buttonC);
                        break;
                    case Key.Space:
                        CallBtn(button00);
                        break;

                    default:
                        break;
                }
            }
            // Focus is pulled back to the window after every key, whether or not it was mapped.
            Focus();
        }



        /// <summary>
        /// Simulates a real press for shortcuts. Click is raised first so the button's handler
        /// runs. The non-public IsPressed setter is then invoked through reflection to show the
        /// pressed look, and the button is passed to Helpers.Refresh. After a 50 ms sleep,
        /// IsPressed is reset.
        /// </summary>
        private void CallBtn(Button btn)
        {
            var d = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
           {
               
               btn.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
               typeof(Button).GetMethod("set_IsPressed", System.Reflection.BindingFlags.NonPublic |
                   System.Reflection.BindingFlags.Instance).Invoke(btn, new object[] { true });
               Helpers.Refresh(btn);
               Thread.Sleep(50);
               typeof(Button).GetMethod("set_IsPressed", System.Reflection.BindingFlags.NonPublic |
                                   System.Reflection.BindingFlags.Instance).Invoke(btn, new object[] { false });
           }));
            
            // Wait blocks until the queued action finishes, so the click and its 50 ms sleep
            // complete before MainWindow_KeyDown goes on to Focus.
            d.Wait();
        }
        
        
    }
}
