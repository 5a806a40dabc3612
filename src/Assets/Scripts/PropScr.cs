/*
 * Refreshes the settings panel from shared GD state: one label text and four icons, each icon
 * picked by offsetting a fixed base index in objSprites by a GD value; the ads button is disabled
 * once addOff is 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PropScr : MonoBehaviour
{
    [Header("Not for changing the balance of the game")]
    public GameObject[] objProp;
    public Sprite[] objSprites;

    public void ReloadProp()
    {
        objProp[1].GetComponent<TextMeshProUGUI>().text = GD.someTexts[2];
        // With musOff 0 this picks sprite 4, with 1 sprite 5.
        objProp[2].GetComponent<Image>().sprite = objSprites[4 + GD.musOff];
        objProp[3].GetComponent<Image>().sprite = objSprites[2 + GD.curLang];
        objProp[5].GetComponent<Image>().sprite = objSprites[8 + GD.accelOff];
        objProp[6].GetComponent<Image>().sprite = objSprites[6 + GD.addOff];
        if(GD.addOff == 1)
        {
            objProp[6].GetComponent<Button>().enabled = false;
        }
    }
}
