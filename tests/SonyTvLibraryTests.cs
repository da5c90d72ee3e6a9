// Jobs 6 to 8 of ../shared/JOBS.md: SonyTV and its SonyHttpClient as Initialise joins them, against the TV stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using Zenvatix.SimplSharp.Sony;

namespace SonyTvAppLauncher.Tests
{
	/// <summary>
	/// Drives SonyTV without the module; each CommandResult is kept as "result message", and direct
	/// calls to _sonyClient are added in the same form.
	/// </summary>
	public sealed class SonyTvLibraryTests : IDisposable
	{
		private const string Refused = "com.example.tv.unknown/.MainActivity";

		private readonly StandInTv tv = new StandInTv();
		private readonly List<string> results = new List<string>();

		public void Dispose()
		{
			this.tv.Dispose();
		}

		private SonyTV Start(ushort port, string psk)
		{
			SonyTV sonyTv = new SonyTV();
			sonyTv.CommandResult = (message, result) => this.results.Add(result + " " + message);
			sonyTv.Initialise("127.0.0.1", port, "not-a-key", psk);
			return sonyTv;
		}

		// GetApps and TerminateApps through SonyTV, SetActiveApp through its client: each result and text.
		private List<string> SendEachRequest(ushort port, string psk)
		{
			SonyTV sonyTv = this.Start(port, psk);
			string message;
			sonyTv.GetApps();
			sonyTv.TerminateApps();
			// The client's SetActiveApp returns a bool and gives its text as an out value, not
			// through CommandResult, so its line is built here in the same form.
			this.results.Add((sonyTv._sonyClient.SetActiveApp(StandInTv.Music, out message) ? "1 " : "0 ") + message);
			return this.results;
		}

		[Fact]
		public void AfterTheTrialExpiresEveryCommandFails()
		{
			SonyTV sonyTv = this.Start(this.tv.Port, StandInTv.Key);
			sonyTv.GetApps();
			// The expiry is called directly, and clearing results keeps only the four calls that
			// follow it.
			sonyTv.OnTrialPeriodExpired(null);
			this.results.Clear();

			sonyTv.GetApps();
			sonyTv.SetActiveApp(1);
			sonyTv.SetCustomApp(StandInTv.Music);
			sonyTv.TerminateApps();

			// Each call fails with an empty message, and ActiveApp staying null shows that no app
			// was launched.
			Assert.Equal(new[] { "0 ", "0 ", "0 ", "0 " }, this.results);
			Assert.Equal(0, sonyTv.IsRegistered());
			Assert.Null(this.tv.Tv.ActiveApp);
		}

		[Fact]
		public void WrongPreSharedKeyGivesTheFailedToText()
		{
			List<string> texts = this.SendEachRequest(this.tv.Port, "wrong");

			Assert.StartsWith("0 Sony TV App Launcher: Failed to get App List.", texts[0]);
			Assert.StartsWith("0 Sony TV App Launcher: Failed to Terminate Apps.", texts[1]);
			Assert.StartsWith("0 Sony TV App Launcher: Failed to set app.", texts[2]);
		}

		[Fact]
		public void UriTheTvRefusesGivesItsCodeAndDescription()
		{
			SonyTV sonyTv = this.Start(this.tv.Port, StandInTv.Key);
			string message;

			Assert.False(sonyTv._sonyClient.SetActiveApp(Refused, out message));
			sonyTv.SetCustomApp(Refused);

			Assert.Equal("Sony TV App Launcher: SetActiveApp Failed. Error Code: 3. Description: No app with uri " + Refused, message);
			// The same refusal reads differently through SonyTV.SetCustomApp, and this single
			// entry shows that Initialise adds no result of its own.
			Assert.Equal(new[] { "0 Sony TV App Launcher: SetCustomApp Failed. Invalid URI" }, this.results);
		}

		[Fact]
		public void TvThatDoesNotAnswerGivesErrorDispatchingRequest()
		{
			// Nothing listens on the port from FreePort, so the stub's Dispatch throws on each of
			// the three requests.
			List<string> texts = this.SendEachRequest(StandInTv.FreePort(), StandInTv.Key);

			Assert.Equal(3, texts.Count);
			Assert.All(texts, text => Assert.StartsWith("0 Sony TV App Launcher: Error dispatching request:", text));
		}

		[Fact]
		public async Task ReplyWhoseIdIsNotTheRequestsFails()
		{
			ushort port = StandInTv.FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			listener.Start();
			Task answers = Task.Run(() =>
			{
				// There are three replies, one for each request that SendEachRequest makes; if
				// fewer than three requests came, GetContext would block and the await below would
				// never end.
				for (int i = 0; i < 3; i++)
				{
					HttpListenerResponse response = listener.GetContext().Response;
					// The id is 999 whatever the request sent, so the client's id check fails for
					// all three requests.
					byte[] reply = Encoding.UTF8.GetBytes("{\"result\": [], \"id\": 999}");
					response.OutputStream.Write(reply, 0, reply.Length);
					response.Close();
				}
			});
			List<string> texts = this.SendEachRequest(port, StandInTv.Key);
			await answers;
			listener.Close();

			Assert.Equal(new[]
			{
				"0 Sony TV App Launcher: GetAppList response ID doesnt match request ID",
				"0 Sony TV App Launcher: TerminateApps response ID doesnt match request ID",
				"0 Sony TV App Launcher: SetActiveApp response ID doesnt match request ID"
			}, texts);
		}

		[Fact]
		public void SetActiveAppOutsideTheListFails()
		{
			SonyTV sonyTv = this.Start(this.tv.Port, StandInTv.Key);
			// SonyTV.SetActiveApp counts from 0: with no list even 0 is out of bounds, and with
			// three apps only 0 to 2 are in range, so -1 and 3 fail.
			sonyTv.SetActiveApp(0);
			sonyTv.GetApps();
			sonyTv.SetActiveApp(-1);
			sonyTv.SetActiveApp(3);

			string outOfBounds = "0 Sony TV App Launcher: SetActiveApp Failed. Signal index out of bounds";
			Assert.Equal(new[] { outOfBounds, "1 Success getting App List", outOfBounds, outOfBounds }, this.results);
			Assert.Null(this.tv.Tv.ActiveApp);
		}

		[Fact]
		public void GetAppUriGivesTheListedUriOrNothing()
		{
			SonyTV sonyTv = this.Start(this.tv.Port, StandInTv.Key);
			sonyTv.GetApps();

			Assert.Equal(StandInTv.Music, sonyTv.GetAppUri(1).ToString());
			// Outside 0 to 2, GetAppUri gives an empty string rather than failing.
			Assert.Equal("", sonyTv.GetAppUri(-1).ToString());
			Assert.Equal("", sonyTv.GetAppUri(3).ToString());
		}

		[Fact]
		public void PrintAppsPrintsTitleUriAndIconOfEachApp()
		{
			SonyTV sonyTv = this.Start(this.tv.Port, StandInTv.Key);
			string message;
			// PrintApps writes to the console, so its output is caught in a StringWriter, and
			// Console.Out is put back in finally even if the call throws.
			TextWriter console = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetOut(printed);
			try
			{
				sonyTv._sonyClient.PrintApps(sonyTv._sonyClient.GetAppList(out message));
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Contains("Title: Music" + Environment.NewLine + "uri: " + StandInTv.Music + Environment.NewLine + "Icon: icons/music.png", printed.ToString());
			Assert.Contains("Title: Web Browser", printed.ToString());
		}
	}
}
