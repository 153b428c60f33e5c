// whose week sheet SignInReport prints: the Pre-K group's clients or the CAPS clients
public enum SignInReportType
{
    PreK,
    Caps,
}
