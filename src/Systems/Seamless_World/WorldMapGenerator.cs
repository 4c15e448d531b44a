/*
 * Holds edit-mode settings for building world map scenes: two inspector toggles, a scene folder,
 * an XML config path under StreamingAssets, a segment scale, a ground height, and lists of
 * segments and scene objects. The class declares fields only and runs no code.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Systems.Seamless_World
{
	[ExecuteInEditMode]
	public class WorldMapGenerator : MonoBehaviour
	{
		#region serialize
		[SerializeField]
		[Tooltip("ISLAND PARTS TO SCENE")]
		private bool generateScenes;

		[Tooltip("FULL ISLAND TO SCENE")]
		[SerializeField]
		private bool CreateScenes;

		public const string PATH = @"Assets/_Scenes/WorldMap/";
		public const string CONFIG_SAVE_PATH = @"Assets/StreamingAssets/globalMap.xml";

		[Header("Not Works")]
		public int segmentScale = 100;
		public float groundZero = -9.99f;

        #endregion

        #region Private Variables

        private List<SeamlessWorld> _worldSegments = new List<SeamlessWorld>();

        #endregion
        

        [SerializeField]
		private List<UnityEngine.GameObject> _woldGameObjects = new List<UnityEngine.GameObject>();
	}
}
