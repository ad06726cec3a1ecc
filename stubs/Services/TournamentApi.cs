// Stand-in for the tournament web API (under /api/v1/) that the game's TournamentController calls: tournament
// by code, team login (token), current scenario, team rank, game sessions, score submission and the heartbeat.
// Answers come from a data file (tournaments.json: salt, tournaments with code, time window, scenario,
// organisations and teams with passwords); scores are kept in memory per team and the rank is computed from them.
// Every answer is the API's envelope {success, httpCode, data} sent with HTTP 200 (the game reads the refusal
// from httpCode: 400 = login failed, else password wrong); an unknown route gets a real 404.
// Refused: unknown tournament code, team login/game/points outside the time window, a wrong team or password,
// a bad token, a game with teams of another tournament, points whose hash is not
// SHA-256(salt|points|roi|barrels|sessionId|token) or a second submission of a team for the same game.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Services
{
    public sealed class TournamentApi
    {
        public const string Prefix = "/api/v1/";

        private sealed class Data
        {
            public string salt { get; set; }
            public List<TournamentData> tournaments { get; set; }
        }

        private sealed class TournamentData
        {
            public int id { get; set; }
            public string code { get; set; }
            public string name { get; set; }
            public string region { get; set; }
            public string description { get; set; }
            public string disconnectString { get; set; }
            public bool active { get; set; }
            public DateTime startTime { get; set; }
            public DateTime endTime { get; set; }
            public string scenario { get; set; }
            public List<OrganizationData> organizations { get; set; }
        }

        private sealed class OrganizationData
        {
            public int id { get; set; }
            public string name { get; set; }
            public List<TeamData> teams { get; set; }
        }

        private sealed class TeamData
        {
            public int id { get; set; }
            public string name { get; set; }
            public string password { get; set; }
            // Kept while the server runs.
            public int startedGames;
            public List<double> points = new List<double>();
            public List<double> rois = new List<double>();
            public DateTime lastPulse;
        }

        private sealed class Login
        {
            public int id;
            public string token;
            public TeamData team;
            public TournamentData tournament;
        }

        private sealed class Game
        {
            public int id;
            public string map;
            public TeamData creator;
            public List<TeamData> participants = new List<TeamData>();
            public HashSet<int> submitted = new HashSet<int>();
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.Never,
        };

        private readonly Data data;
        private readonly object sync = new object();
        private readonly Dictionary<string, Login> logins = new Dictionary<string, Login>(StringComparer.Ordinal);
        private readonly Dictionary<int, Game> games = new Dictionary<int, Game>();
        private int nextLoginId = 1;
        private int nextGameId = 1;

        public TournamentApi(string dataFile)
        {
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile));
            if (data == null || data.tournaments == null || data.salt == null)
            {
                throw new InvalidDataException(dataFile + " holds no salt or tournaments.");
            }
            DataFile = dataFile;
        }

        public string DataFile { get; private set; }

        /// <summary>
        /// Answers a request under /api/v1/; false for any other path.
        /// </summary>
        public bool TryAnswer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (!request.Url.AbsolutePath.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return false;
            }
            string[] path = request.Url.AbsolutePath.Substring(Prefix.Length).Trim('/').Split('/');
            Dictionary<string, string> form = ReadForm(request);
            object answer;
            lock (sync)
            {
                answer = Route(request, path, form);
            }
            if (answer == null)
            {
                ServiceRoutes.Send(context, 404, "application/json; charset=utf-8", Encoding.UTF8.GetBytes("{\"success\":false,\"httpCode\":404}"));
            }
            else
            {
                ServiceRoutes.Send(context, 200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(answer, Options));
            }
            return true;
        }

        private object Route(HttpListenerRequest request, string[] path, Dictionary<string, string> form)
        {
            // The game posts most reads with X-Http-Method-Override: GET.
            string method = request.Headers["X-Http-Method-Override"] ?? request.HttpMethod;
            int id;
            if (path.Length == 2 && path[0] == "tournament" && method == "GET")
            {
                return GetTournament(Uri.UnescapeDataString(path[1]));
            }
            if (path.Length == 3 && path[0] == "team" && path[2] == "token" && int.TryParse(path[1], out id))
            {
                return TeamToken(id, request.Headers["X-Auth-Username"], request.Headers["X-Auth-Password"]);
            }
            if (path.Length == 1 && path[0] == "heartbeat" || path.Length == 2 && path[0] == "heartbeat" && path[1] == "pulse")
            {
                return Pulse(FindLogin(request));
            }
            if (path.Length == 2 && path[0] == "game" && path[1] == "scenario")
            {
                return Scenario(FindLogin(request));
            }
            if (path.Length == 3 && path[0] == "team" && path[2] == "rank" && int.TryParse(path[1], out id))
            {
                return Rank(FindLogin(request), id);
            }
            if (path.Length == 1 && path[0] == "game" && method == "POST")
            {
                return StartGame(FindLogin(request), Field(form, "participants"), Field(form, "map"));
            }
            if (path.Length == 3 && path[0] == "game" && path[2] == "points" && int.TryParse(path[1], out id))
            {
                return Points(FindLogin(request), id, form);
            }
            return null;
        }

        private object GetTournament(string code)
        {
            TournamentData t = data.tournaments.Find(x => string.Equals(x.code, code, StringComparison.Ordinal));
            if (t == null || !t.active)
            {
                return Refuse(404, "No tournament with this code.");
            }
            List<object> organizations = new List<object>();
            foreach (OrganizationData o in t.organizations ?? new List<OrganizationData>())
            {
                List<object> teams = new List<object>();
                foreach (TeamData team in o.teams ?? new List<TeamData>())
                {
                    teams.Add(new { id = team.id, name = team.name });
                }
                organizations.Add(new { id = o.id, name = o.name, teams = teams });
            }
            return Ok(new
            {
                id = t.id,
                name = t.name,
                region = t.region,
                description = t.description,
                disconnectString = t.disconnectString,
                active = t.active,
                startTime = t.startTime,
                endTime = t.endTime,
                organizations = organizations,
                success = true,
            });
        }

        private object TeamToken(int teamId, string username, string password)
        {
            TournamentData tournament;
            TeamData team = FindTeam(teamId, out tournament);
            if (team == null || username != teamId.ToString(CultureInfo.InvariantCulture) || !InWindow(tournament))
            {
                return Refuse(400, "No such team in a running tournament.");
            }
            if (!string.Equals(password, team.password, StringComparison.Ordinal))
            {
                return Refuse(401, "Wrong password.");
            }
            Login login = new Login { id = nextLoginId++, token = NewToken(), team = team, tournament = tournament };
            logins[login.token] = login;
            Console.WriteLine("Tournament: team " + team.id + " (" + team.name + ") logged in");
            return Ok(new { id = login.id, team_id = team.id, token = login.token });
        }

        private object Pulse(Login login)
        {
            if (login == null)
            {
                return Refuse(401, "Bad token.");
            }
            login.team.lastPulse = DateTime.Now;
            return Ok(new { team_id = login.team.id, time = DateTime.Now });
        }

        private object Scenario(Login login)
        {
            if (login == null)
            {
                return Refuse(401, "Bad token.");
            }
            return Ok(new { currentTime = DateTime.Now, currentScenario = InWindow(login.tournament) ? login.tournament.scenario : null });
        }

        private object Rank(Login login, int teamId)
        {
            TournamentData tournament;
            TeamData team = FindTeam(teamId, out tournament);
            if (login == null || team == null || tournament != login.tournament)
            {
                return Refuse(login == null ? 401 : 404, login == null ? "Bad token." : "No such team in this tournament.");
            }
            object rank = null;
            if (team.points.Count > 0)
            {
                double sum = Sum(team.points);
                int better = 0;
                int total = 0;
                foreach (TeamData other in Teams(tournament))
                {
                    total++;
                    if (Sum(other.points) > sum)
                    {
                        better++;
                    }
                }
                rank = new { rank = better + 1, rankTotal = total, sumPoints = sum, averageROI = Sum(team.rois) / team.rois.Count };
            }
            return Ok(new { rank = rank, startedGames = team.startedGames, endedGames = team.points.Count });
        }

        private object StartGame(Login login, string participants, string map)
        {
            if (login == null)
            {
                return Refuse(401, "Bad token.");
            }
            if (!InWindow(login.tournament))
            {
                return Refuse(400, "The tournament is not running.");
            }
            Game game = new Game { id = nextGameId, map = map, creator = login.team };
            foreach (string part in (participants ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                TournamentData tournament = null;
                TeamData team = int.TryParse(part.Trim(), out id) ? FindTeam(id, out tournament) : null;
                if (team == null || tournament != login.tournament)
                {
                    return Refuse(400, "Participant " + part + " is not a team of this tournament.");
                }
                if (!game.participants.Contains(team))
                {
                    game.participants.Add(team);
                }
            }
            if (!game.participants.Contains(login.team))
            {
                game.participants.Add(login.team);
            }
            nextGameId++;
            games[game.id] = game;
            List<object> list = new List<object>();
            foreach (TeamData team in game.participants)
            {
                team.startedGames++;
                list.Add(new { id = team.id, name = team.name });
            }
            Console.WriteLine("Tournament: game " + game.id + " on " + map + " started by team " + login.team.id);
            return Ok(new { id = game.id, map = game.map, creator = new { id = login.team.id, name = login.team.name }, participants = list });
        }

        private object Points(Login login, int gameId, Dictionary<string, string> form)
        {
            Game game;
            if (login == null)
            {
                return Refuse(401, "Bad token.");
            }
            if (!games.TryGetValue(gameId, out game) || !game.participants.Contains(login.team))
            {
                return Refuse(404, "No such game for this team.");
            }
            if (!InWindow(login.tournament))
            {
                return Refuse(400, "The tournament is not running.");
            }
            if (game.submitted.Contains(login.team.id))
            {
                return Refuse(409, "Points already submitted.");
            }
            string points = Field(form, "points");
            string roi = Field(form, "roi");
            string barrels = Field(form, "barrels");
            string expected = Sha256(data.salt + "|" + points + "|" + roi + "|" + barrels + "|" + gameId.ToString(CultureInfo.InvariantCulture) + "|" + login.token);
            double pointsValue;
            double roiValue;
            if (!string.Equals(expected, Field(form, "verificationHash"), StringComparison.OrdinalIgnoreCase) ||
                !TryNumber(points, out pointsValue) || !TryNumber(roi, out roiValue))
            {
                Console.WriteLine("Tournament: points of team " + login.team.id + " for game " + gameId + " refused (hash)");
                return Refuse(400, "Verification failed.");
            }
            game.submitted.Add(login.team.id);
            login.team.points.Add(pointsValue);
            login.team.rois.Add(roiValue);
            Console.WriteLine("Tournament: team " + login.team.id + " scored " + points + " points in game " + gameId);
            return Ok(new { gameId = gameId, team_id = login.team.id, points = pointsValue, roi = roiValue });
        }

        private Login FindLogin(HttpListenerRequest request)
        {
            Login login;
            string token = request.Headers["X-Auth-Token"];
            return token != null && logins.TryGetValue(token, out login) ? login : null;
        }

        private TeamData FindTeam(int teamId, out TournamentData tournament)
        {
            foreach (TournamentData t in data.tournaments)
            {
                foreach (TeamData team in Teams(t))
                {
                    if (team.id == teamId)
                    {
                        tournament = t;
                        return team;
                    }
                }
            }
            tournament = null;
            return null;
        }

        private static IEnumerable<TeamData> Teams(TournamentData tournament)
        {
            foreach (OrganizationData o in tournament.organizations ?? new List<OrganizationData>())
            {
                foreach (TeamData team in o.teams ?? new List<TeamData>())
                {
                    yield return team;
                }
            }
        }

        private static bool InWindow(TournamentData tournament)
        {
            DateTime now = DateTime.Now;
            return tournament.active && tournament.startTime < now && now < tournament.endTime;
        }

        private static object Ok(object payload)
        {
            return new { success = true, httpCode = 200, data = payload };
        }

        private static object Refuse(int httpCode, string message)
        {
            return new { success = false, httpCode = httpCode, data = new { message = message } };
        }

        private static double Sum(List<double> values)
        {
            double sum = 0;
            foreach (double v in values)
            {
                sum += v;
            }
            return sum;
        }

        // Numbers as the game writes them (float.ToString of the player's culture): point or comma decimals.
        private static bool TryNumber(string text, out double value)
        {
            return double.TryParse((text ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        private static string Sha256(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : null;
        }

        // A form-encoded body (the game's POST bodies); other bodies ("unity_derp") give no fields.
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.Ordinal);
            if (!request.HasEntityBody)
            {
                return form;
            }
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    form[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
                }
            }
            return form;
        }
    }
}
