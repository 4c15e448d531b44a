/*
 * Game Center sign-in backend for iOS. Connect authenticates the local player asynchronously and
 * sets IsConnected only on success. Initialize just logs the local player's state, and Disconnect
 * does nothing.
 */
using UnityEngine;
using SA.iOS.GameKit;

namespace Services.GooglePlayService
{
    public class IPhoneAuthenticationBehaviour : AbstractAuthenticationBehaviour
    {
        public override bool IsConnected { get; protected set; }

        public override void Connect()
        {

            ISN_GKLocalPlayer.Authenticate((result) => {
                if (result.IsSucceeded)
                {
                    Debug.Log("Authenticate is succeeded!");
                    // Nothing in this class sets IsConnected back to false, so a later failed
                    // attempt leaves an earlier success in place.
                    IsConnected = true;
                }
                else
                {
                    Debug.Log("Authenticate is failed! Error with code: " + result.Error.Code + " and description: " + result.Error.Message);
                }
            });
        }

        public override void Disconnect()
        {
        }

        public override void Initialize()
        {
            var player = ISN_GKLocalPlayer.LocalPlayer;
            Debug.Log("Local Player " + player);

            // LocalPlayer can be null, so Authenticated is read only when a player exists.
            if(player!=null)
            {
                Debug.Log("Local Player Authenticated" + player.Authenticated);
            }
        }
    }
}
