/*
 * A float-valued editable parameter that turns the stored RawValue into display text and checks
 * what the user types. The Value getter parses RawValue, refreshes InputValue with a one-decimal
 * or whole-number copy, and returns the text built from Format. The IDataErrorInfo indexer tests
 * InputValue for a valid number, then against MinValue, MaxValue and Increment, and only on
 * success writes the number back to RawValue. Each test also sets IsOkButtonEnabled, which raises
 * a change notification and is exposed through GetProperty.
 */
using System;
using System.ComponentModel;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ParameterFloat : EditableParameterBase, IDataErrorInfo
    {
        #region IParameter members NEW

        public string Format { get; set; }

        public override string Value
        {
            // Reading Value also rewrites InputValue, and an unparsable RawValue counts as 0.
            // Example: a parsed 21.46 with a Format containing "{0:0.0}" sets InputValue to 21.5
            // and returns Format applied to 21.46.
            get
            {
                // While the element is styled as disabled, both Value and InputValue are empty.
                if (!isElementEnabledStyle)
                {
                    InputValue = "";
                    return "";
                }
                float tmpval = 0.0f;
                float.TryParse(RawValue, out tmpval);
                // Format must not be null here. Only the exact pattern "{0:0.0}" gives InputValue
                // one decimal; any other Format gives a whole number.
                if (Format.Contains("{0:0.0}"))
                    InputValue = String.Format("{0:0.0}", tmpval);
                else
                    InputValue = String.Format("{0:0}", tmpval);
                return String.Format(Format, tmpval);
            }
        }

        public string InputValue { get; set; }

        #endregion
        #region IDataErrorInfo members
        /// <summary>
        /// Only "InputValue" is validated, and any other name returns null, meaning no error. The
        /// tests run in the order number, minimum, maximum and step, and the first failure returns
        /// its message and disables the OK button.
        /// </summary>
        string IDataErrorInfo.this[string propertyName]
        {
            get
            {
                if (propertyName == "InputValue")
                {
                    float val = 0.0f;
                    int tempval = 0;
                    if (float.TryParse(InputValue, out val) == false)
                    {
                        IsOkButtonEnabled = false;
                        return ("Es wurde eine ungültige Zahl eingegeben");
                    }

                    if (val < MinValue)
                    {
                        IsOkButtonEnabled = false;
                        return ("Minimum von " + String.Format(Format, MinValue) + " unterschritten");
                    }
                    if (val > MaxValue)
                    {
                        IsOkButtonEnabled = false;
                        return ("Maximum von " + String.Format(Format, MaxValue) + " überschritten");
                    }

                    //check for increment
                    int rest = 0;
                    int factor = 1;
                    // Steps below 1 are scaled by 10000 to integers. Example: step 0.5 and input
                    // 2.3 give 5000 and 23000, remainder 3000, which is rejected. A step that
                    // scales to 0 (none set, or below 0.0001) is not checked.
                    if (Increment < 1)
                    {
                        factor *= 10000;
                        tempval = (int)(Increment * factor);
                        rest = (int)(val * factor);
                        // For zero or negative input the remainder is zero or negative, so the
                        // else branch adds the remainder to the step instead. Example: step 0.5
                        // and input -2.3 give 5000 and -23000, a remainder of -3000, and 5000 -
                        // 3000 = 2000 is rejected.
                        if (rest > 0)
                        {
                            // A remainder within 1 of the next multiple passes, which absorbs
                            // truncation from the scaling. With a step of 5000, a remainder of
                            // 4999 gives 5000 - 4999 = 1 and is accepted.
                            if ((tempval != 0) && ((rest % tempval) != 0) && (((tempval) - (rest % tempval)) > 1))
                            {
                                IsOkButtonEnabled = false;
                                return ("Schrittweite von " + String.Format(Format, Increment) + " beachten");
                            }
                        }
                        else
                        {
                            //weird stuff on negative values
                            if ((tempval != 0) && ((rest % tempval) != 0) && (((tempval) + (rest % tempval)) > 1))
                            {
                                IsOkButtonEnabled = false;
                                return ("Schrittweite von " + String.Format(Format, Increment) + " beachten");
                            }
                        }
                    }
                    else
                    {
                        // Steps of 1 or more use float modulo and need an exact zero. Step 5 with
                        // input 12 leaves 2 and is rejected.
                        if ((val % Increment) != 0)
                        {
                            IsOkButtonEnabled = false;
                            return ("Schrittweite von " + String.Format(Format, Increment) + " beachten");
                        }
                    }
                    // Only a value that passed every test reaches RawValue.
                    RawValue = val.ToString();
                    IsOkButtonEnabled = true;
                }

                return null;
            }
        }

        private bool _isOkButtonEnabled = true;
        public bool IsOkButtonEnabled
        {
            get { return _isOkButtonEnabled; }
            set { if (_isOkButtonEnabled != value) { _isOkButtonEnabled = value; OnPropertyChanged("IsOkButtonEnabled"); } }
        }
        
        /// <summary>
        /// Only "IsLocalOkButtonVisible" is answered, with the OK-button flag; every other name
        /// gives null.
        /// </summary>
        public override object GetProperty(string Property)
        {
            switch (Property)
            {
                case "IsLocalOkButtonVisible":
                    return _isOkButtonEnabled;
                default:
                    return null;
            }
        }
        string IDataErrorInfo.Error
        {
            get { return null; }
        }
        #endregion
    }
}
