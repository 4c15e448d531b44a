/*
 * Declares a spear behaviour that adds nothing to AttackBehaviour.
 */
using UnityEngine;

namespace Game.Character.PlayerAttack.Oblolete
{
    public class SpearAttack : AttackBehaviour 
    {
        
    }
}
