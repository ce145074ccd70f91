/*
 * Holds the data that Newtonsoft.Json reads from the discovery Web API's JSON replies or writes
 * into request bodies. The client fills these types with tokens, markets, fingerprint ID lists,
 * locked creatives and admin parameters. The creative queue then reads the lock results to decide
 * what to lock next and what to send with each action.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Web;
using System.Windows.Forms;
using log4net;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace PodcastDiscovery
{
	/// <summary>
	/// The Token string is read as a JWT for its sub and exp claims, after login and after each
	/// refresh.
	/// </summary>
	internal sealed class TokenResponse
	{
		public string Token { get; set; }
	}

	public sealed class MarketInfo
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// Only Id is copied out, and each element becomes one entry in the creative queue.
	/// </summary>
	internal sealed class FingerprintId
	{
		public int Id { get; set; }
	}

	public sealed class Title
	{
		public int TitledId;
		public string AccountName;
		public int ParentId;
		public string ParentName;
		public int ClassId;
		public string ClassName;
		public AdType AdType;
		public string Titler;
	}

	public sealed class Fingerprint
	{
		public int CreativeId;
		public int SourceId;
		public Uri AudioUrl;
		/// <summary>
		/// A null AfpUrl is sent as an empty string in a split request.
		/// </summary>
		public Uri AfpUrl;
		public TimeSpan StartOffset;
		public TimeSpan Duration;
		public string Podcast;
		public string Publisher;
		public string Episode;
		public MarketInfo Market;
		public DateTimeOffset Date;
	}

	public sealed class SessionResult
	{
		public bool Success { get; set; }
		public PodcastSessionData PodcastSessionData { get; set; }
		public string ErrorMessage { get; set; }
	}

	/// <summary>
	/// A newly constructed instance has Success false, which the lock loop treats as a failed lock
	/// and moves past; the queue sets EndOfQueue when no fingerprint ID remains.
	/// </summary>
	public sealed class LockAndRetrievalResult
	{
		public SegmentType SegmentTypeId;
		/// <summary>
		/// Sent back as the ad session ID with every skip, junk, title and split request.
		/// </summary>
		public long PodcastSessionAdId;
		public bool Success { get; set; }
		public bool EndOfQueue { get; set; }
		public string ErrorMessage { get; set; }
		public Fingerprint FingerprintData { get; set; }
		public Title TitleData { get; set; }
	}

	public sealed class Language
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}

	public sealed class PodcastSplit
	{
		public TimeSpan StartOffset { get; set; }
		public TimeSpan Duration { get; set; }
		public SegmentType SegmentType { get; set; }
	}

	public class PodcastSessionData
	{
		public long SessionId;
	}

	public sealed class PlaybackParameters
	{
		public TimeSpan MinListenDuration { get; set; }
		public TimeSpan SkipToEndLimit { get; set; }
		public TimeSpan SkipToStartLimit { get; set; }
	}

	public sealed class ProductivityParameters
	{
		public TimeSpan IdlePopupTimeout { get; set; }
		public PodcastProductivityParameters Podcast { get; set; }
	}

	public sealed class PodcastProductivityParameters
	{
		public TimeSpan IdleAgentTimerDuration { get; set; }
	}

	public sealed class PodcastSplittingParameters
	{
		public TimeSpan MinSplitDuration { get; set; }
	}

	public sealed class SplittingParameters
	{
		public PodcastSplittingParameters Podcast { get; set; }
	}

	public sealed class Advertiser
	{
		public int AccountId { get; set; }
	}

	public sealed class PodcastTitlingParameters
	{
		public Advertiser SelfPromoAccount { get; set; }
	}

	public sealed class TitlingParameters
	{
		public PodcastTitlingParameters Podcast { get; set; }
	}

	/// <summary>
	/// When the admin-parameters request fails, the client returns a new instance whose four
	/// members are all null.
	/// </summary>
	public sealed class AdminParameters
	{
		public PlaybackParameters Playback { get; set; }
		public ProductivityParameters Productivity { get; set; }
		public SplittingParameters Splitting { get; set; }
		public TitlingParameters Titling { get; set; }
	}
}
