/*
 * Tests sign-in at two levels. The first is the API client and session start against a running
 * test server. The second is the login form's validation and the settings it saves under the
 * current user's registry. The refresh test sends the client's log to its own in-memory log4net
 * repository, so it counts only that client's messages.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using Microsoft.Win32;
using PodcastDiscovery;
using Xunit;

namespace Tests
{
	public class LoginTests
	{
		[Fact]
		public async Task SignsInAndStartsASession()
		{
			using (var server = new DiscoveryServer())
			{
				var client = server.Client();
				// Building a client does not start a session; StartSession on a ClsCreative does.
				Assert.False(client.HasActiveSession());
				Assert.True(await new ClsCreative(client, DiscoveryServer.Log).StartSession());
				Assert.True(client.HasActiveSession());
			}
		}

		[Fact]
		public async Task WrongPasswordAndWrongSiteGiveTheirOwnMessages()
		{
			using (var server = new DiscoveryServer())
			{
				var wrongPassword = server.Client(password: "wrong");
				// The wrong password only shows up on the first call that needs a token, when the
				// server's token route answers 401.
				var error = await Assert.ThrowsAsync<HttpRequestException>(() => wrongPassword.GetAllMarkets());
				Assert.Contains("user for Discovery Site provided", error.Message);
				Assert.False(wrongPassword.HasActiveSession());

				// Under this base path no route exists and the bearer check does not apply, so the
				// server answers 404, which must give a message distinct from the wrong-password
				// one.
				var wrongSite = new ClsWebApiClient(DiscoveryServer.Log, "agent1", "secret1", server.Site + "elsewhere/");
				error = await Assert.ThrowsAsync<HttpRequestException>(() => wrongSite.GetAllMarkets());
				Assert.Contains("Invalid Discovery Site provided", error.Message);
			}
		}

		[Fact]
		public async Task RefreshesATokenNearItsExpiry()
		{
			var repository = LogManager.CreateRepository(nameof(RefreshesATokenNearItsExpiry));
			var memory = new MemoryAppender();
			BasicConfigurator.Configure(repository, memory);
			// With a 600-second lifetime, the asserts below require that the first call does not
			// refresh the token and the second one does.
			using (var server = new DiscoveryServer(tokenLifetimeSeconds: 600))
			{
				var client = server.Client(log: LogManager.GetLogger(repository.Name, "test"));
				Assert.NotEmpty(await client.GetAllMarkets());
				Assert.DoesNotContain(memory.GetEvents(), e => e.RenderedMessage == "RefreshToken successful");
				Assert.NotEmpty(await client.GetAllMarkets());
				Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == "RefreshToken successful");
				// Exactly one GetNewClient message over both calls, so the refresh does not log
				// another.
				Assert.Single(memory.GetEvents(), e => e.RenderedMessage == "GetNewClient successful");
			}
		}

		[Fact]
		public void LoginOkNeedsUserPasswordAndAbsoluteUrl()
		{
			// The registry key path is passed in, so these tests keep their own saved settings.
			using (var login = new FrmLogin(@"Software\PodcastDiscoveryTests", DiscoveryServer.Log))
			{
				var ok = (Button)login.Controls.Find("btnOK", true).Single();
				var username = login.Controls.Find("txtUsername", true).Single();
				var password = login.Controls.Find("txtPassword", true).Single();
				var url = login.Controls.Find("txtServiceUrl", true).Single();
				Assert.False(ok.Enabled);

				username.Text = "agent1";
				password.Text = "secret1";
				// A host and port without a scheme is not an absolute URL, so OK stays off.
				url.Text = "127.0.0.1:5080";
				Assert.False(ok.Enabled);
				url.Text = "http://127.0.0.1:5080/";
				Assert.True(ok.Enabled);
				// A password of only a space counts as missing.
				password.Text = " ";
				Assert.False(ok.Enabled);
			}
		}

		[Fact]
		public void LoginKeepsThePasswordEncryptedAndShowsItNextTime()
		{
			const string subKey = @"Software\PodcastDiscoveryTests\Saved";
			// Deletes any earlier key, with no error if it is absent, so the second form can only
			// show what the first one saved.
			Registry.CurrentUser.DeleteSubKeyTree(subKey, false);
			using (var login = new FrmLogin(subKey, DiscoveryServer.Log))
			{
				login.Show();
				login.Controls.Find("txtUsername", true).Single().Text = "agent1";
				login.Controls.Find("txtPassword", true).Single().Text = "secret1";
				login.Controls.Find("txtServiceUrl", true).Single().Text = "http://127.0.0.1:5080/";
				((Button)login.Controls.Find("btnOK", true).Single()).PerformClick();
			}
			using (var key = Registry.CurrentUser.OpenSubKey(subKey))
				Assert.DoesNotContain("secret1", Encoding.UTF8.GetString(Assert.IsType<byte[]>(key.GetValue("Password"))));
			using (var login = new FrmLogin(subKey, DiscoveryServer.Log))
				Assert.Equal("secret1", login.Controls.Find("txtPassword", true).Single().Text);
		}
	}
}
