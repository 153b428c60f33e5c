/// <summary>
/// Plain holder of a client's name, address, room, state and birth date, all kept as strings.
/// </summary>
public class ClientExport
{
    public string Lastname { get; set; }
    public string Firstname { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string Zip { get; set; }
    public string Room { get; set; }
    public string State { get; set; }
    public string DOB { get; set; }
}
