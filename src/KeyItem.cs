using System.Collections.Generic;
using System.Linq;

// an id with its name, as offered in a list to choose from
public class KeyItem
{
    public long Id { get; set; }
    public string Name { get; set; }

    public KeyItem(long id, string name)
    {
        Id = id;
        Name = name;
    }

    public static KeyItem FindById(long id, IEnumerable<KeyItem> items)
    {
        return items.FirstOrDefault(x => x.Id == id);
    }
}
