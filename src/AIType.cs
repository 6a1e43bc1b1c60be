// Passive animals flee when hurt; active ones (wolves) rush and attack players.
public enum AIType
{
    Passive,
    Active
}
