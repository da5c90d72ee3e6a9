// Stand-in for the Crestron SDK's Crestron.SimplSharp namespace (the processor can't be had here).
// Only the members this project calls, each doing its work on this machine. There is no control
// system and no processor: the console command and the MAC address give nothing, so the licence
// check refuses every key.
using System;
using System.Threading;

namespace Crestron.SimplSharp
{
	public class SimplSharpString
	{
		private readonly string value;

		public SimplSharpString(string value)
		{
			this.value = value ?? "";
		}

		public static implicit operator SimplSharpString(string value)
		{
			return new SimplSharpString(value);
		}

		public override string ToString()
		{
			return this.value;
		}
	}

	public static class ErrorLog
	{
		public static void Notice(string message, params object[] args)
		{
			Write("Notice", message, args);
		}

		public static void Warn(string message, params object[] args)
		{
			Write("Warning", message, args);
		}

		public static void Error(string message, params object[] args)
		{
			Write("Error", message, args);
		}

		// Messages carry JSON braces: they are formatted only when arguments are given.
		private static void Write(string level, string message, object[] args)
		{
			Console.Error.WriteLine("{0}: {1}", level, args.Length == 0 ? message : string.Format(message, args));
		}
	}

	public static class CrestronConsole
	{
		public static void PrintLine(string message)
		{
			Console.WriteLine(message);
		}

		// No control system here to answer a console command.
		public static bool SendControlSystemCommand(string command, ref string response)
		{
			return false;
		}
	}

	public static class CrestronEthernetHelper
	{
		public enum ETHERNET_PARAMETER_TO_GET
		{
			GET_MAC_ADDRESS
		}

		// No processor here: no adapter has an address to give.
		public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET parameter, short adapter)
		{
			return string.Empty;
		}
	}

	public delegate void CTimerCallbackFunction(object userSpecific);

	// Calls back once, after its due time.
	public class CTimer
	{
		private readonly Timer timer;

		public CTimer(CTimerCallbackFunction callback, long dueTimeMs)
		{
			this.timer = new Timer(state => callback(null), null, dueTimeMs, Timeout.Infinite);
		}
	}

	// The module only creates one.
	public class CCriticalSection
	{
	}

	public class CEvent
	{
		private readonly ManualResetEvent handle = new ManualResetEvent(false);

		public void Close()
		{
			this.handle.Close();
		}

		public bool Reset()
		{
			return this.handle.Reset();
		}

		public bool Set()
		{
			return this.handle.Set();
		}

		public bool Wait(int timeOutInMs)
		{
			return this.handle.WaitOne(timeOutInMs);
		}
	}

	public class CMutex
	{
		private readonly Mutex mutex = new Mutex();

		public void Close()
		{
			this.mutex.Close();
		}

		public void ReleaseMutex()
		{
			this.mutex.ReleaseMutex();
		}

		public bool WaitForMutex()
		{
			return this.mutex.WaitOne();
		}
	}
}
