// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and the project's
// generated GooglePlayTangle/AppleTangle classes: no key exists, so every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class CrossPlatformValidator
	{
		readonly byte[] googlePublicKey;
		readonly byte[] appleRootCert;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			this.googlePublicKey = googlePublicKey;
			this.appleRootCert = appleRootCert;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (string.IsNullOrEmpty(unityIAPReceipt))
			{
				throw new IAPSecurityException("No receipt to validate");
			}
			if ((googlePublicKey == null || googlePublicKey.Length == 0) && (appleRootCert == null || appleRootCert.Length == 0))
			{
				throw new IAPSecurityException("No store key to check the receipt's signature with");
			}
			// Even with a key given, every receipt fails here; Unity's validator checks the
			// signature and returns the parsed receipts.
			throw new IAPSecurityException("The receipt's signature does not match the store key");
		}
	}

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
