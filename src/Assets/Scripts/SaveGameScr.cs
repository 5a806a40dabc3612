/*
 * Persists GD progress and settings to PlayerPrefs and reads them back. SaveGame writes a marker
 * key, then four lists one element per key named "list_index", then single values, and flushes
 * with Save. LoadGame acts only when from is "pref": if the marker holds 1 it rebuilds each list,
 * otherwise it writes the current GD state as the first save.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveGameScr : MonoBehaviour
{
    bool _available;
    bool _initialized;
    bool _inAction;
    public string action;
    int uI, numElem;
    /// <summary>
    /// Marker key; a stored value of 1 means a full save has been written.
    /// </summary>
    string cheackKey = "FlyOrDieSaveData00";

    public void SaveGame(){
        PlayerPrefs.SetInt(cheackKey, 1);
        for (uI = 0; uI < GD.achieveComplete.Count; uI++) {
            PlayerPrefs.SetInt("achieveComplete_" + uI, (int)GD.achieveComplete[uI]);
        }
        for (uI = 0; uI < GD.persCosts.Count; uI++) {
            PlayerPrefs.SetInt("persCosts_" + uI, (int)GD.persCosts[uI]);
        }
        for (uI = 0; uI < GD.useHelp.Count; uI++) {
            PlayerPrefs.SetInt("useHelp_" + uI, (int)GD.useHelp[uI]);
        }
        for (uI = 0; uI < GD.achieveData.Count; uI++) {
            PlayerPrefs.SetInt("achieveData_" + uI, (int)GD.achieveData[uI]);
        }
        PlayerPrefs.SetInt("goldSumm", (int)GD.goldSumm);
        PlayerPrefs.SetInt("pointsRec", (int)GD.pointsRec);
        PlayerPrefs.SetInt("curPers", GD.curPers);
        PlayerPrefs.SetInt("curLang", GD.curLang);
        PlayerPrefs.SetInt("sndOff", GD.sndOff);
        PlayerPrefs.SetInt("musOff", GD.musOff);
        PlayerPrefs.SetInt("accelOff", GD.accelOff);
        PlayerPrefs.SetInt("addOff", GD.addOff);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// With the default argument "cloud" nothing happens; only "pref" reads PlayerPrefs.
    /// </summary>
    public void LoadGame(string from = "cloud"){

        if(from == "pref"){
            if (PlayerPrefs.GetInt(cheackKey) == 1) {
                // The length is taken before the list is replaced, so the current GD list size
                // decides how many keys are read; a list of 5 reads achieveComplete_0 to
                // achieveComplete_4.
                numElem = GD.achieveComplete.Count;
                GD.achieveComplete = new List<long>();
                for (uI = 0; uI < numElem; uI++) {
                    GD.achieveComplete.Add(PlayerPrefs.GetInt("achieveComplete_" + uI));
                }
                numElem = GD.persCosts.Count;
                GD.persCosts = new List<long>();
                for (uI = 0; uI < numElem; uI++) {
                    GD.persCosts.Add(PlayerPrefs.GetInt("persCosts_" + uI));
                }
                numElem = GD.useHelp.Count;
                GD.useHelp = new List<long>();
                for (uI = 0; uI < numElem; uI++) {
                    GD.useHelp.Add(PlayerPrefs.GetInt("useHelp_" + uI));
                }
                numElem = GD.achieveData.Count;
                GD.achieveData = new List<long>();
                for (uI = 0; uI < numElem; uI++) {
                    GD.achieveData.Add(PlayerPrefs.GetInt("achieveData_" + uI));
                }
                GD.goldSumm = PlayerPrefs.GetInt("goldSumm");
                GD.pointsRec = PlayerPrefs.GetInt("pointsRec");
                GD.curPers = PlayerPrefs.GetInt("curPers");
                GD.curLang = PlayerPrefs.GetInt("curLang");
                GD.sndOff = PlayerPrefs.GetInt("sndOff");
                GD.musOff = PlayerPrefs.GetInt("musOff");
                GD.accelOff = PlayerPrefs.GetInt("accelOff");
                GD.addOff = PlayerPrefs.GetInt("addOff");
            }else{
                // No save yet: storing the current in-memory values sets the marker, so the next
                // load reads them back.
                SaveGame();
            }
        }
    }
}
