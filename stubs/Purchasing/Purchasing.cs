// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the products asked for, at a
// fixed price per product; a purchase fails as unpaid (PaymentDeclined) unless a test has called
// TestStore.ApproveNextPurchase(). Restoring transactions finds none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> list;

		internal ProductCollection(List<Product> products)
		{
			list = products;
		}

		public Product[] all
		{
			get { return list.ToArray(); }
		}

		public HashSet<Product> set
		{
			get { return new HashSet<Product>(list); }
		}

		public Product WithID(string id)
		{
			return list.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule first, params StandardPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			TestStore store = new TestStore(listener, builder.products);
			// Initialisation completes before Initialize returns, whereas Unity IAP calls
			// OnInitialized later, once the store has answered.
			listener.OnInitialized(store, store);
		}
	}

	// The stand-in store. Only a test may approve a purchase; the player's purchases are never paid.
	public class TestStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		static readonly decimal[] prices = { 0.99m, 1.99m, 4.99m, 9.99m, 19.99m, 49.99m, 99.99m };
		static bool approveNext;
		static int transactions;
		public static readonly List<string> sent = new List<string>();

		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal TestStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			products = new ProductCollection(definitions.Select((d, i) =>
			{
				decimal price = prices[Math.Min(i, prices.Length - 1)];
				ProductMetadata metadata = new ProductMetadata { localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture), localizedPrice = price, isoCurrencyCode = "USD" };
				return new Product { definition = d, metadata = metadata, availableToPurchase = true };
			}).ToList());
		}

		public static void ApproveNextPurchase()
		{
			approveNext = true;
		}

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
			{
				Debug.Log("IAP stand-in: unknown product " + productId);
				return;
			}
			InitiatePurchase(product);
		}

		public void InitiatePurchase(Product product)
		{
			bool approved = approveNext;
			approveNext = false;
			sent.Add("InitiatePurchase " + product.definition.id + (approved ? " approved" : " declined"));
			Debug.Log("IAP stand-in: " + sent[sent.Count - 1]);
			if (!approved)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			transactions++;
			// Payload is left empty, while a real store puts its own signed receipt there, so
			// nothing in this receipt can be checked.
			product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin-" + transactions + "\",\"ProductId\":\"" + product.definition.id + "\",\"Payload\":\"\"}";
			// The returned PurchaseProcessingResult is ignored; in Unity IAP a Pending result
			// keeps the transaction open until ConfirmPendingPurchase, which this store does not
			// offer.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			callback(false);
		}
	}
}
