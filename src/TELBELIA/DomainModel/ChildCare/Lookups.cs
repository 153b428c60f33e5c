/*
 * Lookup records for groups, races, counties, living arrangements and sexes. Each holds an Id and
 * a Name, and races also hold an Abbreviation. The persistence lookup facades fill these records
 * from their tables and cache them.
 */
namespace TELBELIA.DomainModel.ChildCare
{
    public class Group
    {
        public uint Id { get; set; }
        public string Name { get; set; }
    }

    public class Race
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }

    public class County
    {
        public uint Id { get; set; }
        public string Name { get; set; }
    }

    public class LivingArrangement
    {
        public uint Id { get; set; }
        public string Name { get; set; }
    }

    public class Sex
    {
        public uint Id { get; set; }
        public string Name { get; set; }
    }
}
