// Photon regions the lobby can switch to (saved as int under "Lobby_DefaultSever").
public enum JBServerRegion
{
    US,
    EU,
    ASIA,
    JP,
    AU
}
