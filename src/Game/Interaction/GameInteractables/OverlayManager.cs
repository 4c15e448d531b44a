/*
 * Flashes a damage overlay whenever the player's damage receiver raises its damage event. If the
 * player object already exists, OnEnable subscribes at once; if not, it registers itself on the
 * player start event and runs again then. OnDisable removes both subscriptions. While a fade is
 * running, its coroutine is held in _damageIndicate, and that handle is what makes later hits wait
 * instead of restarting the flash.
 */
using Patterns.Portable.Singletons;
using Game.DataBase.Classes;
using Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Interaction.GameInteractables
{
    public class OverlayManager : SingletonMono<OverlayManager>
    {
        public Image FadeImage;
        public Image DamageImage;

        private System.Collections.IEnumerator _damageIndicate;

        public Color _color1;
        public Color _color2;

        private void OnEnable()
        {
            if (PlayerObject.HasInstance)
            {
                PlayerObject.Instance.DamageReciever.OnDamageRecived += ListenDamage;
            }
            else
            {
                // Running OnEnable again when the player starts lets the HasInstance branch make
                // the subscription once the instance exists.
                PlayerObject.OnPlayerStart += OnEnable;
            }
        }

        private void OnDisable()
        {
            PlayerObject.OnPlayerStart -= OnEnable;
            
            if (PlayerObject.HasInstance)
            {
                PlayerObject.Instance.DamageReciever.OnDamageRecived -= ListenDamage;
            }

           


            // Clearing the handle lets the first damage event after re-enabling start a new flash.
            _damageIndicate = null;

        }

        void ListenDamage(AttackData attackData, Transform transform1)
        {
            // A hit that arrives while a flash is running is ignored, so the fade is not restarted
            // partway.
            if (_damageIndicate !=null)
            {
                return;
            }

            DamageImage.enabled = true;
            DamageImage.color = _color1;
            
            StartCoroutine(_damageIndicate = DamageCallback());
        }
        
        public System.Collections.IEnumerator DamageCallback()
        {
            // Fades from _color1 to _color2 over two seconds, ignoring time scale and including
            // alpha. The two-second wait that follows lines up with this fade before the image is
            // hidden and the handle is cleared.
            DamageImage.CrossFadeColor(_color2,2,false,true);
            
            yield return new WaitForSeconds(2);
            
            _damageIndicate = null;
            DamageImage.enabled = false;
        }
    }
}
