/*
 * Holds the slot machine's prize pool and shows its entries 4 to 7 in four sprites, with
 * animations to open and close the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class JackpotPrizeList : MonoBehaviour
{
    public List<string> prizeList;
    public UISprite[] prizeListSprite;

    void OnDestroy()
    {
        // prizeList is the manager's pool list itself, so this also empties it.
        this.prizeList.Clear();
        this.prizeList = null;

        for (int i = 0; i < this.prizeListSprite.Length; ++i)
            this.prizeListSprite[i] = null;
        this.prizeListSprite = null;
    }

    public void SetPrizeList(List<string> list)
    {

        this.prizeList = list;
        for (int i = 4; i < 8; i++)
        {
            prizeListSprite[i - 4].spriteName = list[i];
        }
    }

    public void ClickPrizeListOpen()
    {
        GetComponent<Animation>().Play("PrizeListAniOpen");
    }

    public void ClickPrizeListClose()
    {
        GetComponent<Animation>().Play("PrizeListAniClose");
    }
}
