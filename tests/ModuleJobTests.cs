// Jobs 1 to 5 of ../shared/JOBS.md, through the module as the example's host joins it, against the TV stand-in.
using System;
using System.Collections.Concurrent;
using Crestron.Logos.SplusObjects;
using SonyTvAppLauncher.Example;
using Xunit;

namespace SonyTvAppLauncher.Tests
{
	public sealed class ModuleJobTests : IDisposable
	{
		private readonly StandInTv tv = new StandInTv();
		private readonly ConcurrentQueue<string> outputs = new ConcurrentQueue<string>();
		private readonly SplusObject module;

		public ModuleJobTests()
		{
			this.module = Host.Start("127.0.0.1", this.tv.Port, "not-a-key", StandInTv.Key, this.outputs.Enqueue);
		}

		public void Dispose()
		{
			this.tv.Dispose();
		}

		[Fact]
		public void FunctionMainRegistersTheModuleInItsTrial()
		{
			Assert.Contains("ISREGISTERED = 1", this.outputs);
		}

		[Fact]
		public void GetAppsFillsTheListFromTheTv()
		{
			// Push runs the module's handlers on this thread and Dispatch blocks until the TV
			// answers, so the outputs are in place once Send returns.
			Host.Send(this.module, "GETAPPS");

			Assert.Contains("REQUESTOK = 1", this.outputs);
			Assert.Contains("REQUESTFEEDBACK$ = Success getting App List", this.outputs);
			Assert.Contains("APPCOUNT# = 3", this.outputs);
			Assert.Contains("APPTITLE$[1] = Video Player", this.outputs);
			Assert.Contains("APPTITLE$[3] = Web Browser", this.outputs);
			// By Host.NameOf, APPTITLE$[3] is string output 4 and APPICONURI$[3] is string output
			// 54.
			Assert.Contains("APPICONURI$[3] = icons/browser.png", this.outputs);
		}

		[Fact]
		public void SetAppLaunchesTheListedApp()
		{
			Host.Send(this.module, "GETAPPS");
			// SETAPP counts from 1, so 2 is Music, the second app of the list that GETAPPS has
			// just fetched.
			Host.Send(this.module, "SETAPP 2");

			Assert.Equal(StandInTv.Music, this.tv.Tv.ActiveApp);
			Assert.Contains("REQUESTFEEDBACK$ = Success Setting App", this.outputs);
		}

		[Fact]
		public void SetCustomAppUriLaunchesThatUri()
		{
			Host.Send(this.module, "SETCUSTOMAPPURI$ " + StandInTv.Browser);

			Assert.Equal(StandInTv.Browser, this.tv.Tv.ActiveApp);
			Assert.Contains("REQUESTFEEDBACK$ = Success Setting App", this.outputs);
		}

		[Fact]
		public void TerminateAppsLeavesNoAppActive()
		{
			// Activating an app first makes the null below prove that TERMINATEAPPS cleared it.
			Host.Send(this.module, "SETCUSTOMAPPURI$ " + StandInTv.Browser);
			Host.Send(this.module, "TERMINATEAPPS");

			Assert.Null(this.tv.Tv.ActiveApp);
			Assert.Contains("REQUESTFEEDBACK$ = Success Terminating Apps", this.outputs);
		}
	}
}
