// Stand-in for the SIMPL+ runtime's Crestron.Logos.SplusObjects namespace (the processor that runs a
// SIMPL program can't be had here): the types and members the compiled module uses, and the host side
// that a SIMPL program has (set a parameter, push a digital input, change a string input, see each
// output change). Handlers run on the caller's thread.
using System;
using System.Collections.Generic;
using Crestron.Logos.SplusLibrary;
using Crestron.SimplSharp;

namespace Crestron.Logos.SplusObjects
{
	public enum CrestronStringEncoding
	{
		Ascii
	}

	public class SplusExecutionContext
	{
		public int SourceCodeLine;
	}

	public abstract class SplusObject
	{
		private readonly string instanceName;

		public readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
		public readonly Dictionary<uint, StringInput> m_StringInputList = new Dictionary<uint, StringInput>();
		public readonly Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
		public readonly Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
		public readonly Dictionary<uint, StringOutput> m_StringOutputList = new Dictionary<uint, StringOutput>();
		public readonly Dictionary<uint, object> m_ParameterList = new Dictionary<uint, object>();
		protected SplusStructureBase NVRAM;

		// Host side: an output and its new value, each time the module sets one.
		public event Action<object, string> OutputChanged;

		protected SplusObject(string instanceName, string referenceId, CrestronStringEncoding encoding)
		{
			this.instanceName = instanceName;
		}

		public abstract void LogosSplusInitialize();

		public abstract void LogosSimplSharpInitialize();

		public abstract object FunctionMain(object obj);

		internal void OnOutputChanged(object output, string value)
		{
			Action<object, string> handler = this.OutputChanged;
			if (handler != null)
			{
				handler(output, value);
			}
		}

		protected SplusExecutionContext SplusThreadStartCode(object eventInfo)
		{
			return new SplusExecutionContext();
		}

		protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode()
		{
			return new SplusExecutionContext();
		}

		protected SplusExecutionContext SplusFunctionMainStartCode()
		{
			return new SplusExecutionContext();
		}

		// The host here runs FunctionMain only once the module is initialised: nothing is left to wait for.
		protected void WaitForInitializationComplete()
		{
		}

		protected void ObjectCatchHandler(Exception e)
		{
			ErrorLog.Error("{0}: {1}", this.instanceName, e);
		}

		protected void ObjectFinallyHandler()
		{
		}

		protected void ObjectFinallyHandler(SignalEventArgs args)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class SplusStructAttribute : Attribute
	{
		public SplusStructAttribute(int size, bool isNvram, bool isArray)
		{
		}
	}

	// The module keeps nothing in NVRAM.
	public class SplusStructureBase
	{
		public SplusStructureBase(SplusObject owner)
		{
		}

		public void PopulateCustomAttributeList(bool value)
		{
		}
	}

	public class SocketInfo
	{
		public bool ResolveHostName = true;

		public SocketInfo(int socketCount, SplusObject owner)
		{
		}
	}

	public static class InitialParametersClass
	{
		public static bool ResolveHostName;
	}

	public class SignalEventArgs : EventArgs
	{
		// 1-based index of the signal in its array.
		public readonly uint ArrayIndex;

		public SignalEventArgs(uint arrayIndex)
		{
			this.ArrayIndex = arrayIndex;
		}
	}

	public class InputChangeHandlerWrapper
	{
		private readonly Func<object, object> handler;

		public InputChangeHandlerWrapper(Func<object, object> handler, bool option)
		{
			this.handler = handler;
		}

		internal void Invoke(SignalEventArgs args)
		{
			this.handler(args);
		}
	}

	public class InOutArray<T>
	{
		private readonly T[] items;

		public InOutArray(int size, SplusObject owner)
		{
			this.items = new T[size];
		}

		public T this[uint index]
		{
			get { return this.items[index - 1]; }
			set { this.items[index - 1] = value; }
		}
	}

	public class DigitalInput
	{
		private readonly uint arrayIndex;

		public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new List<InputChangeHandlerWrapper>();

		public DigitalInput(uint number, SplusObject owner) : this(number, number, owner)
		{
		}

		public DigitalInput(uint number, uint arrayStart, SplusObject owner)
		{
			this.arrayIndex = number - arrayStart + 1;
		}

		// Host side: the input goes high.
		public void Push()
		{
			foreach (InputChangeHandlerWrapper handler in this.OnDigitalPush)
			{
				handler.Invoke(new SignalEventArgs(this.arrayIndex));
			}
		}
	}

	public class StringInput
	{
		private readonly CrestronString value;

		public readonly List<InputChangeHandlerWrapper> OnSerialChange = new List<InputChangeHandlerWrapper>();

		public StringInput(uint number, int maxLength, SplusObject owner)
		{
			this.value = new CrestronString(maxLength, owner);
		}

		// Host side: a new value arrives.
		public void Change(string text)
		{
			this.value.UpdateValue(text);
			foreach (InputChangeHandlerWrapper handler in this.OnSerialChange)
			{
				handler.Invoke(new SignalEventArgs(1));
			}
		}

		public override string ToString()
		{
			return this.value.ToString();
		}
	}

	public class OutputSignal<T>
	{
		private readonly SplusObject owner;
		private T value;

		public readonly uint Number;

		public OutputSignal(uint number, SplusObject owner)
		{
			this.Number = number;
			this.owner = owner;
		}

		public T Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
				this.owner.OnOutputChanged(this, Convert.ToString(value));
			}
		}
	}

	public class DigitalOutput : OutputSignal<ushort>
	{
		public DigitalOutput(uint number, SplusObject owner) : base(number, owner)
		{
		}
	}

	public class AnalogOutput : OutputSignal<ushort>
	{
		public AnalogOutput(uint number, SplusObject owner) : base(number, owner)
		{
		}
	}

	public class StringOutput : OutputSignal<string>
	{
		public StringOutput(uint number, SplusObject owner) : base(number, owner)
		{
		}

		public void UpdateValue(string text)
		{
			this.Value = text;
		}

		public void UpdateValue(CrestronString text)
		{
			this.Value = text.ToString();
		}
	}

	public class StringParameter
	{
		public string Value = "";

		public StringParameter(uint number, SplusObject owner)
		{
		}

		public SimplSharpString ToSimplSharpString()
		{
			return new SimplSharpString(this.Value);
		}
	}

	public class UShortParameter
	{
		public ushort Value;

		public UShortParameter(uint number, SplusObject owner)
		{
		}
	}
}
