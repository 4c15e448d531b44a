/*
 * Checks purchases with a verification server and grants purchased products. Awake configures the
 * serialized BillingVerificator and listens for its results. AskVerify submits a product id and
 * token; the result then grants the product and raises OnProductVerified, resubmits after a
 * connection failure, or shows an error dialog. Connect queues callbacks until the purchase client
 * reports a connection. ProcessPurcachedProduct maps a store product id to shop rows, activates
 * them and records the transaction in the game database.
 */
using Game.DataBase;
using Game.GameSetups;
using Game.Shop;
using PG.Billing.Verification;
using Patterns.Portable.Singletons;
using SA.Common.Pattern;
using System;
using System.Linq;
using Systems.TimeManager;
using UnityEngine;

namespace Services.Billings
{
    public class BillingManager : SingletonMono<BillingManager>
    {
        private const byte VERIFICATION_ROUNDS = 12;
        private const float VERIFICATION_DELAY = 1f;
        private const float MAX_VERIFICAITON_TIME = 600f;
        private const float SERVER_RECONNECTION_TIME = 60f;
        private const string ADRESS = "203.0.113.10";
        private const int PORT = 8095;
        private const string CERTIFICATE = "Certificates/cert.pfx";
        private const string CERTIFICATE_KEY = "<CERTIFICATE_PASSWORD>";

        [SerializeField] BillingVerificator _verificator;

        protected override void Awake()
        {
            base.Awake();
            // Setup has to run before any AskVerify, since it configures the verificator and
            // attaches the result handler.
            SetupVerificator();
        }

        private void SetupVerificator()
        {
            // Passed in order as retry delay, maximum verification time and server reconnection
            // time.
            var timers = new VerificationTimers(VERIFICATION_DELAY, MAX_VERIFICAITON_TIME, SERVER_RECONNECTION_TIME);
            var connectionInfo = new ConnectionInfo(ADRESS, PORT);
            var storage = new ResourcesCertificateStorage(CERTIFICATE, CERTIFICATE_KEY);
            _verificator.Setup(VERIFICATION_ROUNDS, timers, connectionInfo, storage);
            _verificator.OnVerificationResult += ListenVerificationResult;
        }

        public void AskVerify(string productId, string purchaseToken)
        {
            // Tags the request with the current Google Play account as an in-app purchase from the
            // Google Play store.
            var data = new VerificationData(productId, purchaseToken, GooglePlayManager.Instance.currentAccount,
                PurchaseType.INAPP, StoreType.GooglePlay);
            _verificator.WritePurchaseData(data);
        }

        #region InAppListener  

        public static event Action<IPurchaseData> OnProductVerified;

        private void ListenVerificationResult(VerificationResult result, IPurchaseData data)
        {
            Debug.Log("[BillingManager] Verification Result: " + result);

            switch (result)
            {
                case VerificationResult.Failed:
                    ShowVerificationDialog();
                    break;

                case VerificationResult.ConnectionFailed:
                    // Resubmits the same product id and token, so each ConnectionFailed result
                    // starts another request.
                    AskVerify(data.ProductID, data.Token);
                    break;

                case VerificationResult.Verified:
                    // The product is granted before listeners hear about the verification.
                    ProcessPurcachedProduct(data.ProductID);

                    if (OnProductVerified != null)
                        OnProductVerified(data);
                    break;

                default:
                    // Any other enum value throws.
                    throw new ArgumentOutOfRangeException("result", result, null);
            }
        }

        public void ShowVerificationDialog()
        {
            // Reuses an existing dialog; otherwise the instance is created first and shown from
            // its ready callback.
            if (GameDialog.HasInstance)
            {
                Show(true);
                return;
            }

            GameDialog.CreateInstance(this,
                () =>
            {
                Show(true);
            });
        }

