using System;
using SmartLocalization;

namespace Plugins.SmartLocalization
{
    /// <summary>
    /// The game's lookups into the localization table: keys are a category prefix followed by the
    /// name ("Shop." + "Coins" gives "Shop.Coins"). A missing entry gives the name itself, except
    /// for tips, which give an empty string.
    /// </summary>
    public static class LocalizationManager
    {
        private const string ITEMS_CATEGORY = "Items.";
        private const string TIPS_CATEGORY = "Tips.";
        private const string QUEST_NOTIFICATION_CATEGORY = "Quests.Notification.";
        private const string DIALOGUE_CATEGORY = "Dialogue.";

        /// <summary>
        /// Raised with the new language code when the language changes.
        /// </summary>
        public static event Action<string> OnLocalizationChanged;

        public static string GetValueWithinCategory(string category, string name)
        {
            var value = Find(category, name);
            return value ?? name;
        }

        public static string GetItemName(string name)
        {
            return GetValueWithinCategory(ITEMS_CATEGORY, name);
        }

        public static string GetTip(string message)
        {
            return Find(TIPS_CATEGORY, message) ?? string.Empty;
        }

        public static string GetQuestNotification(string name)
        {
            return GetValueWithinCategory(QUEST_NOTIFICATION_CATEGORY, name);
        }

        public static string GetDialogueLane(string name)
        {
            return GetValueWithinCategory(DIALOGUE_CATEGORY, name);
        }

        private static string Find(string category, string name)
        {
            if (string.IsNullOrEmpty(name) || LanguageManager.Instance == null)
            {
                return null;
            }
            var value = LanguageManager.Instance.GetTextValue(category + name);
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
