// Stand-in for the discovery web API server that the program's ClsWebApiClient talks to, and for the
// title service that the picklist stand-in reads. It loads agents, markets, admin parameters, titles,
// episodes and creatives from data.json beside it, keeps them in memory, and answers every request from
// that state: sign-in and unsigned JWT bearer tokens, sessions, creative queues, locks, and the skip,
// junk, title and split actions. Start it with --urls http://127.0.0.1:PORT; --TokenLifetimeSeconds N
// overrides the token lifetime in the data file.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), JsonSerializerOptions.Web)!;
var tokenLifetime = TimeSpan.FromSeconds(builder.Configuration.GetValue("TokenLifetimeSeconds", data.TokenLifetimeSeconds));
var tokens = new Dictionary<string, (Agent Agent, DateTimeOffset Expiry)>();
var sessions = new Dictionary<long, (Agent Agent, bool Active)>();
long lastSessionId = 0, lastAdSessionId = 0;

string Base64Url(object value) => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

IResult IssueToken(Agent agent)
{
	var expiry = DateTimeOffset.UtcNow.Add(tokenLifetime);
	var token = Base64Url(new { alg = "none", typ = "JWT" }) + "." +
		Base64Url(new { sub = agent.Id.ToString(), exp = expiry.ToUnixTimeSeconds(), jti = Guid.NewGuid() }) + ".";
	tokens[token] = (agent, expiry);
	return Results.Ok(new { token });
}

Agent? Bearer(HttpRequest request)
{
	var header = request.Headers.Authorization.ToString();
	return header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var entry) && entry.Expiry > DateTimeOffset.UtcNow
		? entry.Agent : null;
}

IResult Refused(int status, string message) => Results.Json(new { message }, statusCode: status);

bool HeldBy(Creative creative, Agent agent) =>
	creative.LockSession is long id && sessions.TryGetValue(id, out var session) && session.Agent == agent;

// Every route of the API but sign-in needs a valid bearer; all state is changed under one lock.
app.Use(async (context, next) =>
{
	var path = context.Request.Path.Value ?? "";
	bool refused;
	lock (data)
	{
		refused = path.StartsWith("/discovery-api/") && path != "/discovery-api/api/authentication/token" && Bearer(context.Request) == null;
	}
	if (refused)
	{
		context.Response.StatusCode = 401;
		return;
	}
	await next();
});

var api = app.MapGroup("/discovery-api/api");

api.MapPost("authentication/token", (Credentials credentials) =>
{
	lock (data)
	{
		var agent = data.Users.FirstOrDefault(u => u.Username == credentials.Username && u.Password == credentials.Password);
		return agent == null ? Results.Unauthorized() : IssueToken(agent);
	}
});

api.MapPost("authentication/refresh-token", (HttpRequest request) =>
{
	lock (data)
	{
		return IssueToken(Bearer(request)!);
	}
});

api.MapGet("admin-parameters", () => data.AdminParameters);

api.MapGet("media-selection/markets", (int mediasetId) => data.Markets);

api.MapPost("podcast/sessions", (HttpRequest request) =>
{
	lock (data)
	{
		sessions[++lastSessionId] = (Bearer(request)!, true);
		return Results.Ok(new { sessionId = lastSessionId });
	}
});

api.MapGet("podcast/creatives", (int sortOrder, int? marketId, int languageId) =>
{
	lock (data)
	{
		var open = data.Creatives.Where(c => c.Status == "open" && (marketId == null || c.MarketId == marketId)
			&& (languageId == -1 || c.LanguageId == languageId)).OrderBy(c => c.Id);
		var sorted = sortOrder switch
		{
			1 => open.OrderByDescending(c => c.PlayCount),
			2 => open.OrderBy(c => c.PlayCount),
			3 => open.OrderByDescending(c => c.Date),
			4 => open.OrderBy(c => c.Date),
			5 => open.OrderByDescending(c => c.SkipCount),
			_ => open
		};
		return sorted.Select(c => new { id = c.Id }).ToList();
	}
});

api.MapGet("podcast/creative/{id:int}", (int id, long podcastSessionId, bool isGoBack, HttpRequest request) =>
{
	lock (data)
	{
		var creative = data.Creatives.FirstOrDefault(c => c.Id == id);
		if (creative == null)
			return Refused(404, $"Fingerprint ID {id} does not exist.");
		if (!sessions.TryGetValue(podcastSessionId, out var session) || session.Agent != Bearer(request) || !session.Active)
			return Refused(400, $"Podcast session {podcastSessionId} is not an active session of this agent.");
		if (creative.LockSession is long holder && holder != podcastSessionId)
			return Refused(409, $"Fingerprint ID {id} is locked by another session.");
		if (creative.Status != "open" && !isGoBack)
			return Refused(409, $"Fingerprint ID {id} is no longer open: it was {creative.Status}.");

		creative.LockSession = podcastSessionId;
		var title = creative.Status == "titled" ? data.Titles.FirstOrDefault(t => t.Id == creative.TitleId) : null;
		var market = data.Markets.First(m => m.Id == creative.MarketId);
		var site = $"{request.Scheme}://{request.Host}";
		return Results.Ok(new
		{
			success = true,
			segmentTypeId = creative.SegmentTypeId,
			podcastSessionAdId = ++lastAdSessionId,
			fingerprintData = new
			{
				creativeId = creative.Id, creative.SourceId, audioUrl = $"{site}/audio/{creative.Audio}", afpUrl = $"{site}/afp/{creative.Id}.afp",
				creative.StartOffset, creative.Duration, creative.Podcast, creative.Publisher, creative.Episode, market, creative.Date
			},
			titleData = new
			{
				titledId = title?.Id ?? 0, accountName = title?.AccountName ?? "", parentName = title?.ParentName ?? "",
				className = title?.ClassName ?? "", adType = title == null ? 0 : creative.AdType, titler = title == null ? "" : creative.Titler
			}
		});
	}
});

