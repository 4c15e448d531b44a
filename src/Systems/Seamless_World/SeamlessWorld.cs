/*
 * Data row for one world segment, holding its scene name and two vectors parsed from strings.
 * Setting Root or Size parses the text with Patterns.Base.ToVector into IslandRoot or IslandSize.
 * x and z truncate that size to whole numbers.
 */
using UnityEngine;
using System;

namespace Systems.Seamless_World
{
    [Serializable]
    public class SeamlessWorld
    {
		public string _sceneName;
		public string SceneName { get { return _sceneName; } set { _sceneName = value; } }
		public string BundleName { get { return SceneName.ToLower(); } }

		private string _root;
		public string Root { get { return _root; } set { IslandRoot = Patterns.Base.ToVector(value); _root = value; } }
		public Vector3 IslandRoot;

		private string _size;
		public string Size { get { return _size; } set { IslandSize = Patterns.Base.ToVector(value); _size = value; } }
		public Vector3 IslandSize;
		public int x { get { return (int)IslandSize.x;} }
		public int z { get { return (int)IslandSize.z;} }

		public bool IsBundle { get; set;  }		
	}
}
