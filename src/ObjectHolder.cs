/*
 * Looks up scene objects by string key from an inspector list, copied into a dictionary on the
 * first lookup.
 */
using System.Collections.Generic;

using UnityEngine;


public class ObjectHolder : MonoBehaviour {
	[System.Serializable]
		public class DictionaryEntryGameObject {
		public string key;
		public GameObject gameObject; 
		}

		public List<DictionaryEntryGameObject> GameObjects;

		private Dictionary<string, GameObject> gameObjDict;

	    #region Initialization
	    public void LazyInitDict() {
	        if (gameObjDict == null) {
	            gameObjDict = new Dictionary<string, GameObject>();
	            foreach(DictionaryEntryGameObject entry in GameObjects)
	            {
					// Duplicate keys throw here, and later edits to GameObjects are not seen once
					// the dictionary exists.
					gameObjDict.Add(entry.key, entry.gameObject);
	            }
	        }
	    }
	    #endregion

		public GameObject GetGameObject(string key) {
	        LazyInitDict();

	        GameObject go = null;
	        if (!gameObjDict.TryGetValue(key, out go)) {
	            // A missing key logs and returns null.
	            Debug.Log("Holder does not contain particle system for key: " + key);
	        }

	        return go;
	    }
}
