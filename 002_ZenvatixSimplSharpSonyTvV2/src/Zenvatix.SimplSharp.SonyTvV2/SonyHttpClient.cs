/*
 * Sends JSON method-call bodies by POST to the TV's app-control service, to list installed apps,
 * launch one by URI, or close the running apps. Each request method bumps the shared MessageID,
 * replaces the shared HttpClient, adds the pre-shared key header and dispatches synchronously. A
 * 200 reply is screened by TestForError first, then deserialised, and accepted only if its id
 * equals the id just sent. Dispatch failures, error replies, deserialise failures and id
 * mismatches are logged and reported through the out message, and the method returns null or
 * false.
 */
using System;

using Crestron.SimplSharp;
using Crestron.SimplSharp.Net.Http;

using Newtonsoft.Json;
using SonyTv.ApiResponses;

namespace Zenvatix.SimplSharp.Sony
{
	public class SonyHttpClient
	{
		/// <summary>
		/// Prefixes every logged and returned failure message, so that they can be told apart in
		/// the shared error log.
		/// </summary>
		internal static string LogPrefix = "Sony TV App Launcher";

		public string IpAddress;
		public ushort Port;
		/// <summary>
		/// Holds the id of the last request sent. It starts at 0, so the first request after
		/// construction sends id 1.
		/// </summary>
		int MessageID = 0;
		public string Version;
		/// <summary>
		/// Sent as the X-Auth-PSK header on every request.
		/// </summary>
		string PSK = "";

		/// <summary>
		/// Each request method disposes the current instance and replaces it. The one made in the
		/// constructor is only disposed by the first request.
		/// </summary>
		HttpClient HttpClient;

		public SonyHttpClient(string ipAddress, ushort port, string psk)
		{
			this.IpAddress = ipAddress;
			this.Port = port;
			this.PSK = psk;
			this.HttpClient = new HttpClient();
		}

		string BuildUrl(string service)
		{
			if (string.IsNullOrEmpty(service))
			{
				return string.Format("http://{0}:{1}/{2}", this.IpAddress, this.Port, "sony");
			}
			return string.Format("http://{0}:{1}/{2}/{3}", this.IpAddress, this.Port, "sony", service);
		}


		/// <summary>
		/// Returns the parsed app list, or null on any failure, and always sets returnMsg. The
		/// caller reads result[0] as the app list.
		/// </summary>
		public GetAppsResponse GetAppList(out string returnMsg)
		{
			// The id is bumped before the body is built, so the body and the later id check both
			// use the same value.
			this.MessageID = incrementId(this.MessageID);

			//this function is called by MSM and can run independant of the other functions, so we need to dispose of any previous connections
			HttpClient.Dispose();

			//make a new http client
			this.HttpClient = new HttpClient();
			HttpClient.UserAgent = "ZenvatixMSM/1.0";

			//Make a request object 
			HttpClientRequest request = new HttpClientRequest();
			request.Url = new UrlParser(this.BuildUrl("appControl"));
			request.RequestType = RequestType.Post;
			request.Header.AddHeader(new HttpHeader("X-Auth-PSK", this.PSK));
			// The id goes in as a bare number, and params is empty because listing needs no
			// arguments.
			request.ContentString = "{\"method\": \"getApplicationList\",\"id\": " + this.MessageID + ",\"params\": [],\"version\": \"1.0\"}";


			//Dispatch the request 
			HttpClientResponse response;
			try
			{
				// Dispatch blocks until the reply arrives. A network or connection failure
				// surfaces here as an exception.
				response = HttpClient.Dispatch(request);
			}
			catch (Exception e)
			{
				returnMsg = string.Format("{0}: Error dispatching request: {1}", LogPrefix, e.Message);
				ErrorLog.Warn(returnMsg);
				return null; // error 
			}


			// A non-200 reply skips error screening and deserialising altogether.
			if (response.Code == 200) //Test if the request was successful
			{
				string errCode, errDesc;
				// Error replies carry an error array instead of a result, so they are caught here
				// before typed deserialising.
				if (this.TestForError(response.ContentString, out errCode, out errDesc)) //Test the response content for errors
				{
					returnMsg = string.Format("{0}: GetAppList Failed. Error Code: {1}. Description: {2}", LogPrefix, errCode, errDesc);
					ErrorLog.Error(returnMsg);
					return null;
				}
				try //deserialise the response
				{
					var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
					GetAppsResponse responseObject = JsonConvert.DeserializeObject<GetAppsResponse>(response.ContentString, settings);
					// The reply must echo the request id. For example, if 7 was sent and the reply
					// says 6, the list is discarded and null is returned.
					if (responseObject.id == this.MessageID)
					{
						returnMsg = "Success getting App List";
						return responseObject;
					}
					else
					{
						returnMsg = string.Format("{0}: GetAppList response ID doesnt match request ID", LogPrefix);
						ErrorLog.Error(returnMsg);
					}
				}
				catch (Exception e)
				{
					returnMsg = string.Format("{0}: Error deserialising response: {1}", LogPrefix, e.Message);
					ErrorLog.Warn(returnMsg);
				}
			}
			else
			{
				// The message quotes the request body, not the reply.
				returnMsg = string.Format("{0}: Failed to get App List. Request contentString = {1}", LogPrefix, request.ContentString);
				ErrorLog.Error(returnMsg);
			}
			// Reached after an id mismatch, a deserialise exception or a non-200 status, each of
			// which has already set returnMsg.
			return null;
		}

