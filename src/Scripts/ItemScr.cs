/*
 * Fills one shop item with the character and bonus pictures picked through persOrder, and with
 * either the selected label or the item's price.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemScr : MonoBehaviour
{
	//children: 0 character picture, 1 bonus picture, 2 price text
	public void ChangeData(int num, ShopScr shop)
	{
		transform.GetChild(0).GetComponent<Image>().sprite = shop.persPics[GD.persOrder[num]];
		transform.GetChild(1).GetComponent<Image>().sprite = shop.bonusPics[GD.persOrder[num]];
		transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = num == GD.curPers ? GD.someTexts[4] : GD.persCosts[num].ToString();
	}
}
