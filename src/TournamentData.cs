/*
 * Serializable data classes for a tournament web service. The Parent classes are response
 * envelopes holding a success flag, an HTTP status code and a data payload. Tournament lists
 * organizations, each listing its teams, while the token classes carry a team's token or an error
 * code. RankTeam holds a team's rank, point total and average ROI.
 */
using System;

[Serializable()]
public class TournamentTeam {
    public int id;
    public string name;
}

[Serializable()]
public class TournamentOrganization {
    public int id;
    public string name;
	public TournamentTeam[] teams;
}

[Serializable()]
public class TournamentParent {
	public Tournament data;
	public Boolean success;
	public int httpCode;
}

[Serializable()]
public class Tournament {
    public int id;
    public string name;
    public string region;
    public string description;
    public string disconnectString;
    public Boolean active;
    public System.DateTime startTime;
    public System.DateTime endTime;
    public TournamentOrganization[] organizations;
	/// <summary>
	/// Tournament carries its own success flag besides the one on TournamentParent.
	/// </summary>
	public Boolean success;
}

[Serializable()]
public class TournamentTokenParent {
	public TournamentToken data;
	public Boolean success;
	public int httpCode;
}

[Serializable()]
public class TournamentTokenCheckParent {
	public Boolean success;
	public int httpCode;
}

[Serializable()]
public class TournamentToken {
	public int id;
	public int team_id;
	public string token;
}

[Serializable()]
public class TokenError {
	public int code;
}

[Serializable()]
public class TournamentTokenError {
	/// <summary>
	/// The error code appears both nested in error and directly as code.
	/// </summary>
	public TokenError error;
	public Boolean success;
	public int code;
}

[Serializable()]
public class RankTeam {
	/// <summary>
	/// rankTotal sits next to rank, giving a position such as 3 of 20.
	/// </summary>
	public int rank;
	public int rankTotal;
	public float sumPoints;
	public float averageROI;
}

[Serializable()]
public class TeamRankParent {
	public TeamRank data;
	public Boolean success;
	public int httpCode;
}
