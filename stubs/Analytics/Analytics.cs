// Stand-in for Unity Analytics (UnityEngine.Analytics): records what it is sent in Analytics.sent
// and logs it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<string> sent = new List<string>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Record("CustomEvent " + customEventName + " " + (eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Record("Transaction " + productId + " " + amount + " " + currency);
		}

		static void Record(string line)
		{
			sent.Add(line);
			Debug.Log("Unity Analytics stand-in: " + line);
		}
	}
}