		/// <summary>
		/// Asks the TV to launch the app at appUri, and returns true only when a 200 reply is
		/// error-free and echoes the request id.
		/// </summary>
		public bool SetActiveApp(string appUri, out string returnMsg)
		{

			this.MessageID = this.incrementId(this.MessageID);


			//this function is called by MSM and can run independant of the other functions, so we need to dispose of any previous connections
			HttpClient.Dispose();

			//make a new http client
			this.HttpClient = new HttpClient();
			HttpClient.UserAgent = "ZenvatixMSM/1.0";

			//Make a request object 
			HttpClientRequest request = new HttpClientRequest();
			request.Url = new UrlParser(this.BuildUrl("appControl"));
			request.RequestType = RequestType.Post;
			request.Header.AddHeader(new HttpHeader("X-Auth-PSK", this.PSK));
			// JsonConvert.ToString turns the URI into a quoted JSON string with escaping, so
			// quotes or backslashes in it cannot break the body.
			request.ContentString = "{\"method\": \"setActiveApp\",\"id\": " + this.MessageID + ",\"params\": [{\"uri\": " + JsonConvert.ToString(appUri) + "}],\"version\": \"1.0\"}";

			//Dispatch the request 
			HttpClientResponse response;
			try
			{
				response = HttpClient.Dispatch(request);
			}
			catch (Exception e)
			{
				returnMsg = string.Format("{0}: Error dispatching request: {1}", LogPrefix, e.Message);
				ErrorLog.Warn(returnMsg);
				return false; // error 
			}


			if (response.Code == 200) //Test if the request was successful
			{
				string errCode, errDesc;
				if (this.TestForError(response.ContentString, out errCode, out errDesc)) //Test the response content for errors
				{
					returnMsg = string.Format("{0}: SetActiveApp Failed. Error Code: {1}. Description: {2}", LogPrefix, errCode, errDesc);
					ErrorLog.Error(returnMsg);
					return false;
				}
				try //deserialise the response
				{
					var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
					// Only the id of the deserialised reply is used.
					SetActiveAppResponse responseObject = JsonConvert.DeserializeObject<SetActiveAppResponse>(response.ContentString, settings);
					if (responseObject.id == this.MessageID)
					{
						returnMsg = "Success Setting App";
						return true;
					}
					else
					{
						returnMsg = string.Format("{0}: SetActiveApp response ID doesnt match request ID", LogPrefix);
						ErrorLog.Error(returnMsg);
					}
				}
				catch (Exception e)
				{
					returnMsg = string.Format("{0}: Error deserialising response: {1}", LogPrefix, e.Message);
					ErrorLog.Warn(returnMsg);
				}
			}
			else
			{
				returnMsg = string.Format("{0}: Failed to set app. Request contentString = {1}", LogPrefix, request.ContentString);
				ErrorLog.Error(returnMsg);
			}
			return false;
		}

