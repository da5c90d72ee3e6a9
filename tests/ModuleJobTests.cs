// Jobs 1 to 5 of ../shared/JOBS.md, through the module as a processor starts it.
using Crestron.Logos.SplusObjects;
using UserModule_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00;
using Xunit;

namespace SonyTvAppLauncher.Tests
{
	public class ModuleJobTests
	{
		[Fact]
		public void FunctionMainRegistersTheModuleInItsTrial()
		{
			UserModuleClass_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00 module = new UserModuleClass_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00("S-1", "1", CrestronStringEncoding.Ascii);
			module.LogosSplusInitialize();
			module.LogosSimplSharpInitialize();
			((StringParameter)module.m_ParameterList[10]).Value = "127.0.0.1";
			((UShortParameter)module.m_ParameterList[11]).Value = 50001;
			((StringParameter)module.m_ParameterList[12]).Value = "not-a-key";
			((StringParameter)module.m_ParameterList[13]).Value = "1234";
			module.FunctionMain(null);

			Assert.Equal(1, module.m_DigitalOutputList[0].Value);
		}
	}
}
