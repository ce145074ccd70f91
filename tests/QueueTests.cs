using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PodcastDiscovery;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The queue jobs through ClsCreative over ClsWebApiClient, against the server stand-in's data:
	/// in market 1 (New York), English, most frequent first, the open creatives are 1001 then 1002;
	/// in all markets, English, the order is 1001, 1002, 1010, 1003, 1008, 1005.
	/// </summary>
	public class QueueTests
	{
		private const int AllMarkets = -1, NewYork = 1, English = 1, MostFrequent = 1, MostSkipped = 5;
		private static readonly TimeSpan Listened = TimeSpan.FromSeconds(12);

		private static async Task<int> Next(ClsCreative agent, bool isGoBack = false)
		{
			var creative = await agent.LockCreativeInQueue(isGoBack);
			return creative.Success ? creative.FingerprintData.CreativeId : -1;
		}

		private static Task<List<int>> OpenIds(DiscoveryServer server, int marketId = AllMarkets, int sortOrder = MostFrequent) =>
			server.Client("agent2", "secret2").GetFingerprintIDs(marketId, sortOrder, English);

		[Fact]
		public async Task QueueFollowsTheFilters()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(NewYork, MostFrequent, English));
				Assert.Equal(1001, await Next(agent));
				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, false));
				Assert.Equal(1002, await Next(agent));
				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, false));
				Assert.True((await agent.LockCreativeInQueue()).EndOfQueue);
				Assert.False(agent.HasActiveQueue());
			}
		}

		[Fact]
		public async Task QueuePassesOverACreativeLockedByAnotherSessionRestoresWithoutRevisitingAndGoesBackToWhatItDropped()
		{
			using (var server = new DiscoveryServer())
			{
				var other = await server.Agent("agent2", "secret2");
				Assert.True((await other.LockCreativeById(1002)).Success);

				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(NewYork, MostFrequent, English));
				Assert.Equal(1001, await Next(agent));
				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, false));
				Assert.True((await agent.LockCreativeInQueue()).EndOfQueue);

				await other.RemoveCreatives();
				Assert.True(await agent.GetListOfCreatives(NewYork, MostFrequent, English, restoreQueuePosition: true));
				Assert.True(agent.HasPreviouslyRefreshedQueue());
				Assert.Equal(1002, await Next(agent));

				// Go Back to 1001, which the refreshed queue dropped: Junk goes to 1001, then 1002 comes again.
				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, true));
				Assert.Equal(1001, await Next(agent, isGoBack: true));
				Assert.True(await agent.JunkCreative(Listened, DateTimeOffset.Now, false));
				Assert.Equal(new List<int> { 1002 }, await OpenIds(server, NewYork));
				Assert.Equal(1002, await Next(agent));
			}
		}

		[Fact]
		public async Task StopKeepsTheQueueAndStartResumesIt()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(AllMarkets, MostFrequent, English));
				Assert.Equal(1001, await Next(agent));
				await agent.RemoveCreatives(persistQueue: true);
				Assert.True(agent.HasActiveQueue());
				Assert.Equal(1001, await Next(agent));
			}
		}

		[Fact]
		public async Task SkipCountsOnTheServer()
		{
			using (var server = new DiscoveryServer())
			{
				var before = await OpenIds(server, sortOrder: MostSkipped);
				Assert.True(before.IndexOf(1002) < before.IndexOf(1010));

				var agent = await server.Agent();
				Assert.True((await agent.LockCreativeById(1010)).Success);
				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, true));

				var after = await OpenIds(server, sortOrder: MostSkipped);
				Assert.True(after.IndexOf(1010) < after.IndexOf(1002));
			}
		}

		[Fact]
		public async Task JunkLeavesTheQueue()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(NewYork, MostFrequent, English));
				Assert.Equal(1001, await Next(agent));
				Assert.True(await agent.JunkCreative(Listened, DateTimeOffset.Now, false));
				Assert.Equal(new List<int> { 1002 }, await OpenIds(server, NewYork));
				Assert.Equal(1002, await Next(agent));
			}
		}

		[Fact]
		public async Task TitleLeavesTheQueueAndIsShownOnSearch()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(NewYork, MostFrequent, English));
				Assert.Equal(1001, await Next(agent));
				Assert.True(await agent.TitleCreative(103, AdType.TuneIn, Listened, DateTimeOffset.Now, false));
				Assert.Equal(new List<int> { 1002 }, await OpenIds(server, NewYork));

				var searcher = await server.Agent("agent2", "secret2");
				var titled = await searcher.LockCreativeById(1001);
				Assert.Equal(SegmentType.KnownSpot, titled.SegmentTypeId);
				Assert.Equal((103, "Crisp Cola", AdType.TuneIn, "Alex Agent"),
					(titled.TitleData.TitledId, titled.TitleData.AccountName, titled.TitleData.AdType, titled.TitleData.Titler));
			}
		}

		[Fact]
		public async Task SplitReplacesTheCreativeWithItsSpotSegments()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				var parent = await agent.LockCreativeById(1002);
				var segments = new List<PodcastSplit>
				{
					new PodcastSplit { StartOffset = TimeSpan.Zero, Duration = TimeSpan.FromSeconds(15), SegmentType = SegmentType.UntitledSpot },
					new PodcastSplit { StartOffset = TimeSpan.FromSeconds(15), Duration = TimeSpan.FromSeconds(12), SegmentType = SegmentType.RecurringJunk },
					new PodcastSplit { StartOffset = TimeSpan.FromSeconds(27), Duration = TimeSpan.FromSeconds(18), SegmentType = SegmentType.UntitledSpot }
				};
				await agent.SplitCreative(Listened, DateTimeOffset.Now, segments, true);

				Assert.Equal(new List<int> { 1001, 1011, 1013 }, await OpenIds(server, NewYork));
				var lastSpot = (await agent.LockCreativeById(1013)).FingerprintData;
				Assert.Equal(parent.FingerprintData.StartOffset + TimeSpan.FromSeconds(27), lastSpot.StartOffset);
				Assert.Equal(TimeSpan.FromSeconds(18), lastSpot.Duration);
			}
		}

		[Fact]
		public async Task GoBackReopensTheLastThreeCreativesMostRecentFirst()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(AllMarkets, MostFrequent, English));
				Assert.False(agent.CanGoBack());
				Assert.Equal(1001, await Next(agent));
				Assert.True(await agent.TitleCreative(101, AdType.DirectResponse, Listened, DateTimeOffset.Now, false));
				foreach (var id in new[] { 1002, 1010, 1003 })
				{
					Assert.Equal(id, await Next(agent));
					Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, false));
				}
				Assert.Equal(1008, await Next(agent));

				// As FrmMain's Go Back does: the current creative is skipped, then the previous one locked.
				var reopened = new List<int>();
				while (agent.CanGoBack())
				{
					Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, true));
					reopened.Add(await Next(agent, isGoBack: true));
				}
				Assert.Equal(new List<int> { 1003, 1010, 1002 }, reopened);
			}
		}

		[Fact]
		public async Task GoBackPassesOverASplitCreative()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				Assert.True(await agent.GetListOfCreatives(AllMarkets, MostFrequent, English));
				foreach (var id in new[] { 1001, 1002 })
				{
					Assert.Equal(id, await Next(agent));
					Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, false));
				}
				Assert.Equal(1010, await Next(agent));
				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, true));
				Assert.Equal(1002, await Next(agent, isGoBack: true));
				await agent.SplitCreative(Listened, DateTimeOffset.Now, new List<PodcastSplit>
				{
					new PodcastSplit { StartOffset = TimeSpan.Zero, Duration = TimeSpan.FromSeconds(20), SegmentType = SegmentType.UntitledSpot },
					new PodcastSplit { StartOffset = TimeSpan.FromSeconds(20), Duration = TimeSpan.FromSeconds(25), SegmentType = SegmentType.UntitledSpot }
				}, false);

				Assert.True(agent.CanGoBack());
				Assert.Equal(1001, await Next(agent, isGoBack: true));
				Assert.False(agent.CanGoBack());
			}
		}

		[Fact]
		public async Task SearchOfATitledCreativeKnowsItsTitleAndAdType()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				var titled = await agent.LockCreativeById(1007);
				Assert.Equal(("Acme Insurance", "Blair Agent"), (titled.TitleData.AccountName, titled.TitleData.Titler));
				Assert.True(agent.HasTitledFingerprint());
				Assert.True(agent.IsOriginalTitle(101));
				Assert.False(agent.IsOriginalTitle(102));
				Assert.True(agent.IsOriginalAdType(AdType.BrandAssociation));
				Assert.False(agent.IsOriginalAdType(AdType.DirectResponse));

				Assert.True(await agent.SkipCreative(Listened, DateTimeOffset.Now, true));
				Assert.True((await agent.LockCreativeById(1001)).Success);
				Assert.False(agent.HasTitledFingerprint());
			}
		}

		[Fact]
		public async Task LogoutAndStopReleaseTheLock()
		{
			using (var server = new DiscoveryServer())
			{
				var agent = await server.Agent();
				var other = await server.Agent("agent2", "secret2");

				Assert.True((await agent.LockCreativeById(1001)).Success);
				var refused = await other.LockCreativeById(1001);
				Assert.False(refused.Success);
				Assert.Contains("locked by another session", refused.ErrorMessage);
				await agent.EndSession();
				Assert.True((await other.LockCreativeById(1001)).Success);

				agent = await server.Agent();
				Assert.True((await agent.LockCreativeById(1002)).Success);
				await agent.RemoveCreatives();
				Assert.True((await other.LockCreativeById(1002)).Success);
			}
		}
	}
}
