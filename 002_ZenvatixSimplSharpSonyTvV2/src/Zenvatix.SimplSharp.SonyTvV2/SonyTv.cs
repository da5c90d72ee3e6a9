/*
 * Wraps the HTTP client for a SIMPL# program. Initialise runs a licence check, which falls back to
 * a one-hour trial, and builds the client. GetApps then caches the TV's app list so that
 * index-based calls can launch apps or read titles, icons and URIs. Command methods report through
 * the CommandResult delegate with 1 for success and 0 for failure, and only report 0 once the
 * trial has expired. Initialise must run before any command, because commands call _sonyClient
 * directly.
 */
using System;
using System.Collections.Generic;

using Crestron.SimplSharp;

using SonyTv.ApiResponses;

namespace Zenvatix.SimplSharp.Sony
{
	public class SonyTV
	{
		public delegate void CommandResultDelegate(SimplSharpString msg, ushort result);
		//Internal vars
		internal static string LogPrefix = "Sony TV App Launcher";

		/// <summary>
		/// Makes the licence check and PSK capture run only on the first Initialise.
		/// </summary>
		internal bool initialised;
		/// <summary>
		/// Starts true. It is set false only by trial expiry and never set back to true in this
		/// class.
		/// </summary>
		internal bool isActive = true;
		internal CTimer trialTimer;

		/// <summary>
		/// Holds the first inner list from the last successful GetApps. It is null until then, and
		/// every index lookup checks against it.
		/// </summary>
		internal List<Application> appList;
		internal string psk;

		public SonyHttpClient _sonyClient;

		private CommandResultDelegate onCommand;

		#region Adaptor Specific
		public CommandResultDelegate CommandResult
		{
			get
			{
				return this.onCommand;
			}
			set
			{
				this.onCommand = value;
			}
		}
		#endregion

		#region control methods


		/// <summary>
		/// Later calls skip the licence check and keep the first PSK, but still replace the client
		/// with the new address and port.
		/// </summary>
		public void Initialise(SimplSharpString ipAddress,
							   ushort port,
							   SimplSharpString Licence,
							   SimplSharpString psk)
		{
			if (!this.initialised) //only if not already validated
			{
				if (!quateLix.LicenceVerifier.VerifyLicence("SonyTv", "LICENCE_SECRET_PLACEHOLDER", Licence.ToString(), true))
				{
					ErrorLog.Warn("{0}: Falling back to trial mode", LogPrefix);
					// 3,600,000 ms is 60 minutes, after which OnTrialPeriodExpired disables all
					// commands.
					this.trialTimer = new CTimer(OnTrialPeriodExpired, 3600000); //in trial mode - start the 1 hour trial timer
				}
				this.psk = psk.ToString();
				this.initialised = true;
			}

			// Trim strips surrounding whitespace from the address before it goes into the URL.
			this._sonyClient = new SonyHttpClient(ipAddress.ToString().Trim(), port, this.psk);
		}

		public void OnTrialPeriodExpired(object sender)
		{
			ErrorLog.Warn("{0}: Trial mode has expired.", LogPrefix);
			this.isActive = false;
			this.trialTimer = null;
		}
		#endregion

		#region digital methods

		public void GetApps()
		{
			string returnMessage = "";
			if (this.isActive)
			{
				GetAppsResponse apps = _sonyClient.GetAppList(out returnMessage);
				if (apps != null)
				{
					// Only result[0] is cached, and it replaces any earlier list.
					appList = apps.result[0];
					DoCommandResult(returnMessage, 1);
					return;
				}
			}
			// Reached when inactive, with an empty message, or when the request failed, with the
			// client's message.
			DoCommandResult(returnMessage, 0);
		}

		public void TerminateApps()
		{
			string returnMessage = "";
			if (this.isActive)
			{
				if (_sonyClient.TerminateApps(out returnMessage))
				{
					DoCommandResult(returnMessage, 1);
					return;
				}
			}
			DoCommandResult(returnMessage, 0);
		}
		#endregion

		#region analog methods

		public void SetActiveApp(int idx)
		{
			string returnMessage = "";
			if (this.isActive)
			{
				// Valid indexes run from 0 to Count - 1. For example, with 5 cached apps, idx 5 is
				// rejected, and so is any idx before GetApps has succeeded.
				if (idx >= 0 && appList != null && idx < appList.Count)
				{
					string uri = appList[idx].uri;

					if (_sonyClient.SetActiveApp(uri, out returnMessage))
					{
						DoCommandResult(returnMessage, 1);
						return;
					}
				}
				else
				{
					returnMessage = string.Format("{0}: SetActiveApp Failed. Signal index out of bounds", LogPrefix);
					ErrorLog.Notice(returnMessage);
				}
			}
			DoCommandResult(returnMessage, 0);
		}

		public void SetCustomApp(string uri)
		{
			string returnMessage = "";
			if (this.isActive)
			{
				if (_sonyClient.SetActiveApp(uri, out returnMessage))
				{
					DoCommandResult(returnMessage, 1);
					return;
				}
				else
				{
					// This replaces the client's more specific failure message with a fixed one.
					returnMessage = string.Format("{0}: SetCustomApp Failed. Invalid URI", LogPrefix);
					ErrorLog.Notice(returnMessage);
				}

			}
			DoCommandResult(returnMessage, 0);
		}

		/// <summary>
		/// Copying the delegate into a local keeps the null check and the call on the same
		/// delegate.
		/// </summary>
		private void DoCommandResult(string message, ushort result)
		{
			var handler = this.CommandResult;
			if (handler != null)
			{
				handler(new SimplSharpString(message), result);
			}
		}

		#endregion
		#region Registration

		/// <summary>
		/// Returns 1 while commands are allowed and Initialise has built a client, and 0 otherwise.
		/// </summary>
		public ushort IsRegistered()
		{
			if (this.isActive && this._sonyClient != null) //connected or trial mode
			{
				return 1;
			}
			return 0;
		}
		#endregion

		#region publics



		/// <summary>
		/// Returns 0 before the first successful GetApps.
		/// </summary>
		public int AppCount() {return (appList == null) ? 0 : appList.Count;}

		public SimplSharpString GetAppTitle(int idx)
		{
			if (idx >= 0 && appList != null && idx < appList.Count)
			{

				return new SimplSharpString(appList[idx].title);
			}

			string returnMessage = string.Format("{0}: GetAppTitle Failed. Signal index out of bounds", LogPrefix);
			ErrorLog.Notice(returnMessage);
			// Out-of-range or uncached lookups log a notice and return an empty string.
			return "";
		}

		public SimplSharpString GetAppIcon(int idx)
		{
			if (idx >= 0 && appList != null && idx < appList.Count)
			{
				return new SimplSharpString(appList[idx].icon);
			}

			string returnMessage = string.Format("{0}: GetAppIcon Failed. Signal index out of bounds", LogPrefix);
			ErrorLog.Notice(returnMessage);
			return "";
		}

		public SimplSharpString GetAppUri(int idx)
		{
			if (idx >= 0 && appList != null && idx < appList.Count)
			{
				return new SimplSharpString(appList[idx].uri);
			}

			string returnMessage = string.Format("{0}: GetAppURI Failed. Signal index out of bounds", LogPrefix);
			ErrorLog.Notice(returnMessage);
			return "";
		}

		#endregion
	}
}
