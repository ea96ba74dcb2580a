/*
 * Spawns the main-menu character prefab chosen by channel type; the type comes from
 * force_one_time_channel unless the first save slot's metadata names a type present in characters.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;
using System;
using UnityEngine.Events;

public class MainCharacterSelection : MonoBehaviour {

	[Serializable]
	public class CharacterData{
		public ChannelDAO.ChannelType type;
		public string prefabName;
	}

	public List<CharacterData> characters;
	public ChannelDAO.ChannelType force_one_time_channel;

	void Awake(){
		PlayerPrefsCustom.Initialize (()=>{
			InputEventManager.ConfigureInputFirstExecution ();
		});
		ChannelDAO.ChannelType type = this.force_one_time_channel;
		List<string> slots = SaveGameDataManager.Instance.GetSlots ();
		if (slots.Count > 0) {
			SaveGameDataManager.SaveMetadata metaData = SaveGameDataManager.SaveMetadata.parse (slots [0]);
			// If several entries match, the last one wins; with no match the forced type is kept.
			foreach (CharacterData tmp in this.characters) {
				if (metaData.channel_type == (int)tmp.type) {
					type = tmp.type;
				}
			}
		}
		// Only the first entry with the chosen type is instantiated; if none has it, nothing is
		// spawned.
		foreach (CharacterData tmp in this.characters) {
			if (tmp.type == type) {
				this.applyCustomization (tmp);
				break;
			}
		}
	}

	private void applyCustomization(CharacterData data){
		GameObject mainMenuChar = (GameObject) Resources.Load("MainMenuChars\\"+data.prefabName);
		Instantiate(mainMenuChar, Vector3.zero, Quaternion.identity);
	}
}
