/*
 * Runs a horizontal, snapping item carousel on a ScrollRect. CreateShop must run first: it lays
 * out the children of itemCont side by side in screen pixels, sizes the content, derives movePer
 * and gives each item its index. The arrow buttons and MoveToClosestItem only set targetShopItem
 * and scrollTargetPos, while UpdateShop moves the scroll position toward that target by
 * scrollSpeed * Time.deltaTime per call and toggles the arrows. Whenever the scroll moves,
 * ScrollChangeValue records the direction and rescales items so the one nearest the screen centre
 * is largest.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class ShopScr : MonoBehaviour
{
    [Header("Not for changing the balance of the game")]
    public GameObject itemPref, lArrow, rArrow, itemCont, backBut;
    public Sprite[] persPics;
    public Sprite[] bonusPics;
    private ScrollRect shopScrollRect;
    private Transform item;
    /// <summary>
    /// Normalized scroll distance between neighbouring items, 1/(count-1); 5 items give 0.25, so
    /// item 2 rests at 0.5.
    /// </summary>
    private float movePer;
    /// <summary>
    /// The item the view rests on; while targetShopItem differs from it, UpdateShop keeps moving.
    /// </summary>
    private int curShopItem;
    private int targetShopItem;
    private int numItems;
    private float scrollTargetPos, scrollLastPosition, scrollMoveDir;
    private float scrollSpeed = 1;
    private float canvCoefY;

    public void UpdateShop(){
        if(targetShopItem > curShopItem){
            // The final step snaps exactly onto scrollTargetPos and ends the move, so the position
            // never overshoots.
            if(shopScrollRect.horizontalNormalizedPosition + scrollSpeed * Time.deltaTime >= scrollTargetPos){
                shopScrollRect.horizontalNormalizedPosition = scrollTargetPos;
                curShopItem = targetShopItem;
            }else{
                shopScrollRect.horizontalNormalizedPosition += scrollSpeed * Time.deltaTime;
            }
        }else if(targetShopItem < curShopItem){
            if(shopScrollRect.horizontalNormalizedPosition - scrollSpeed * Time.deltaTime <= scrollTargetPos){
                shopScrollRect.horizontalNormalizedPosition = scrollTargetPos;
                curShopItem = targetShopItem;
            }else{
                shopScrollRect.horizontalNormalizedPosition -= scrollSpeed * Time.deltaTime;
            }
        }

        // An arrow shows only while scrolling is enabled and a neighbour exists on that side.
        if(shopScrollRect.enabled){
            if(targetShopItem <= 0 && lArrow.activeSelf){
                lArrow.SetActive(false);
            }else if(targetShopItem > 0 && !lArrow.activeSelf){
                lArrow.SetActive(true);
            }
            if(targetShopItem >= numItems - 1 && rArrow.activeSelf){
                rArrow.SetActive(false);
            }else if(targetShopItem < numItems - 1 && !rArrow.activeSelf){
                rArrow.SetActive(true);
            }
        }else if(rArrow.activeSelf || lArrow.activeSelf){
            lArrow.SetActive(false);
            rArrow.SetActive(false);
        }
    }

    public void CreateShop(float cc){
        int uI;

        canvCoefY = cc;
        // Item width in screen pixels: design width times scale times the canvas factor cc.
        float itemWidth = itemPref.GetComponent<RectTransform>().sizeDelta.x * itemPref.GetComponent<RectTransform>().localScale.x * canvCoefY;
        // Left margin that centres the first item; with sW 1080 and width 400 it is 340.
        float posX = (GD.sW - itemWidth)/ 2;
        float itemSpace = 0;
        float fullWidth = 0;
        shopScrollRect = this.GetComponent<ScrollRect>();
        shopScrollRect.onValueChanged.AddListener(ScrollChangeValue);
        numItems = itemCont.transform.childCount;
        for(uI = 0; uI < numItems; uI++){
            item = itemCont.transform.GetChild(uI);
            // itemSpace is 0, so centres are one width apart, the first at exactly sW/2.
            float itemPos = posX + itemWidth / 2 + (itemSpace + itemWidth) * uI;
            item.position = new Vector2(itemPos, item.position.y);
            if(uI == itemCont.transform.childCount - 1){
                // Content width, converted back to canvas units, keeps a posX margin after the
                // last item so it too can reach the centre.
                fullWidth = (item.position.x + itemWidth / 2 + posX) / canvCoefY;
            }
            // Scale falls with distance from the screen centre: 1.2 at the centre, 0.8 once an
            // item is a full screen width away.
            float scaleAdd = Mathf.Abs(GD.sW/2 - itemCont.transform.GetChild(uI).position.x) / GD.sW;
            if(scaleAdd > 1){
               scaleAdd = 1;
            }
            itemCont.transform.GetChild(uI).localScale = new Vector2(1.2f - 0.4f * scaleAdd, 1.2f - 0.4f * scaleAdd);
            item.GetComponent<ItemScr>().ChangeData(uI, this);
        }
        itemCont.GetComponent<RectTransform>().sizeDelta = new Vector2(fullWidth, itemCont.GetComponent<RectTransform>().sizeDelta.y);
        movePer = fullWidth / (itemCont.transform.childCount - 1) / fullWidth;
    }

    public void ReloadShopTexts(){
        int uI;
        numItems = itemCont.transform.childCount;
        for(uI = 0; uI < numItems; uI++){
            item = itemCont.transform.GetChild(uI);
            item.GetComponent<ItemScr>().ChangeData(uI, this);
        }
        // The back button label is the text on its first child.
        backBut.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[3];
    }

    /// <summary>
    /// The arrows step only from the resting item and only if a neighbour exists, playing sound 29.
    /// </summary>
    public void MoveLeft(){
        if(curShopItem > 0){
            targetShopItem = curShopItem - 1;
            scrollTargetPos = movePer * targetShopItem;
            Camera.main.GetComponent<Audio>().PlaySnd(29, false);
        }
    }
    public void MoveRight(){
        if(curShopItem < numItems - 1){
            targetShopItem = curShopItem + 1;
            scrollTargetPos = movePer * targetShopItem;
            Camera.main.GetComponent<Audio>().PlaySnd(29, false);
        }
    }
    void ScrollChangeValue(Vector2 value)
    {
        ///Обработка изменения размера айтема
        if(scrollLastPosition > shopScrollRect.horizontalNormalizedPosition){
            scrollMoveDir = -1;
        }else if(scrollLastPosition < shopScrollRect.horizontalNormalizedPosition){
           scrollMoveDir = 1;
        }else{
            scrollMoveDir = 0;
        }
        // The direction is taken from the change since the previous callback and later tells
        // MoveToClosestItem which way to snap.
        scrollLastPosition = shopScrollRect.horizontalNormalizedPosition;


        int uI;
        for(uI = 0; uI < numItems; uI++){
            float scaleAdd = Mathf.Abs(GD.sW/2 - itemCont.transform.GetChild(uI).position.x) / GD.sW;
            if(scaleAdd > 1){
               scaleAdd = 1;
            }
            itemCont.transform.GetChild(uI).localScale = new Vector2(1.2f - 0.4f * scaleAdd, 1.2f - 0.4f * scaleAdd);
        }
    }
    /// <summary>
    /// Snaps toward the drag direction: moving right picks the first item at or past the current
    /// position. With movePer 0.25 and position 0.6, calcPer reaches 0.75 and the target is 3. With
    /// no movement the target is unchanged.
    /// </summary>
    public void MoveToClosestItem(){
        float calcPer;
        if(scrollMoveDir == 1){
            calcPer = 0;
            targetShopItem = 0;
            while(shopScrollRect.horizontalNormalizedPosition > calcPer){
                targetShopItem++;
                calcPer += movePer;
            }
            if(targetShopItem > numItems - 1){
                targetShopItem = numItems - 1;
                // curShopItem is put one past the target so UpdateShop scrolls left back to it;
                // otherwise it is one before, so it scrolls right.
                curShopItem = targetShopItem + 1;
            }else{
                curShopItem = targetShopItem - 1;
            }
        }else if(scrollMoveDir == -1){
            calcPer = 1;
            targetShopItem = numItems - 1;
            while(shopScrollRect.horizontalNormalizedPosition < calcPer){
                targetShopItem--;
                calcPer -= movePer;
            }
            if(targetShopItem < 0){
                targetShopItem = 0;
                // -1 keeps the target above curShopItem, so UpdateShop scrolls right onto item 0.
                curShopItem = -1;
            }else{
                curShopItem = targetShopItem + 1;
            }
        }
        scrollTargetPos = movePer * targetShopItem;
        Camera.main.GetComponent<Audio>().PlaySnd(29, false);
    }
}
