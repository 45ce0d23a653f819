/*
 * Holds the state of a chained calculator and changes it as digits, operators and memory keys
 * arrive. AddNumber builds the display value digit by digit and pushes each earlier value onto a
 * stack, so TakeFromBackup can undo one digit at a time. FCalculate applies the pending operator
 * to the stored left operand and the current number, then records the new operator. The fnpassed
 * and mempassed flags tell the next digit to start a new number. The public setters raise
 * PropertyChanged so a bound display can refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Calculator
{
    public class CalculatorHelper
    {
        /// <summary>
        /// Digit entry that would bring the magnitude to this limit or past it is dropped, and the
        /// value stays as it was.
        /// </summary>
        const double MaxValue = 1000000000000000.0000;

        private double currentNumber;
        public double CurrentNumber
        {
            get { return currentNumber; }
            set
            {
                currentNumber = value;
                decimals = 0;
                OnPropertyChanged("CurrentNumber");
            }
        }
        /// <summary>
        /// Holds the left operand or running total that the pending operator combines with
        /// CurrentNumber.
        /// </summary>
        public double TempCalculate { get; set; }
        private double memNumber;
        public double MemNumber
        {
            get { return memNumber; }
            set
            {
                memNumber = value;
                OnPropertyChanged("MemNumber");
            }
        }
        public bool IsLeftPane = true; // left pane when adding numbers, not counting decimal point
        /// <summary>
        /// Counts the digits entered after the point, zeros included. Any other change of
        /// CurrentNumber sets it back to 0.
        /// </summary>
        private int decimals = 0;
        //Calculator functions

        private KeyValuePair<FnType , double> expandItem;
        public KeyValuePair<FnType , double> ExpandItem
        {
            get { return expandItem; }
            set
            {
                expandItem = value;
                OnPropertyChanged("ExpandItem");
            }
        }
        /// <summary>
        /// Holds the operator still waiting for its right operand; Empty means no operator is
        /// pending.
        /// </summary>
        public FnType FnType;
        /// <summary>
        /// Set once an operator has been pressed. The next digit then starts a new number, and any
        /// further operator before a digit replaces the pending one without calculating.
        /// </summary>
        public bool fnpassed = false;
        /// <summary>
        /// Set by FMemSum and FMemSubract so that the next digit starts a new number.
        /// </summary>
        private bool mempassed = false;
        private uint operation = 0; // calculated actions counter
        public uint Operation
        {
            get { return operation; }
            set
            {
                operation = value;
                OnPropertyChanged("Operation");
            }
        }
        /// <summary>
        /// Holds the value from before each digit entry. The constructor seeds it with 0, and Clear
        /// empties it.
        /// </summary>
        private Stack<double> backup;
        public FloatType FloatType { get; set; }


        //events

        public event PropertyChangedEventHandler PropertyChanged;

        // Constructor
        public CalculatorHelper()
        {
            CurrentNumber = 0.0;
            IsLeftPane = true;
            fnpassed = false;
            mempassed = false;
            FnType = FnType.Empty;
            FloatType = FloatType.F;
            backup = new Stack<double>();
            backup.Push(currentNumber);
        }

        private void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }


        public void AddNumber(byte num)
        {
            // The value is pushed before any reset, so undo can bring back a result that was shown
            // before typing began.
            backup.Push(currentNumber);
            if (fnpassed || mempassed)
            {
                currentNumber = 0.0;
                fnpassed = false;
                mempassed = false;
                decimals = 0;
            }

            if (IsLeftPane)
            {
                if (this.FloatType == FloatType.ADD2)
                {
                    // This equals current*10 + num/100, so digits enter from the right with two
                    // decimals: 0.05 and 3 give (50+3)/100 = 0.53, and 0.53 and 7 give 5.37.
                    double number = (currentNumber * 1000 + num) / 100;
                    if (Math.Abs(number) < MaxValue) { CurrentNumber = number; }
                }
                else
                {
                    double number = currentNumber * 10 + num;
                    if (Math.Abs(number) < MaxValue) { CurrentNumber = number; }
                }
            }
            else {
                // Splits off the fraction of the magnitude, appends the digit after the decimals
                // entered so far and puts the sign back. This branch has no MaxValue check.
                double leftpane = Math.Floor(Math.Abs(currentNumber));
                double rightpane = Math.Abs(currentNumber) - leftpane;
                int places = decimals;
                double newrightpane = Helpers.TakeRightPane(rightpane, ref places) * 10 + num;
                newrightpane /= Math.Pow(10, places + 1);
                CurrentNumber = currentNumber < 0 ? -(leftpane + newrightpane) : leftpane + newrightpane;
                decimals = places + 1;
            }

        }

        /// <summary>
        /// Unlike FMemSum, this leaves mempassed unchanged, so the next digit keeps extending the
        /// current number.
        /// </summary>
        public void MemAdd()
        {
            MemNumber += CurrentNumber;
        }

        public void MemSubract()
        {
            MemNumber -= CurrentNumber;
        }

        public void ClearMem()
        {
            MemNumber = 0;
            mempassed = false;
        }

        public void Clear()
        {
            CurrentNumber = 0;
            TempCalculate = 0.0;
            FnType = FnType.Empty;
            IsLeftPane = true;
            fnpassed = false;
            // The stack is left empty, so TakeFromBackup does nothing until a digit is entered.
            // mempassed, FloatType and Operation are kept.
            backup.Clear();
        }

        public void ClearAll()
        {
            ClearMem();
            Clear();
            this.Operation = 0;
        }

        /// <summary>
        /// FUNCTIONS
        /// </summary>


        public void FCalculate(FnType fntype, bool frmbutton = false)
        {
            // Every call finishes the number, so a point pressed next belongs to the new one.
            IsLeftPane = true;
            // With no operator pending, a button press only marks the number as finished.
            if (frmbutton && this.FnType == FnType.Empty) { fnpassed = true; return; }
            if (!fnpassed)
            {
                // Operation counts operators applied since the last equals, and equals resets it
                // to 0.
                if(fntype != FnType.Eq)
                    this.Operation += 1;
                else
                    this.Operation = 0;
                // The pending operator and its right operand are published before the result
                // overwrites CurrentNumber.
                ExpandItem = new KeyValuePair<FnType, double>(FnType, currentNumber);
                fnpassed = true;
                // Example: with 8, then Subract, then 3, then Eq, the first call stores 8 in
                // TempCalculate. The second call computes 8-3=5 and clears the pending operator. A
                // division or remainder by zero gives the double results infinity or NaN, because
                // there is no check here.
                switch (FnType)
                {
                    case FnType.Empty:
                        TempCalculate = CurrentNumber;
                        break;
                    case FnType.Eq:
                        TempCalculate = CurrentNumber;
                        break;
                    case FnType.Sum:
                        CurrentNumber += TempCalculate;
                        TempCalculate = CurrentNumber;
                        break;
                    case FnType.Subract:
                        CurrentNumber = TempCalculate - CurrentNumber;
                        TempCalculate = CurrentNumber;
                        break;
                    case FnType.Multiply:
                        CurrentNumber = TempCalculate * CurrentNumber;
                        TempCalculate = CurrentNumber;
                        break;
                    case FnType.Divison:
                        CurrentNumber = TempCalculate / CurrentNumber;
                        TempCalculate = CurrentNumber;
                        break;
                    case FnType.Remain:
                        CurrentNumber = TempCalculate % CurrentNumber;
                        TempCalculate = CurrentNumber;
                        break;
                    default:
                        break;

                }
            }
            // A button press then publishes the result under Eq.
            if (frmbutton) { ExpandItem = new KeyValuePair<FnType, double>(FnType.Eq, currentNumber); }
            if(fntype == FnType.Eq )
                FnType = FnType.Empty;
            else
                FnType = fntype;

        }

        public void FMemSum()
        {
            mempassed = true;
            IsLeftPane = true;
            MemNumber += CurrentNumber;
        }

        public void FMemSubract()
        {
            mempassed = true;
            IsLeftPane = true;
            MemNumber -= CurrentNumber;
        }

        public void FTakeMem()
        {
            // Clearing fnpassed makes the recalled value count as an entered operand for the next
            // operator.
            fnpassed = false;
            CurrentNumber = MemNumber;
        }

        public void TakeFromBackup()
        {
            // Each call undoes one AddNumber, a digit after the point included. An empty stack
            // leaves the value unchanged.
            if (backup.Count > 0)
            {
                int places = decimals;
                CurrentNumber = backup.Pop();
                decimals = Math.Max(places - 1, 0);
            }
        }

    }
}
