/*
 * Dresses and shows a character built from tk2d sprites: a base body with two hands, four coloured
 * tail particle systems of which one is shown, and costume layers for body, head and accessory,
 * the accessory having a second piece. ChangeCharacter swaps the base sprites and picks the tail.
 * The EquipItem overloads take shop entries (ItemInfo) and the EquipItemGame overloads take
 * ItemEquipInfo data; both set a layer's sprite, sorting order and position. In single play Start
 * dresses the character from GameManager's chosen items, and ShowCharacter is a coroutine that
 * fades everything in from transparent.
 */
using UnityEngine;
using System.Collections;

public class Char_Info : MonoBehaviour {

	public ParticleSystem tail_blue;
	public ParticleSystem tail_yellow;
	public ParticleSystem tail_pink;
	public ParticleSystem tail_white;
	
	public tk2dSprite o_body;
	public tk2dSprite o_hand1;
	public tk2dSprite o_hand2;
	
	public tk2dSprite body;
	public tk2dSprite head;
	public tk2dSprite acce;
	public tk2dSprite acce2;
	
	
	void Start()
	{
		// In any other game state the character is not dressed from here on start.
		if(GamePlay.GameManager.CurGameState == GameState.SinglePlay)
			EquipCostumes();
	}	

	void OnDestroy()
	{
		tail_blue = null;
		tail_yellow = null;
		tail_pink = null;
		tail_white = null;
		
		o_body = null;
		o_hand1 = null;
		o_hand2 = null;
		
		body = null;
		head = null;
		acce = null;
		acce2 = null;
	}
	
	public IEnumerator ShowCharacter()
	{
		Color tmpColor = Color.white;
		
		tmpColor.a = 0f;
		
		while(true)
		{
			// Yields before the first update, so alpha rises by one frame's delta per frame; at 60
			// fps about 60 frames pass before it exceeds 0.99, roughly one second. The last step
			// can push alpha slightly above 1.
			yield return 0;
			
			tmpColor.a += Time.deltaTime;
			
			o_body.color = tmpColor;
			o_hand1.color = tmpColor;
			o_hand2.color = tmpColor;
			
			body.color = tmpColor;
			head.color = tmpColor;
			acce.color = tmpColor;
			acce2.color = tmpColor;
			
			// A particle system's start colour only applies to particles emitted from now on;
			// particles already alive keep their colour.
			tail_blue.startColor = tmpColor;
			tail_yellow.startColor = tmpColor;
			tail_pink.startColor = tmpColor;
			tail_white.startColor = tmpColor;
			
			if(tmpColor.a > 0.99f)
				break;
		}
	}
	
	
	public void EquipCostumes()
	{
		if(GamePlay.GameManager.itemHead != null)
			EquipItemGame(GamePlay.GameManager.itemHead);
		if(GamePlay.GameManager.itemBody != null)
			EquipItemGame(GamePlay.GameManager.itemBody);
		if(GamePlay.GameManager.itemAcce != null)
			EquipItemGame(GamePlay.GameManager.itemAcce);

		// Runs after the equips because EquipItemGame sets each layer's SortingOrder to the item
		// depth; the +50 then lifts the whole character, base sprites included. This overload
		// returns only active children, so a second piece that is switched off is not shifted, and
		// calling the method twice adds 100.
		tk2dSprite[] tmpSprites = transform.GetComponentsInChildren<tk2dSprite>();
		
		foreach(tk2dSprite tmpSprite in tmpSprites)
			tmpSprite.SortingOrder += 50;
	}
	
	public void EquipCostumes(int head, int body, int acce)
	{
		// A rare id of 100 or more is folded to its row after the normal sets, as ShopManager does;
		// for example, with ItemCount_Normal at 13, id 101 gives row 14.
		head = head >= 100 ? head - (100 - GameData.ItemCount_Normal) : head;
		body = body >= 100 ? body - (100 - GameData.ItemCount_Normal) : body;
		acce = acce >= 100 ? acce - (100 - GameData.ItemCount_Normal) : acce;

		// -1 means nothing in that slot and passes the fold unchanged; in a row, column 0 is the
		// body item, 1 the head and 2 the accessory.
		if(body != -1)
		{
			EquipItemGame(GameData.itemEquipInfo[body][0]);
		}

		if(head != -1)
		{
			EquipItemGame(GameData.itemEquipInfo[head][1]);
		}

		if(acce != -1)
		{
			EquipItemGame(GameData.itemEquipInfo[acce][2]);
		}
		
	}
	
