/*
 * Shows two date pickers side by side in an AskForm dialog titled Interval; the caller sets From
 * and To, shows it, and reads them back after OK.
 */
using System;
using System.Windows.Forms;

namespace Utils.Dialog
{
    // asks a from-to interval of days
    public class AskDateInterval : AskForm
    {
        DateTimePicker from_ = new DateTimePicker { Format = DateTimePickerFormat.Short, Left = 10, Top = 10, Width = 135 };
        DateTimePicker to_ = new DateTimePicker { Format = DateTimePickerFormat.Short, Left = 155, Top = 10, Width = 135 };

        /// <summary>
        /// The getters drop the time of day; the setters store the value as given.
        /// </summary>
        public DateTime From { get { return from_.Value.Date; } set { from_.Value = value; } }
        public DateTime To { get { return to_.Value.Date; } set { to_.Value = value; } }

        public AskDateInterval()
        {
            Ask("Interval", from_, to_);
        }
    }
}
