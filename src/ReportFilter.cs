/*
 * Holds the WinForms controls that a report dialog registers and reads their current values on
 * demand, so each property reflects the control at the moment it is read. The controls are a
 * database text box, a client list, a panel of group checkboxes and date pickers. The Set methods
 * also record which kind of restriction applies, which the enum-valued Get properties report. A
 * value whose control was never registered reads as null or as an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Фильтр событий по параметрам
/// </summary>
public class ReportFilter
{
    public enum ClientDepend
    {
        /// <summary>
        /// Клиенты не выбраны
        /// </summary>
        None,

        /// <summary>
        /// Выбраны
        /// </summary>
        Selected,
    }

    public enum ProgramDepend
    {
        /// <summary>
        /// Программы не ограничивают отчет
        /// </summary>
        None,
        /// <summary>
        /// Выбрана одна программа
        /// </summary>
        Single,
        /// <summary>
        /// Выбрано несколько программ
        /// </summary>
        Several,
    }

    public enum TimeDepend
    {
        /// <summary>
        /// Годы не ограничены
        /// </summary>
        None,
        /// <summary>
        /// За определенный день
        /// </summary>
        Day,

        /// <summary>
        /// За определенный месяц
        /// </summary>
        Month,
        /// <summary>
        /// На межу между датами
        /// </summary>
        Interval,
    }

    private TextBox teDatabase;
    private ClientDepend clientsFilter;
    private ProgramDepend programs_;
    private FlowLayoutPanel groups_;
    private ListBox clients_;
    private TimeDepend interval_;

    private DateTimePicker TimeDay;
    private DateTimePicker TimeMonth;
    private DateTimePicker TimeIntervalFrom;
    private DateTimePicker TimeIntervalTo;

    public ReportFilter()
    {
    }

    public void SetDatabaseDepend(TextBox te)
    {
        teDatabase = te;
    }

    /// <summary>
    /// Returns the text box's current text, or null if no text box was registered.
    /// </summary>
    public string GetDatabaseDepend
    {
        get
        {
            if (teDatabase != null)
                return teDatabase.Text;
            return null;
        }
    }

    public ProgramDepend GetProgramDepend
    {
        get { return programs_; }
    }

    public ClientDepend GetClientDepend
    {
        get { return clientsFilter; }
    }

    /// <summary>
    /// Registering a list also switches the client mode to Selected. Nothing here switches it back
    /// to None.
    /// </summary>
    public void SetClientDepend(ListBox clients)
    {
        clients_ = clients;
        clientsFilter = ClientDepend.Selected;
    }

    /// <summary>
    /// Returns a new list on every read with all items in the list box, not only the highlighted
    /// ones, with nulls left out. Each item must be a ClientOld, or the foreach cast throws
    /// InvalidCastException.
    /// </summary>
    public Sql.BaseObject<ClientOld>.List_t SelectedClients
    {
        get
        {
            Sql.BaseObject<ClientOld>.List_t ret = new Sql.BaseObject<ClientOld>.List_t();
            if (clients_ != null)
                foreach (ClientOld client in clients_.Items)
                {
                    if (client != null)
                        ret.Add(client);
                }
            return ret;
        }
    }

    public void SetGroupDepend(FlowLayoutPanel gr)
    {
        groups_ = gr;
    }

    /// <summary>
    /// True as soon as a panel has been registered, even if no box in it is checked.
    /// </summary>
    public bool GroupDepend
    {
        get
        {
            return groups_ != null;
        }
    }
    /// <summary>
    /// Collects the Tag of each checked box in panel order. Every control in the panel must be a
    /// CheckBox whose Tag is a boxed uint, or the casts throw.
    /// </summary>
    public uint[] Groups
    {
        get
        {
            List<uint> res = new List<uint>();
            if (groups_ != null)
                foreach (CheckBox check in groups_.Controls)
                {
                    if (check.Checked)
                        res.Add((uint)check.Tag);
                }

            return res.ToArray();
        }
    }

    public TimeDepend GetTimeDepend
    {
        get { return interval_; }
    }

    /// <summary>
    /// Only Day and Month are handled. None or Interval leaves the mode and all pickers as they
    /// were.
    /// </summary>
    public void SetTimeDepend(TimeDepend td, DateTimePicker dtp)
    {
        switch (td)
        {
            case TimeDepend.Day:
                TimeDay = dtp;
                this.interval_ = td;
                break;
            case TimeDepend.Month:
                TimeMonth = dtp;
                this.interval_ = td;
                break;

        }
    }

    /// <summary>
    /// The interval mode replaces any Day or Month mode, but keeps those pickers, so Day and Month
    /// still return their values.
    /// </summary>
    public void SetTimeDepend(DateTimePicker from, DateTimePicker to)
    {
        TimeIntervalFrom = from;
        TimeIntervalTo = to;
        interval_ = TimeDepend.Interval;
    }

    /// <summary>
    /// Drops the time of day from the picker value. Null if no day picker was set.
    /// </summary>
    public DTime Day
    {
        get
        {
            if (TimeDay != null)
                return new DTime(TimeDay.Value.Date);
            return null;
        }
    }

    public DTime Month
    {
        get
        {
            if (TimeMonth == null)
                return null;

            // Reduces the picked date to the 1st of its month, e.g. day 17 plus (1 - 17) gives day
            // 1.
            DateTime monthStart = TimeMonth.Value.Date;
            monthStart = monthStart.AddDays(1 - monthStart.Day);

            return new DTime(monthStart);
        }
    }

    /// <summary>
    /// Date part of the start picker. Nothing here checks that it comes before DateTo.
    /// </summary>
    public DTime DateFrom
    {
        get
        {
            if (TimeIntervalFrom == null)
                return null;
            return new DTime(TimeIntervalFrom.Value.Date);
        }
    }

    /// <summary>
    /// Date part of the end picker, returned as that day's midnight.
    /// </summary>
    public DTime DateTo
    {
        get
        {
            if (TimeIntervalTo == null)
                return null;
            return new DTime(TimeIntervalTo.Value.Date);
        }
    }
}
