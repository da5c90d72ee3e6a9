// Stand-in for the SIMPL+ runtime's Crestron.Logos.SplusLibrary namespace (the processor that runs a
// SIMPL program can't be had here): the functions and the string type the compiled module uses.
using System.Threading.Tasks;
using Crestron.Logos.SplusObjects;

namespace Crestron.Logos.SplusLibrary
{
	public static class Functions
	{
		public static bool TestForTrue(int value)
		{
			return value != 0;
		}

		public static int BoolToInt(bool value)
		{
			return value ? 1 : 0;
		}

		public static int GetLastModifiedArrayIndex(SignalEventArgs args)
		{
			return (int)args.ArrayIndex;
		}

		// High now, low after the given time in hundredths of a second.
		public static void Pulse(int hundredths, DigitalOutput output)
		{
			output.Value = 1;
			Task.Delay(hundredths * 10).ContinueWith(task => output.Value = 0);
		}
	}

	// Keeps at most its declared length.
	public class CrestronString
	{
		private readonly int maxLength;
		private string value = "";

		public CrestronString(int maxLength, SplusObject owner)
		{
			this.maxLength = maxLength;
		}

		public void UpdateValue(string text)
		{
			this.value = text.Length > this.maxLength ? text.Substring(0, this.maxLength) : text;
		}

		public override string ToString()
		{
			return this.value;
		}
	}
}
