// Stand-in for the UnbiasedTime plug-in (cheat-proof clock): here it is simply the system clock.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() { return DateTime.Now; }
}