        public void Show(bool state)
        {
            // The texts are set even when state is false, so hiding also rewrites the error
            // message.
            GameDialogUIConroller dialog = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            dialog.SetActive(state);
            dialog.SetError("Payment Verification", "The payment attempt was unsuccessful. Please retry or contact support.");
            dialog.SetCancelText("Close");
        }
        #endregion

        #region Connection
        public static bool IsConected
        {
            get
            {
                Debug.Log("[ShopManager] PurcaseClient: " + UM_InAppPurchaseManager.Client.IsConnected);
                Debug.Log("[ShopManager]  UM_GameServiceManager IsConnected: " + SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate);
                // Both services are logged, but only the purchase client's state decides the
                // result.
                return UM_InAppPurchaseManager.Client.IsConnected;
            }
        }

        private event Action OnConnectCallback;

        /// <summary>
        /// Several calls before the connection arrives all queue their callbacks; a null callback
        /// adds nothing to the event.
        /// </summary>
        public void Connect(Action callback = null)
        {
            if (IsConected)
            {
                Debug.Log("[BillingManager] Already Conected");
                if (callback != null) callback.Invoke();
                return;
            }
            OnConnectCallback += callback;
            UM_InAppPurchaseManager.Client.Connect();
        }
        private void OnEnable()
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnected;
        }

        private void OnDisable()
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnected;
        }



        private void OnBillingConnected(UM_BillingConnectionResult result)
        {
            Debug.Log("[BillingManager] " + (result.isSuccess ? "Connected" : "Failed to connect"));

            if (OnConnectCallback != null)
            {
                // Runs once on success and on failure alike, then empties the queue, so callbacks
                // cannot assume a live connection.
                OnConnectCallback();
                OnConnectCallback = null;
            }
        }

        #endregion

        private void RestorePurchases()
        {
            // Grants each catalogue product the client already reports as purchased, then asks the
            // client to restore purchases.
            foreach (UM_InAppProduct tmp in UM_InAppPurchaseManager.InAppProducts)
            {
                bool purchased = UM_InAppPurchaseManager.Client.IsProductPurchased(tmp);
                if (purchased)
                {
                    Debug.Log("[BillingManager] -> RestorePurchases: " + tmp.id);

                    ProcessPurcachedProduct(tmp.id);
                }
            }
            UM_InAppPurchaseManager.Client.RestorePurchases();
        }

        public void ProcessPurcachedProduct(string productId)
        {
            Debug.Log("[BillingManager] -> ProcessPurcachedProduct " + productId);

            // The store id is matched against InAppIndificator; with no matching pivot nothing is
            // granted or recorded.
            ShopPivot shopList = DataBaseManager.BalanceDataBase.Table<ShopPivot>().FirstOrDefault(x => x.InAppIndificator == productId);

            if (shopList == null)
            {
                Debug.LogError("[BillingManager] ->  Damaged ShopPivot. Not found: " + productId);
                return;
            }

            ShopBalance[] shopBalances = DataBaseManager.BalanceDataBase.GetRecords<ShopBalance, ShopBalance>(x => x.ShopId == shopList.ShopId);

            if (shopBalances == null)
            {
                Debug.LogError("[BillingManager] -> Damaged ShopBalance. Not found. " + shopList.ShopId);
                return;
            }

            // Activates every balance row that shares the pivot's ShopId.
            ShopManager.Activate(shopBalances);

            ShopHistoryData historyData = DataBaseManager.GameDataBase.Table<ShopHistoryData>().FirstOrDefault(x => x.ShopId == shopList.ShopId);

            if (historyData != null)
            {
                // E.g. a third purchase of the same shop entry raises TransactionsCount from 2 to
                // 3 and stamps the current time; a first purchase creates a row with count 1.
                historyData.TransactionsCount++;
                historyData.TransactionTime = TimeManager.CurrentDateTime;
            }
            else { historyData = new ShopHistoryData() { ShopId = shopList.ShopId, TransactionsCount = 1, TransactionTime = TimeManager.CurrentDateTime }; }

            DataBaseManager.GameDataBase.WriteSingle(historyData, true);
        }

    }
}
