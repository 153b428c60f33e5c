/*
 * Asks for one decimal number in a NumericUpDown inside an AskForm.
 */
using System.Windows.Forms;

namespace Utils.Dialog
{
    // asks a number within Range {min, max}
    public class AskNumeric : AskForm
    {
        NumericUpDown value_ = new NumericUpDown { Left = 10, Top = 10, Width = 80 };

        /// <summary>
        /// Set Range before Value: NumericUpDown throws for a value outside its current bounds, 0
        /// to 100 by default.
        /// </summary>
        public decimal[] Range { set { value_.Minimum = value[0]; value_.Maximum = value[1]; } }
        public decimal Value { get { return value_.Value; } set { value_.Value = value; } }

        public AskNumeric()
        {
            Ask("Value", value_);
        }
    }
}
