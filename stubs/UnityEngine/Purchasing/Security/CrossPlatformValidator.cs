// Plain stand-in for the Unity IAP receipt validation (UnityEngine.Purchasing.Security), written from this game's callers.
// It validates nothing: every receipt is refused with IAPSecurityException.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string receipt)
		{
			throw new IAPSecurityException("Receipt validation is not available here");
		}
	}
}
