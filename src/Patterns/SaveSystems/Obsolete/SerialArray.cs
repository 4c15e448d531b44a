/*
 * Wraps an array of SerialObject so the whole set serializes as one object.
 */
using System;
using UnityEngine;

namespace Patterns.SaveSystems.Obsolete
{
    [Serializable]
    public class SerialArray
    {
        public SerialObject[] SerialObjects;

        public SerialArray(SerialObject[] objects)
        {
            SerialObjects = objects;
        }
    }
}
