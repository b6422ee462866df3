// Stand-in for the Google Analytics plugin (GoogleAnalyticsV4 with its hit builders): records each
// hit in GoogleAnalyticsV4.sent and logs it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static readonly List<string> sent = new List<string>();

	public string bundleIdentifier;
	public string bundleVersion;

	public void OnAwake()
	{
		Record("Start " + bundleIdentifier + " " + bundleVersion);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Record("Event " + builder.category + " / " + builder.action + " / " + builder.label + " / " + builder.value);
	}

	public void LogTransaction(TransactionHitBuilder builder)
	{
		Record("Transaction " + builder.transactionID + " " + builder.affiliation + " " + builder.revenue + " " + builder.currencyCode + " tax " + builder.tax + " shipping " + builder.shipping);
	}

	static void Record(string line)
	{
		sent.Add(line);
		Debug.Log("Google Analytics stand-in: " + line);
	}
}

public class EventHitBuilder
{
	internal string category;
	internal string action;
	internal string label;
	internal long value;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		label = eventLabel;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		value = eventValue;
		return this;
	}
}

public class TransactionHitBuilder
{
	internal string transactionID;
	internal string affiliation;
	internal double revenue;
	internal double tax;
	internal double shipping;
	internal string currencyCode;

	public TransactionHitBuilder SetTransactionID(string id)
	{
		transactionID = id;
		return this;
	}

	public TransactionHitBuilder SetAffiliation(string text)
	{
		affiliation = text;
		return this;
	}

	public TransactionHitBuilder SetRevenue(double amount)
	{
		revenue = amount;
		return this;
	}

	public TransactionHitBuilder SetTax(double amount)
	{
		tax = amount;
		return this;
	}

	public TransactionHitBuilder SetShipping(double amount)
	{
		shipping = amount;
		return this;
	}

	public TransactionHitBuilder SetCurrencyCode(string code)
	{
		currencyCode = code;
		return this;
	}
}
