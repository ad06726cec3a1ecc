/// <summary>
/// Global switches, all true initially, recording whether the player wants each tutorial.
/// </summary>
public class PreferencesManager
{
    public static bool PLAYER_DESIRES_THE_SEISMIC_TUTORIAL = true;
    public static bool PLAYER_DESIRES_THE_DRILLING_TUTORIAL = true;
    public static bool PLAYER_DESIRES_THE_PRODUCTION_TUTORIAL = true;

}
