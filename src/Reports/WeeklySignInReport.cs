using System;
using System.Data;
using TELBELIA.DomainModel.ChildCare;

namespace Reports
{
    // the sign sheet of the week (Monday to Friday) of the day, for the group's active clients (all groups' for none)
    public class WeeklySignInReport : CheckInReport
    {
        Group group_;

        public WeeklySignInReport(DateTime day, Group group)
        {
            dt_ = day.AddDays(1 - (int)day.DayOfWeek);
            group_ = group;
        }

        public bool Preload(IDbConnection conn)
        {
            var clients = new ClientOld.List_t();
            bool res = ClientOld.LoadActiveClients(dt_, dt_.AddDays(4), conn, clients);
            clients_.Clear();
            foreach (ClientOld c in clients)
                if (group_ == null || group_.Id == 0 || c.InGroup(group_.Id, dt_, dt_.AddDays(4)))
                    clients_.Add(c);
            return res;
        }
    }
}
