// Stand-in for the Crestron SDK's Crestron.SimplSharp.Cryptography.MD5 (the processor can't be had here):
// hands on to the framework's MD5.
namespace Crestron.SimplSharp.Cryptography
{
	public class MD5
	{
		private readonly System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

		public static MD5 Create()
		{
			return new MD5();
		}

		public byte[] ComputeHash(byte[] buffer)
		{
			return this.md5.ComputeHash(buffer);
		}
	}
}
