/*
 * Database row for a pack whose JsonString holds its item-chance list; pairs parses it with
 * JsonUtility on first read and caches the result.
 */
using System;
using UnityEngine;

namespace Game
{
    public class Pack
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string JsonString { get; set; }
        private PairIntFloatArray _pairs;
        public PairIntFloatArray pairs { get {
                // Parsed once, so later edits to JsonString are not reflected.
                if(_pairs == null)
                {
                    _pairs = JsonUtility.FromJson<PairIntFloatArray>(JsonString);
                }
                return _pairs;
            } }
    }

    [Serializable]
    public class PairIntFloatArray 
    {
        public PairIntFloat[] pairs = new PairIntFloat[] {
            new PairIntFloat() { chance = 0.1f, itemId = 1 },
            new PairIntFloat() { chance = 0.1f, itemId = 1 },
            new PairIntFloat() { chance = 0.1f, itemId = 1 },
            new PairIntFloat() { chance = 0.1f, itemId = 1 },
            new PairIntFloat() { chance = 0.1f, itemId = 1 }
        };

        /// <summary>
        /// [Serializable] lets JsonUtility fill the nested array of item id and chance entries.
        /// </summary>
        [Serializable]
        public class PairIntFloat
        {
            public int itemId;
            public float chance;
        }
    }
}
