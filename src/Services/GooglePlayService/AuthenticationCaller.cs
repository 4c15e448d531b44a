/*
 * Starts sign-in in Start when ConnectOnStart is set, using the authentication backend of the
 * manager this module belongs to.
 */
using Patterns.Modularity;
using UnityEngine;
using Services.GooglePlayService;

namespace Services.GooglePlayService
{
    public class AuthenticationCaller : MonoModule<AuthenticationManager>
    {
        public bool ConnectOnStart = false;
        void Start()
        {
            if (ConnectOnStart)
                Entity.Behaviour.Connect();
        }
    }
}
