/*
 * Keeps the player's display name in PlayerPrefs under NAME_KEY and mirrors every saved name to
 * cloud storage through CloudServicesManager. On enable it fills the input field with the stored
 * name, or with a generated one, and saves that name. It then listens for Google Play connection
 * and player data. Check validates edited text before SetName stores it, and a rejected entry
 * reloads the cloud copy into the field.
 */
using Services.GooglePlayService;
using UnityEngine;
using UnityEngine.UI;
using System;
using Patterns.Portable.Singletons;

namespace Game.Character
{
    public class PlayerNameManager : MonoBehaviour
    {
        public const string DEFAULT_PLAYER_NAME = "Player";
        public const string NAME_KEY = "PLAYER_NAME";
        public InputField InputField;

        private void OnEnable()
        {
            SetDefaults();
            GoogleServicesManager.OnConnect += ListenGooglePlayServiciesConnect;
            GooglePlayManager.OnPlayerDataRecived += ListenPlayer;
        }
        private void OnDisable()
        {
            GoogleServicesManager.OnConnect -= ListenGooglePlayServiciesConnect;
            GooglePlayManager.OnPlayerDataRecived -= ListenPlayer;
        }
        /// <summary>
        /// Adopts the Google Play name only while NAME_KEY is missing; SetDefaults writes that key
        /// on every enable.
        /// </summary>
        void ListenPlayer(GooglePlayerTemplate obj)
        {
            if (!PlayerPrefs.HasKey(NAME_KEY))
                SetName(obj.name);
        }
        public string GetPreseted()
        {
            // Random.Range with ints excludes the upper bound, so a new default runs from
            // Player100000 to Player999998.
            return PlayerPrefs.GetString(NAME_KEY, (DEFAULT_PLAYER_NAME + UnityEngine.Random.Range(100000, 999999)));
        }
        void SetDefaults()
        {
            string n = GetPreseted();
            InputField.text = n;
            SetName(n);
        }

        private void ListenGooglePlayServiciesConnect(bool state)
        {
            if (PlayerPrefs.HasKey(NAME_KEY))
                InputField.text = PlayerPrefs.GetString(NAME_KEY);
        }

        void Load()
        {
            AutoMonoSingleton<CloudServicesManager>.Instance.LoadData(NAME_KEY, LoadResult);
        }
        void LoadResult(GP_Snapshot result)
        {
            if (result != null)
                InputField.text = result.meta.Title;
            else
                InputField.text = "BAD CONNECTION";
        }
        /// <summary>
        /// Reads the passed field but writes messages to InputField. It accepts at most 12 letters
        /// or digits: "Archer7" passes, while "Archer 7" fails on the space. An empty text skips
        /// the loop and is saved as is.
        /// </summary>
        public void Check(InputField inputField)
        {
            string res = inputField.text;
            for (int i = 0; i < inputField.text.Length; i++)
            {
                if (!Char.IsLetterOrDigit(inputField.text, i) || res.Length > 12)
                {
                    InputField.text = "WRONG INPUT";
                    Debug.Log("Wrong Name");
                    // The cloud load's result later replaces WRONG INPUT, or shows BAD CONNECTION
                    // when the result is null.
                    Load();
                    return;
                }
            }
            SetName(res);
        }
        public void SetName(string name)
        {
            PlayerPrefs.SetString(NAME_KEY, name);
            AutoMonoSingleton<CloudServicesManager>.Instance.SaveData(NAME_KEY, System.Text.Encoding.Default.GetBytes(name));
        }
    }
}
