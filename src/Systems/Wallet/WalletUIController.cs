using UnityEngine;
using UnityEngine.UI;

namespace Systems.Wallet
{
    /// <summary>
    /// A wallet counter on screen: one currency's name and amount, kept up to date with Wallet.OnCurrencyChanged.
    /// </summary>
    public class WalletUIController : MonoBehaviour
    {
        public string Currency;

        private void OnEnable()
        {
            Wallet.OnCurrencyChanged += Show;
            Show(Currency, Wallet.GetCurrency(Currency));
        }

        private void OnDisable()
        {
            Wallet.OnCurrencyChanged -= Show;
        }

        private void Show(string currency, int amount)
        {
            if (currency == Currency) GetComponent<Text>().text = currency + " " + amount;
        }
    }
}
