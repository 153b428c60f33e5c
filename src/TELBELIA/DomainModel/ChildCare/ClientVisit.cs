using System;

namespace TELBELIA.DomainModel.ChildCare
{
    // a client's visit on a day; Meals holds a '1' or '0' a meal, e.g. "11110"
    public class ClientVisit
    {
        public uint Id { get; set; }
        public uint ClientId { get; set; }
        public DateTime Date { get; set; }
        public string Meals { get; set; }
        public bool Afterschool { get; set; }
        public uint Status { get; set; }
    }
}
