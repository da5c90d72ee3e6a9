// The host's part of a Crestron processor, and no more: it creates the module, initialises it,
// sets its parameters, runs FunctionMain, then takes one signal a line from stdin and prints each
// output as it changes, by the module's own signal names.
// Usage: SonyTvAppLauncher.Example TVADDRESS TVPORT LICENCEKEY PRESHAREDKEY
// Input lines: GETAPPS, TERMINATEAPPS, SETAPP n, SETCUSTOMAPPURI$ text
using System;
using Crestron.Logos.SplusObjects;
using UserModule_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00;

namespace SonyTvAppLauncher.Example
{
	public static class Host
	{
		public static void Main(string[] args)
		{
			SplusObject module = Start(args[0], ushort.Parse(args[1]), args[2], args[3], Console.WriteLine);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Send(module, line.Trim()))
				{
					Console.WriteLine("Unknown signal: {0}", line);
				}
			}
		}

		public static SplusObject Start(string address, ushort port, string licence, string psk, Action<string> print)
		{
			SplusObject module = new UserModuleClass_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00("S-1", "1", CrestronStringEncoding.Ascii);
			module.OutputChanged += (output, value) => print(NameOf(output) + " = " + value);
			module.LogosSplusInitialize();
			module.LogosSimplSharpInitialize();
			((StringParameter)module.m_ParameterList[10]).Value = address;
			((UShortParameter)module.m_ParameterList[11]).Value = port;
			((StringParameter)module.m_ParameterList[12]).Value = licence;
			((StringParameter)module.m_ParameterList[13]).Value = psk;
			module.FunctionMain(null);
			return module;
		}

		public static bool Send(SplusObject module, string line)
		{
			string[] words = line.Split(new[] { ' ' }, 2);
			string text = words.Length == 2 ? words[1] : "";
			uint index;
			DigitalInput setApp;
			switch (words[0])
			{
				case "TERMINATEAPPS":
					module.m_DigitalInputList[0].Push();
					return true;
				case "GETAPPS":
					module.m_DigitalInputList[1].Push();
					return true;
				case "SETAPP":
					// SETAPP[n] is digital input n + 1.
					if (!uint.TryParse(text, out index) || index == 0 || !module.m_DigitalInputList.TryGetValue(index + 1, out setApp))
					{
						return false;
					}
					setApp.Push();
					return true;
				case "SETCUSTOMAPPURI$":
					module.m_StringInputList[0].Change(text);
					return true;
			}
			return false;
		}

		// The module's outputs by number: digital 0 to 2; analog 0; serial 1, 2 to 51 and 52 to 101.
		private static string NameOf(object output)
		{
			DigitalOutput digital = output as DigitalOutput;
			if (digital != null)
			{
				return new[] { "ISREGISTERED", "REQUESTOK", "REQUESTFAILED" }[digital.Number];
			}
			if (output is AnalogOutput)
			{
				return "APPCOUNT#";
			}
			uint number = ((StringOutput)output).Number;
			if (number == 1)
			{
				return "REQUESTFEEDBACK$";
			}
			return number < 52 ? string.Format("APPTITLE$[{0}]", number - 1) : string.Format("APPICONURI$[{0}]", number - 51);
		}
	}
}
