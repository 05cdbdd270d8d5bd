// Plain stand-in for the Unity IAP receipt validation (UnityEngine.Purchasing.Security), written from this game's callers.
// The store key classes hold no key here.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
