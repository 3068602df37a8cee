/*
 * Sets up Unity IAP with three products, starts purchases and restores, and receives the store
 * callbacks as an IStoreListener. The controller and extension provider are static, so Start
 * initializes purchasing only while they are unset and keeps one persistent instance.
 * UnityPurchasing.Initialize later calls either OnInitialized or OnInitializeFailed. Until
 * OnInitialized stores both references, every buy or restore request logs a failure and returns.
 * ProcessPurchase matches the product id and marks every purchase Complete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static, so the store connection is shared across instances and scene loads.
        /// </summary>
        private static IStoreController m_StoreController;       
        private static IExtensionProvider m_StoreExtensionProvider; 

        /// <summary>
        /// Cross-store product ids used when building the catalog and when matching purchases.
        /// </summary>
        public static string kProductIDConsumable =   "consumable";
        public static string kProductIDNonConsumable =    "nonconsumable";
        public static string kProductIDSubscription =  "subscription"; 

        /// <summary>
        /// Store-specific ids that map to the subscription product.
        /// </summary>
        private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";
        private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 

        public static Purchaser instance;

        void Start()
        {
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }

            // A duplicate destroys only its own component; its GameObject is still marked to
            // persist.
            if (instance == null)
                    instance = this;
                else if (instance != this)
                    Destroy(this);
                DontDestroyOnLoad(gameObject);
        }


        public void InitializePurchasing() 
        {
            if (IsInitialized())
            {
                return;
            }

            // Registers the products with StandardPurchasingModule; the IDs object maps the shared
            // subscription id to each store's own id.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
            builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

            builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
                { kProductNameAppleSubscription, AppleAppStore.Name },
                { kProductNameGooglePlaySubscription, GooglePlay.Name },
            });

            // Initialization is asynchronous; IsInitialized stays false until OnInitialized runs.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            // Both references are assigned together in OnInitialized.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable()
        {
            BuyProductID(kProductIDConsumable);
        }


        public void BuyNonConsumable()
        {
            BuyProductID(kProductIDNonConsumable);
        }


        public void BuySubscription()
        {
            BuyProductID(kProductIDSubscription);
        }


        void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                // WithID returns null for an id the catalog lacks. availableToPurchase is false
                // when the store has not confirmed the product.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The purchase completes asynchronously, in ProcessPurchase or
                    // OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }
            
            // Only Apple platforms take an explicit restore here; every other platform logs a
            // failure.
            if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // The callback's flag reports only whether the restore ran; restored transactions
                // are delivered through ProcessPurchase.
                apple.RestoreTransactions((bool result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Storing both references here is what makes IsInitialized true; the loop only logs
            // each product's localized metadata.
            Debug.Log("OnInitialized: PASS");

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            foreach(Product product in m_StoreController.products.all)
            {
                Debug.Log(product.metadata.localizedTitle);
                Debug.Log(product.metadata.localizedDescription);
                Debug.Log(product.metadata.localizedPriceString);
            }

        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // The references stay null, so later buy and restore calls keep failing.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Ordinal comparison requires an exact, case-sensitive id match.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                Debug.Log("Purchased consumable");
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "coins_pack1", StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                Debug.Log("Purchased Coins");
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }

            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {                
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else 
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Returning Complete for every id, recognized or not, tells Unity IAP the transaction
            // is finished and need not be delivered again.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Logs the store-specific id together with the reason the store gave.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
