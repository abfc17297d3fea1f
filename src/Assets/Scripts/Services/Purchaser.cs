/*
 * Wraps Unity IAP as a singleton. Shop IAP items are registered as consumables, and every
 * character but the first, plus the premium packs, as non-consumables. Setup, purchase start,
 * success and failure are reported through static events. BuyProductId remembers a purchase source
 * that ProcessPurchase uses when granting a character and then clears. On initialization, owned
 * characters are marked as available armor, and the one in use is selected or its test drive
 * stopped; the controller is static, so Start skips setup once one exists.
 */
using System;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Shop;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Services
{
	public class Purchaser : MonoSingleton<Purchaser>, IStoreListener
	{
		public static event Action<bool> Initialized;
		public static event Action<string> PurchaseStarted;
		public static event Action<Product> PurchaseSucceeded;
		public static event Action<Product, PurchaseFailureReason> PurchaseFailed;
		public static IStoreController StoreController;
		private static IExtensionProvider _storeExtensionProvider;
		/// <summary>
		/// Source given to the last BuyProductId; null when no purchase was started through it
		/// since the last ProcessPurchase.
		/// </summary>
		private static string _inAppSource = null;

		private void Start()
		{
			if (StoreController == null)
			{
				InitializePurchasing();
			}
		}

		public void InitializePurchasing()
		{
			if (IsInitialized())
			{
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (var shopItemDescription in  ShopItems.Data.Where(
				d => d.IsIAP
				))
			{
				builder.AddProduct(shopItemDescription.ProductId, ProductType.Consumable);
			}

			foreach (var characterController in GameSettings.CharactersList.Skip(1))
			{
				builder.AddProduct(characterController.Id, ProductType.NonConsumable);
			}

			foreach (var premiumPackDescription in MonoSingleton<PremiumPackManager>.Instance.PremiumPackDescriptions)
			{
				builder.AddProduct(premiumPackDescription.ProductId, ProductType.NonConsumable);
			}

			// Setup completes asynchronously in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}

		public bool IsInitialized()
		{
			return StoreController != null && _storeExtensionProvider != null;
		}

		public void BuyProductId(string productId, string source = "shop")
		{
			// The source is kept even when the product cannot be bought, and it is read by the
			// next ProcessPurchase.
			_inAppSource = source;
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// An unknown id or unavailable product only logs an error, and no event is raised
				// in that case.
				Product product = StoreController.products.WithID(productId);

				if (product != null)
				{
					if (product.availableToPurchase)
					{
						Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
						PurchaseStarted.SafeInvoke(productId);
						StoreController.InitiatePurchase(product);
					}
					else
					{
						Debug.LogError(string.Format("Unable to purchase product with id '{0}' (product is unavailable for purchase)", productId));
					}
				}
				else
				{
					Debug.LogError(string.Format("Unable to purchase product with id '{0}' (product not found)", productId));
				}
			}
			// Otherwise ...
			else
			{
				Debug.Log("Unable to purchase product (system isn't initialized)");
			}
		}

		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}
			
			// Restore runs only on Apple platforms; its callback only reports that restoring ran,
			// and restored items arrive through ProcessPurchase.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
			    Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");
				
				var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
				
				apple.RestoreTransactions((result) =>
				{
					Debug.Log("RestorePurchases continuing: " + result +
					". If no further messages, no purchases available to restore.");
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");
			StoreController = controller;
			_storeExtensionProvider = extensions;
			
			// CharacterList and AvailableArmors share indexes. An owned character in use becomes
			// the current one, unless a test drive is active, in which case the test drive is
			// stopped instead.
			for (var i = 0; i < MonoSingleton<GameController>.Instance.CharacterList.Length; i++)
			{
				if (GameData.Characters.IsUnlocked(MonoSingleton<GameController>.Instance.CharacterList[i].Id))
				{
					MonoSingleton<GameController>.Instance.AvailableArmors[i] = true;
					if (GameData.Characters.IsInUse(MonoSingleton<GameController>.Instance.CharacterList[i].Id))
					{
						if (GameData.Characters.IsTestDriveActive)
						{
							MonoSingleton<GameController>.Instance.StopTestDrive();
						}
						else
						{
							MonoSingleton<GameController>.Instance.CurCharIndex = i;
						}
					}
				}
			}

			Initialized.SafeInvoke(true);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
			Initialized.SafeInvoke(false);
		}

		/// <summary>
		/// PurchaseSucceeded fires for every product before any granting. For a character product,
		/// an empty source, as with a purchase not begun through BuyProductId such as a restored
		/// one, grants armor with false. With a source set, the character at index 1 opens the
		/// piggy purchase window instead, and any other character is granted with true. Returning
		/// Complete tells Unity IAP the purchase is finished and need not be delivered again.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			PurchaseSucceeded.SafeInvoke(args.purchasedProduct);

			if (args.purchasedProduct.definition.type == ProductType.NonConsumable)
			{
				for (var i = 0; i < MonoSingleton<GameController>.Instance.CharacterList.Length; i++)
				{
					if (args.purchasedProduct.definition.id == MonoSingleton<GameController>.Instance.CharacterList[i].Id)
					{
						if (string.IsNullOrEmpty(_inAppSource))
						{
							MonoSingleton<GameController>.Instance.ItemsManager.GiveArmor(i, false, _inAppSource);
						}
						else if (args.purchasedProduct.definition.id == MonoSingleton<GameController>.Instance.CharacterList[1].Id)
						{
							MonoSingleton<GameController>.Instance.UIController.ShowPiggyPurchaseWindow();
						}
						else
						{
							MonoSingleton<GameController>.Instance.ItemsManager.GiveArmor(i, true, _inAppSource);
						}
					}
				}
			}

			// Cleared so that a later purchase not started through BuyProductId is treated as
			// sourceless.
			_inAppSource = null;
			
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
			PurchaseFailed.SafeInvoke(product, failureReason);
		}
	}
}