		/// <summary>
		/// Asks the TV to close its running apps, following the same dispatch, screening and
		/// id-check flow as SetActiveApp.
		/// </summary>
		public bool TerminateApps(out string returnMsg)
		{
			this.MessageID = incrementId(this.MessageID);


			//this function is called by MSM and can run independant of the other functions, so we need to dispose of any previous connections
			HttpClient.Dispose();

			//make a new http client
			this.HttpClient = new HttpClient();
			HttpClient.UserAgent = "ZenvatixMSM/1.0";

			//Make a request object 
			HttpClientRequest request = new HttpClientRequest();
			request.Url = new UrlParser(this.BuildUrl("appControl"));
			request.RequestType = RequestType.Post;
			request.Header.AddHeader(new HttpHeader("X-Auth-PSK", this.PSK));
			// Params is empty, because this call takes no arguments.
			request.ContentString = "{\"method\": \"terminateApps\",\"id\": " + this.MessageID + ",\"params\": [],\"version\": \"1.0\"}";


			//Dispatch the request 
			HttpClientResponse response;
			try
			{
				response = HttpClient.Dispatch(request);
			}
			catch (Exception e)
			{
				returnMsg = string.Format("{0}: Error dispatching request: {1}", LogPrefix, e.Message);
				ErrorLog.Warn(returnMsg);
				return false; // error 
			}


			if (response.Code == 200) //Test if the request was successful
			{
				string errCode, errDesc;
				if (this.TestForError(response.ContentString, out errCode, out errDesc)) //Test the response content for errors
				{
					returnMsg = string.Format("{0}: TerminateApps Failed. Error Code: {1}. Description: {2}", LogPrefix, errCode, errDesc);
					ErrorLog.Error(returnMsg);
					return false;
				}
				try //deserialise the response
				{
					var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
					TerminateAppsResponse responseObject = JsonConvert.DeserializeObject<TerminateAppsResponse>(response.ContentString, settings);
					if (responseObject.id == this.MessageID)
					{
						returnMsg = "Success Terminating Apps";
						return true;
					}
					else
					{
						returnMsg = string.Format("{0}: TerminateApps response ID doesnt match request ID", LogPrefix);
						ErrorLog.Error(returnMsg);
					}
				}
				catch (Exception e)
				{
					returnMsg = string.Format("{0}: Error deserialising response: {1}", LogPrefix, e.Message);
					ErrorLog.Warn(returnMsg);
				}
			}
			else
			{
				returnMsg = string.Format("{0}: Failed to Terminate Apps. Request contentString = {1}", LogPrefix, request.ContentString);
				ErrorLog.Error(returnMsg);
			}
			return false;
		}

		/// <summary>
		/// Returns true when the content is null or contains the quoted key "error". Otherwise it
		/// returns false, with code "0" and an empty description. For example, a body with "error":
		/// [7, "msg"] yields errCode "7" and errDesc "msg".
		/// </summary>
		public bool TestForError(string content, out string errCode, out string errDesc)
		{

			if (content == null)
			{
				errCode = "0";
				errDesc = "Response error - content is null!";
				return true;
			}

			// This is a plain substring test and not a parse, so a quoted "error" anywhere in the
			// text, even inside a value, counts as an error reply.
			if (content.Contains("\"error\""))
			{
				errCode = "0";
				errDesc = "";
				try
				{
					// Echoes the raw error reply to the console before parsing.
					CrestronConsole.PrintLine(content);

					var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
					ErrorResponse respOBJ = JsonConvert.DeserializeObject<ErrorResponse>(content, settings);
					// If the error array is missing or has fewer than two items, the exception is
					// caught, code stays "0" and the description stays empty, yet the method still
					// returns true.
					errCode = respOBJ.error[0].ToString();
					errDesc = respOBJ.error[1].ToString();
				}
				catch (Exception e)
				{
					ErrorLog.Warn("{0}: Error deserialising Error response: {1}", LogPrefix, e.Message);
				}
				return true;
			}
			errCode = "0";
			errDesc = "";
			return false;
		}

		/// <summary>
		/// Returns id + 1 for positive ids below int.MaxValue, and 1 otherwise. For example, 5
		/// gives 6, 0 gives 1 and int.MaxValue wraps to 1, so sent ids stay positive.
		/// </summary>
		private int incrementId(int id)
		{
			if (id < int.MaxValue && id > 0)
			{
				id++;
				return id;
			}
			return 1;
		}

		/// <summary>
		/// Prints the title, URI and icon of each entry in the first inner list only. apps must be
		/// non-null with at least one inner list.
		/// </summary>
		public void PrintApps(GetAppsResponse apps)
		{
			foreach(Application a in apps.result[0])
			{
				CrestronConsole.PrintLine("Title: " + a.title);
				CrestronConsole.PrintLine("uri: " + a.uri);
				CrestronConsole.PrintLine("Icon: " + a.icon);
			}
		}


	}




}
