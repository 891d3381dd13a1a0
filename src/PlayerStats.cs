/// <summary>
/// The player's totals for the whole game, raised and lowered by the kills.
/// </summary>
public static class PlayerStats
{
    public static int Status;
    public static int EnemiesKilled;
    public static int CivilianKilled;
    public static float Exp;
}
