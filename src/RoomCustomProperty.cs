/// <summary>
/// Room property keys; clients match them by exact, case-sensitive text, so renaming one breaks
/// reading it.
/// </summary>
public static class RoomCustomProperty
{
    // Keys
    // ----

    // These are the custom properties which will be kept up to date in the RoomInfo
    // you can find the progess of the following in the lobby.

    // General
    internal const string LocationPropertyName = "Location";
    internal const string LocationTexturePathPropertyName = "LocationTexturePath";
    internal const string LocationDescriptionPropertyName = "LocationDescription";
    internal const string GameModePropertyName = "GameMode";
    internal const string EventFrequencyPropertyName = "EventFrequency";
    internal const string ResourceDistributionPropertyName = "ResourceDistribution";
    internal const string TimeDurationPropertyName = "TimeDuration"; // <= in 1/100 sec
    internal const string TargetOilPropertyName = "TargetOil";
    internal const string StartingFundsPropertyName = "StartingFunds";

    // Opponents
    internal const string OpponentsPropertyName = "Opponents";

    // Access restriction
    internal const string PasswordPropertyName = "Password";

    // A flag that determines if this is a new built single-player game that has
    // to be “hand-shaken” between Photon and the server (via a REST API call)
    internal const string SinglePlayerCustomGamePropertyName = "SinglePlayerCustomGame";

    // Organizations
    internal const string OrganizationsPropertyName = "Organizations";

    // Teams
    internal const string TeamsPropertyName = "Teams";

    // Has the game started or ended?
    internal const string HasStarted = "hasStarted";
    internal const string GameOver = "GameOver";

    // Custom properties to show up in the Match making lobby.
    // The list of custom room properties that should be included here must be given to the
    // room servers when the room is created, so you can't just add a key to your code.
    internal static readonly string[] PropertiesVisibleInLobby = { EventFrequencyPropertyName, GameModePropertyName, LocationPropertyName, LocationTexturePathPropertyName, LocationDescriptionPropertyName, ResourceDistributionPropertyName, StartingFundsPropertyName, TargetOilPropertyName, TimeDurationPropertyName, OpponentsPropertyName, PasswordPropertyName, OrganizationsPropertyName, TeamsPropertyName, HasStarted, GameOver };
}
