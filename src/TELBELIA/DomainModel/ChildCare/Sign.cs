using System;

namespace TELBELIA.DomainModel.ChildCare
{
    // a signature taken at drop-off or pick-up; Signature is a base64 image
    public class Sign
    {
        public uint Id { get; set; }
        public DateTime DateRec { get; set; }
        public string Signature { get; set; }
        public uint? PickupPersonId { get; set; }
    }

    public class PickupPerson
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public bool IsParent { get; set; }
    }
}
