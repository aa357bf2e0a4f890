/// <summary>
/// Holds a sudden-death identifier with a short start timer and a short start kill amount. The
/// constructor sets all three, and the fields remain public and writable.
/// </summary>
public class SuddenDeathDetails
{
    public SuddenDeathIdentifier suddenDeathIdentifier;

    public short startTimer;
    public short startKillAmount;

    public SuddenDeathDetails(SuddenDeathIdentifier suddenDeathIdentifier, short startTimer, short startKillAmount)
    {
        this.suddenDeathIdentifier = suddenDeathIdentifier;
        this.startTimer = startTimer;
        this.startKillAmount = startKillAmount;
    }
}