	public void ChangeCharacter(int index)
	{
		// Only 1 to 4 are handled; any other index leaves the sprites as they are and, through
		// ChangeTail, the tails too.
		switch (index) 
		{
		case 1 :
			o_body.SetSprite("1");
			o_hand1.SetSprite("1a2");
			o_hand2.SetSprite("1a");
			break;
		case 2 :
			o_body.SetSprite("2");
			o_hand1.SetSprite("2a2");
			o_hand2.SetSprite("2a");
			break;
		case 3 :
			o_body.SetSprite("3");
			o_hand1.SetSprite("3a2");
			o_hand2.SetSprite("3a");
			break;
		case 4 :
			o_body.SetSprite("4");
			o_hand1.SetSprite("4a2");
			o_hand2.SetSprite("4a");
			break;
		}
		
		ChangeTail(index);
	}
	
	public void ChangeTail(int id)
	{
		// Each branch turns the other three tails off before turning its own on, so exactly one of
		// the four is active afterwards.
		if(id == 1)
		{
			tail_yellow.gameObject.SetActive(false);
			tail_pink.gameObject.SetActive(false);
			tail_white.gameObject.SetActive(false);
			tail_blue.gameObject.SetActive(true);
		}
		else if(id == 2)
		{
			tail_blue.gameObject.SetActive(false);
			tail_pink.gameObject.SetActive(false);
			tail_white.gameObject.SetActive(false);
			tail_yellow.gameObject.SetActive(true);
		}
		else if(id == 3)
		{
			tail_blue.gameObject.SetActive(false);
			tail_yellow.gameObject.SetActive(false);
			tail_white.gameObject.SetActive(false);
			tail_pink.gameObject.SetActive(true);
		}
		else if(id == 4)
		{
			tail_blue.gameObject.SetActive(false);
			tail_yellow.gameObject.SetActive(false);
			tail_pink.gameObject.SetActive(false);
			tail_white.gameObject.SetActive(true);
		}
	}
	
	public void UnEquipItem(ItemType type)
	{
		switch(type)
		{
		case ItemType.Body : 
			// Only the renderer is turned off; sprite, order and position stay until the next
			// equip sets them.
			body.renderer.enabled = false;
			break;
		case ItemType.Head :
			head.renderer.enabled = false;
			head.transform.GetChild(0).gameObject.SetActive(false);
			break;
		case ItemType.Accessory :
			acce.renderer.enabled = false;
			// The second piece is hidden as the head's is, so wearing a two-piece accessory
			// shows it again.
			acce2.gameObject.SetActive(false);
			break;
		}
	}
	
	public void EquipItem(ItemInfo item)
	{	
		// The hand attachment comes from the item's own isChild flag, which EquipRule sets.
		EquipItem(item, item.isChild);
	}
	
