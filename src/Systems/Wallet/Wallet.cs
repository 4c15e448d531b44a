using System;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;

namespace Systems.Wallet
{
    /// <summary>
    /// The player's currencies ("GOLD", "SOFT", "SLOT", ...) by name, kept with the save slot (DataBasePrefs).
    /// </summary>
    public static class Wallet
    {
        private const string PREFIX = "wallet_";

        /// <summary>
        /// Raised with the currency name and its new amount after every change.
        /// </summary>
        public static event Action<string, int> OnCurrencyChanged;

        public static int GetCurrency(string currency)
        {
            return DataBasePrefs.GetKey<int>(PREFIX + currency);
        }

        public static void AddCurrency(string currency, int amount)
        {
            SetCurrency(currency, GetCurrency(currency) + amount);
        }

        /// <summary>
        /// Takes the amount when there is enough of it; returns false and changes nothing otherwise.
        /// </summary>
        public static bool Spend(string currency, int amount)
        {
            var current = GetCurrency(currency);
            if (amount < 0 || current < amount)
            {
                return false;
            }
            SetCurrency(currency, current - amount);
            return true;
        }

        private static void SetCurrency(string currency, int value)
        {
            DataBasePrefs.WriteKey(PREFIX + currency, value);
            OnCurrencyChanged?.Invoke(currency, value);
        }
    }
}
