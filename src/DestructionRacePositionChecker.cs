/// <summary>
/// Ranks ships by frags, with more frags placed first, since a return of -1 puts x ahead. Ships
/// with equal frags fall back to the base lap comparison. A null ship sorts after a non-null one,
/// and two nulls return -1.
/// </summary>
public class DestructionRacePositionChecker : RacePositionChecker
{
    public DestructionRacePositionChecker()
    {
    }

    protected override int compareLaps(Ship x, Ship y)
    {
        if (x == null || y == null)
        {
            if (x != null)
            {
                return -1;
            }
            else if (y != null)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (x.Stats.Frag > y.Stats.Frag)
            {
                return -1;
            }
            else if (x.Stats.Frag < y.Stats.Frag)
            {
                return 1;
            }
            else
            {
                return base.compareLaps(x, y);
            }
        }
        
    }
}