// The four actions record what the agent did to a creative that this agent's session holds, and release it.
api.MapPut("podcast/creative/{action}/{id:int}", (string action, int id, ActionBody body, HttpRequest request) =>
{
	lock (data)
	{
		var agent = Bearer(request)!;
		var creative = data.Creatives.FirstOrDefault(c => c.Id == id);
		if (creative == null)
			return Refused(404, $"Fingerprint ID {id} does not exist.");
		if (!HeldBy(creative, agent))
			return Refused(409, $"Fingerprint ID {id} is not locked by this agent.");
		switch (action)
		{
			case "skipped":
				creative.SkipCount++;
				break;
			case "junked":
				(creative.Status, creative.SegmentTypeId) = ("junked", SegmentTypes.Junk);
				break;
			case "titled":
				if (data.Titles.All(t => t.Id != body.TitleId))
					return Refused(400, $"Title ID {body.TitleId} does not exist.");
				(creative.Status, creative.SegmentTypeId, creative.TitleId, creative.AdType, creative.Titler) =
					("titled", SegmentTypes.KnownSpot, body.TitleId, body.AdTypeId, agent.Name);
				break;
			case "split":
				if (body.SplitSegments == null || body.SplitSegments.Count < 2)
					return Refused(400, "A split needs at least two segments.");
				creative.Status = "split";
				foreach (var segment in body.SplitSegments)
				{
					data.Creatives.Add(creative with
					{
						Id = data.Creatives.Max(c => c.Id) + 1, StartOffset = creative.StartOffset + segment.StartOffset, Duration = segment.Duration,
						SegmentTypeId = segment.SegmentType, Status = segment.SegmentType == SegmentTypes.UntitledSpot ? "open" : "junked",
						PlayCount = 0, SkipCount = 0, LockSession = null
					});
				}
				break;
			default:
				return Results.NotFound();
		}
		creative.LockSession = null;
		return Results.Ok();
	}
});

api.MapDelete("podcast/creative/{id:int}/lock", (int id, HttpRequest request) =>
{
	lock (data)
	{
		var creative = data.Creatives.FirstOrDefault(c => c.Id == id);
		if (creative == null)
			return Refused(404, $"Fingerprint ID {id} does not exist.");
		if (creative.LockSession != null && !HeldBy(creative, Bearer(request)!))
			return Refused(409, $"Fingerprint ID {id} is locked by another agent.");
		creative.LockSession = null;
		return Results.Ok();
	}
});

api.MapPost("logout", (HttpRequest request) =>
{
	lock (data)
	{
		var agent = Bearer(request)!;
		foreach (var creative in data.Creatives.Where(c => HeldBy(c, agent)))
			creative.LockSession = null;
		foreach (var id in sessions.Where(s => s.Value.Agent == agent).Select(s => s.Key).ToList())
			sessions[id] = (agent, false);
		return Results.Ok();
	}
});

// Each episode is served as a silent 8 kHz, 8-bit mono WAV file of its length.
app.MapGet("/audio/{file}", (string file) =>
{
	var episode = data.Episodes.FirstOrDefault(e => e.File == file);
	if (episode == null)
		return Results.NotFound();
	var dataSize = 8000 * episode.Seconds;
	var wav = new MemoryStream();
	using (var writer = new BinaryWriter(wav, Encoding.ASCII, true))
	{
		writer.Write("RIFF".ToCharArray()); writer.Write(36 + dataSize); writer.Write("WAVE".ToCharArray());
		writer.Write("fmt ".ToCharArray()); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
		writer.Write(8000); writer.Write(8000); writer.Write((short)1); writer.Write((short)8);
		writer.Write("data".ToCharArray()); writer.Write(dataSize); writer.Write(Enumerable.Repeat((byte)128, dataSize).ToArray());
	}
	return Results.Bytes(wav.ToArray(), "audio/wav");
});

app.MapGet("/picklist/titles", () => data.Titles);

app.Run();

record Credentials(string Username, string Password);
record SplitSegment(TimeSpan StartOffset, TimeSpan Duration, int SegmentType);
record ActionBody(int TitleId, int AdTypeId, List<SplitSegment>? SplitSegments);
record Agent(int Id, string Username, string Password, string Name);
record Market(int Id, string Name);
record Title(int Id, string AccountName, string ParentName, string ClassName);
record Episode(string File, int Seconds);

static class SegmentTypes
{
	public const int Junk = 7, KnownSpot = 17, UntitledSpot = 18;
}

record Creative
{
	public int Id { get; init; }
	public int SourceId { get; init; }
	public int MarketId { get; init; }
	public int LanguageId { get; init; }
	public string Podcast { get; init; } = "";
	public string Publisher { get; init; } = "";
	public string Episode { get; init; } = "";
	public string Audio { get; init; } = "";
	public TimeSpan StartOffset { get; init; }
	public TimeSpan Duration { get; init; }
	public DateTimeOffset Date { get; init; }
	public int PlayCount { get; init; }
	public int SkipCount { get; set; }
	public int SegmentTypeId { get; set; }
	public string Status { get; set; } = "open";
	public int TitleId { get; set; }
	public int AdType { get; set; }
	public string Titler { get; set; } = "";
	public long? LockSession { get; set; }
}

record Data(int TokenLifetimeSeconds, List<Agent> Users, List<Market> Markets, JsonObject AdminParameters,
	List<Title> Titles, List<Episode> Episodes, List<Creative> Creatives);
