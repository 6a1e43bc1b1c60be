// The teams of a match: cop, robbers and the spy; none before roles are given out.
public class PunTeams
{
    public enum Team
    {
        none,
        cop,
        robber,
        spy
    }
}