	public void EquipItem(ItemInfo item, bool child)
	{	
		if(item.itemType == ItemType.Body)
		{	
			body.renderer.enabled = true;
			
			body.SetSprite(item.icons.spriteName);
			body.SortingOrder = item.depth;
			body.transform.localPosition = item.itemPos;
		}
		else if(item.itemType == ItemType.Head)
		{
			head.renderer.enabled = true;
			
			head.SetSprite(item.icons.spriteName);
			head.SortingOrder = item.depth;
			head.transform.localPosition = item.itemPos;
			
			head.transform.GetChild(0).gameObject.SetActive(item.twoPiece);
			
			if(item.twoPiece)
				head.transform.GetChild(0).GetComponent<tk2dSprite>().SetSprite(head.GetSpriteIdByName(item.icons.spriteName + "_02"));
		}
		else if(item.itemType == ItemType.Accessory)
		{
			acce.renderer.enabled = true;
			
			acce.SetSprite(item.icons.spriteName);
			acce.SortingOrder = item.depth;

			if(child)
			{
				// acce2 is put under acce and acce under the body, so itemPos is read in the
				// body's space and acce2 moves with acce. Setting a Transform's parent keeps its
				// world position, so the later moves to the hands leave both pieces where they
				// were placed.
				acce.transform.parent = o_body.transform;
				acce2.transform.parent = acce.transform;
				
				acce.transform.localPosition = item.itemPos;
				
				acce.transform.parent = o_hand2.transform;
				acce2.transform.parent = o_hand1.transform;
				
				acce2.gameObject.SetActive(item.twoPiece);

				// These two hand accessories get a fixed offset, now relative to o_hand1, and a
				// paired sprite for the second piece; any other name keeps acce2's previous sprite
				// and position.
				if(item.icons.spriteName.Equals("005_cheerleader_hand"))
				{
					acce2.transform.localPosition = new Vector3(0.06002935f,0.05583763f,0);
					acce2.SetSprite("005_cheerleader_hand_002");
				}
				else if(item.icons.spriteName.Equals("014_bear_hand"))
				{
					acce2.transform.localPosition = new Vector3(0.06002935f,0.05583763f,0);
					acce2.SetSprite("014_bear_hand_02");
				}
			}
			else
			{
				// Not attached to a hand: both pieces go back under the body, which undoes an
				// earlier hand attachment.
				acce.transform.parent = o_body.transform;
				acce2.transform.parent = acce.transform;
				
				acce.transform.localPosition = item.itemPos;
				
				acce2.gameObject.SetActive(item.twoPiece);
			}
		}
	}
	
	public void EquipItemGame(ItemEquipInfo item)
	{	
		// The hand attachment comes from the data's isChild flag.
		EquipItemGame(item, item.isChild);
	}
	
	public void EquipItemGame(ItemEquipInfo item, bool child)
	{	
		if(item.itemType == ItemType.Body)
		{	
			body.renderer.enabled = true;
			
			body.SetSprite(item.itemSpriteName);
			body.SortingOrder = item.depth;
			body.transform.localPosition = item.itemPos;
		}
		else if(item.itemType == ItemType.Head)
		{
			head.renderer.enabled = true;
			
			head.SetSprite(item.itemSpriteName);
			head.SortingOrder = item.depth;
			head.transform.localPosition = item.itemPos;
			
			head.transform.GetChild(0).gameObject.SetActive(item.twoPiece);
			
			if(item.twoPiece)
				head.transform.GetChild(0).GetComponent<tk2dSprite>().SetSprite(item.itemSpriteName + "_02");
		}
		else if(item.itemType == ItemType.Accessory)
		{
			acce.renderer.enabled = true;
			
			acce.SetSprite(item.itemSpriteName);
			acce.SortingOrder = item.depth;

			if(child)
			{
				// Same placement as in EquipItem: the position is set in body space, then both
				// pieces are reparented to the hands and keep their world positions.
				acce.transform.parent = o_body.transform;
				acce2.transform.parent = acce.transform;
				
				acce.transform.localPosition = item.itemPos;
				
				acce.transform.parent = o_hand2.transform;
				acce2.transform.parent = o_hand1.transform;
				
				acce2.gameObject.SetActive(item.twoPiece);

				if(item.itemSpriteName.Equals("005_cheerleader_hand"))
				{
					acce2.transform.localPosition = new Vector3(0.06002935f,0.05583763f,0);
					acce2.SetSprite("005_cheerleader_hand_002");
				}
				else if(item.itemSpriteName.Equals("014_bear_hand"))
				{
					acce2.transform.localPosition = new Vector3(0.06002935f,0.05583763f,0);
					acce2.SetSprite("014_bear_hand_02");
				}
			}
			else
			{
				acce.transform.parent = o_body.transform;
				acce2.transform.parent = acce.transform;
				
				acce.transform.localPosition = item.itemPos;
				
				acce2.gameObject.SetActive(item.twoPiece);
			}
		}
	}
}
