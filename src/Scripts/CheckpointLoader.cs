using UnityEngine;
using DAO;
using System;

/// <summary>
/// Class used by the "Checkpoint" and "Loader" scene to select which savegame to load/enter next
/// </summary>
public class CheckpointLoader : MonoBehaviour {
    #region unity_methods
    void Start() {
        SaveGameDataManager.Instance.LoadMostRecentSave(GameSaver.GetSaveGameName(), LoadGame);
    }
    #endregion

    private void LoadGame(bool loaded_ok) {
		if (loaded_ok) {
			try{
				Savegames sg = new Savegames ();
				sg.GetAll ();
				if (sg.Count > 0) {
					// Only the first savegame returned by GetAll is used, and both the save slot
					// and the load slot are pointed at it.
					Savegame si = sg [0];
					Game.slotToSave = (int)si.Id;
					Game.slotToLoad = (int)si.Id;
					Game.currentEngine = null;
					// Two or more unpaid counts send the player to the main scene. Otherwise the
					// count is reset and saved before the house scene loads.
					if (si.Unpayed >= 2) {
						Loader.LoadScene ("main");
					} else {
						si.Unpayed = 0;
						si.Save ();
						//Load house
						Loader.LoadScene ("habitacio_marc_house" + si.House);
					}
				}
			}catch(Exception e){
				Debug.Log ("DEVELOPER INFO Checkpoint Loader -> " + e.Message);
			}
		}
    }
}
