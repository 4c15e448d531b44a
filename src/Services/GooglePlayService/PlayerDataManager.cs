/*
 * Loads the signed-in player's profile from the Android games service and keeps it in static
 * fields that other components read. While enabled, it listens for the authentication result, and
 * on success it requests the current player and raises OnPlayerRecieved. Connect can also be
 * called directly with any callback, and it always updates the shared Player field as well.
 */
using SA.Android.GMS.Common;
using SA.Android.GMS.Games;
using System;
using UnityEngine;

namespace Services.GooglePlayService
{
    public class PlayerDataManager : MonoBehaviour
    {
        public static Sprite PlayerIcon;
        public static AN_Player Player;

        public static event Action<AN_Player> OnPlayerRecieved;

        private void OnEnable()
        {
            AbstractAuthenticationBehaviour.OnConnectResult += RetrievePlayerDetails;
        }

        private void OnDisable()
        {
            AbstractAuthenticationBehaviour.OnConnectResult -= RetrievePlayerDetails;
        }

        public void RetrievePlayerDetails(bool state)
        {
            if (!state) return;

            // The event itself is the callback, so with no subscribers it is null and Connect only
            // stores the player.
            Connect(OnPlayerRecieved);
        }

        public static void Connect(Action<AN_Player> callback)
        {
            var client = AN_Games.GetPlayersClient();

            client.GetCurrentPlayer(result =>
            {
                if (result.IsSucceeded)
                {
                    AN_Player player = result.Data;
                    // The callback runs before Player is assigned, so a handler that reads
                    // PlayerDataManager.Player still sees the previous value.
                    callback?.Invoke(player);
                    Player = player;
                }
                else
                {
                    // A failed load clears the cached player, so later readers treat the player as
                    // not loaded.
                    Player = null;
                    Debug.Log("Failed to load Current Player " + result.Error.FullMessage);
                }
            });
        }

        public static void LoadIcon(AN_Player player, Action<Sprite> callback)
        {
            if (player == null) return;
            
            var data = Array.Empty<byte>();
        }

        public static Sprite ConvertToSprite(byte[] data)
        {
            // The 1x1 size is only a starting size, because LoadImage resizes the texture to the
            // decoded image.
            var texture = new Texture2D(1, 1);
            ImageConversion.LoadImage(texture, data);
            return texture.ToSprite();
        }
    }
}
