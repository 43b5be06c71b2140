/*
 * Runs a three-reel slot machine: a spin costs a free spin or one ruby, its outcome is rolled
 * before the reels move, and a three-way match pays rubies, a free spin or an item. Start builds
 * an eight-name prize pool, mostly from unowned items. InitItems rolls the outcome into isSuccess,
 * res_set and res_type and shuffles the pool into an eight-entry strip per reel. StartJackpot
 * charges the player and runs StartRullet, which spins the Roll_Slot coroutines; Roll_Slot_3
 * forces or breaks a match at strip index 6. StartRullet then pays by comparing the sprites shown
 * and animates the result with blinking and fireworks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using static GooglePlay;

public class JackpotManager : MonoBehaviour
{
    /// <summary>
    /// Shows pool entries 4 to 7; Start hands it validItems itself, not a copy, so both hold the
    /// same list object.
    /// </summary>
    public JackpotPrizeList prizeList;

    /// <summary>
    /// The lever: its collider is off while a spin runs, and its sprite and height switch between
    /// down and up.
    /// </summary>
    public UISprite SlotBtn;
    /// <summary>
    /// Three sprites per reel; each moves through its parent's local position, and the reel code
    /// treats the array as a cycle in which index i-1 sits just above index i.
    /// </summary>
    public UISprite[] slot1 = new UISprite[3];
    public UISprite[] slot2 = new UISprite[3];
    public UISprite[] slot3 = new UISprite[3];

    public UILabel curRuby;

    public CustomLocalization subtitle;

    public GameObject freePlay;
    public GameObject rubyPlay;

    UILabel subTitleLabel;
    
    public GameObject go_highlight;
    /// <summary>
    /// Six effects made in Awake, fired one after another by FireWork_Co and stopped and cleared at
    /// the start of each spin.
    /// </summary>
    GameObject[] m_particle_FireWork;
    public GameObject m_pf_FireWork;
    /// <summary>
    /// BlinkLight reads indexes 0 and 1 of both arrays, and OnDestroy walks m_light_down by
    /// m_light_up's length, so both need two entries and m_light_down must be at least as long as
    /// m_light_up.
    /// </summary>
    public UISprite[] m_light_up;
    public UISprite[] m_light_down;


    public UISprite rareStar;

    /// <summary>
    /// Sprite names for currency and spin prizes; res_type 0 to 3 indexes it when res_set is -1,
    /// and the payout recognizes the first four by name.
    /// </summary>
    private string[] rew_normal = { "spin_1", "ruby1", "ruby10", "ruby30", "spin_3" };

    /// <summary>
    /// res_set is -1 for a rew_normal prize; otherwise res_set and res_type index an item table (a
    /// rare set as 100 or 101) and are applied in Roll_Slot_3.
    /// </summary>
    private int res_set = -1;
    private int res_type = -1;

    /// <summary>
    /// Each reel's strip: eight sprite names drawn from validItems by InitItems and shown in turn,
    /// wrapping after index 7, as the reel's sprites scroll.
    /// </summary>
    private List<string> slot_1_items = new List<string>();
    private List<string> slot_2_items = new List<string>();
    private List<string> slot_3_items = new List<string>();

    /// <summary>
    /// The eight-name prize pool built once in Start; InitItems shuffles a fresh copy of it into
    /// each reel's strip for every spin.
    /// </summary>
    private List<string> validItems = new List<string>();
    /// <summary>
    /// One {set, type} pair per pool slot from 4 on, {-1, prize} where a currency prize fills it;
    /// InitItems reads entries 0 to 3.
    /// </summary>
    private List<int[]> validItemsIndex = new List<int[]>();
    enum ResultState { e_Success, e_Fail };

    /// <summary>
    /// Speed lost per fixed step by all three reels, set by StartRullet before any reel starts.
    /// </summary>
    float deaccValue;

    /// <summary>
    /// Set by InitItems; Roll_Slot_3 forces a match at strip index 6 when true and breaks one when
    /// false.
    /// </summary>
    bool isSuccess = false;

    bool m_bSuccessBlink;

    float frameTime = 0.002f;

    public AudioClip Shop_BGM;
    public AudioClip FireWork_Effect;
    public AudioClip rolling;
    public AudioClip stop;

    /// <summary>
    /// Registers this manager as GamePlay.Jackpot, starts the looping shop music, applies the saved
    /// sound setting and builds the firework effects, all before Start runs.
    /// </summary>
    void Awake()
    {
        GamePlay.Jackpot = this;
        // Seeds the global UnityEngine.Random from the current minute, 0 to 59; InitItems reseeds
        // it from the current second before shuffling.
        UnityEngine.Random.seed = DateTime.Now.Minute % 100;

        GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Shop, true, 1f);
        // FindObjectOfType returns a single UIToggle, so with several in the scene only that one
        // is synced to the saved flag.
        FindObjectOfType<UIToggle>().value = GameData.isSoundOn;

        if (GameData.isSoundOn)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }


        // Six copies of the firework prefab, one per position below, all parented under the object
        // named Camera_, so the local positions are relative to it.
        m_particle_FireWork = new GameObject[6];

        Vector3[] positions = new Vector3[m_particle_FireWork.Length];
        positions[0].x = 4.962109f;
        positions[0].y = -0.94f;
        positions[0].z = 3f;

        positions[1].x = -5.56f;
        positions[1].y = -2.75f;
        positions[1].z = 3f;

        positions[2].x = 5.8f;
        positions[2].y = 1.64f;
        positions[2].z = 3f;

        positions[3].x = -5.5f;
        positions[3].y = 1.64f;
        positions[3].z = 3f;

        positions[4].x = 5.69f;
        positions[4].y = -3.88f;
        positions[4].z = 3f;

        positions[5].x = -5.18f;
        positions[5].y = -4.58f;
        positions[5].z = 3f;



        for (int i = 0; i < m_particle_FireWork.Length; i++)
        {
            m_particle_FireWork[i] = Instantiate(m_pf_FireWork, m_pf_FireWork.transform.localPosition, m_pf_FireWork.transform.localRotation) as GameObject;
            m_particle_FireWork[i].transform.parent = GameObject.Find("Camera_").transform;
            m_particle_FireWork[i].transform.localPosition = positions[i];
        }
       

        // subtitle and subTitleLabel share one GameObject: the text is set through subtitle and
        // blinked through this label's alpha.
        subTitleLabel = subtitle.gameObject.GetComponent<UILabel>();
    }

    /// <summary>
    /// Clears GamePlay.Jackpot so other code no longer reaches this destroyed manager, then drops
    /// references and empties the lists.
    /// </summary>
    void OnDestroy()
    {
        GamePlay.Jackpot = null;
        prizeList = null;
        SlotBtn = null;

        // Assumes each reel array still holds three sprites.
        for (int i = 0; i < 3; ++i)
        {
            this.slot1[i] = null;
            this.slot2[i] = null;
            this.slot3[i] = null;
        }

        this.slot1 = null;
        this.slot2 = null;
        this.slot3 = null;

        this.curRuby = null;

        this.subtitle = null;

        freePlay = null;
        rubyPlay = null;

        rareStar = null;

        rew_normal = null;

        slot_1_items.Clear();
        slot_2_items.Clear();
        slot_3_items.Clear();

        slot_1_items = null;
        slot_2_items = null;
        slot_3_items = null;

        validItems.Clear();
        validItems = null;
        validItemsIndex.Clear();
        validItemsIndex = null;

        Shop_BGM = null;

        for (int i = 0; i < this.m_particle_FireWork.Length; ++i)
            m_particle_FireWork[i] = null;
        m_pf_FireWork = null;
        m_particle_FireWork = null;

        for (int i = 0; i < this.m_light_up.Length; ++i)
        {
            this.m_light_up[i] = null;
            this.m_light_down[i] = null;
        }
        subTitleLabel = null;
    }

    /// <summary>
    /// Runs once after Awake: picks the play button, builds the prize pool, hands it to the prize
    /// panel and draws the idle reels.
    /// </summary>
    void Start()
    {
        // Free-spin button when free spins remain, otherwise the ruby button; UpdateUI repeats
        // this after each spin.
        if (UserData.FreeJackpotCount > 0)
        {
            rubyPlay.SetActive(false);
            freePlay.SetActive(true);
        }
        else
        {
            rubyPlay.SetActive(true);
            freePlay.SetActive(false);
        }
        this.subtitle.SetText(Strings.Jackpot_SubTitle);
        // Pool slots 0 to 3 are the first four rew_normal entries; slots 4 to 6 are one per type;
        // slot 7 and up are rare items, or the last rew_normal entry once every rare piece is owned.
        for (int i = 0; i < 4; i++)
            validItems.Add(rew_normal[i]);

        // One pass per item type; type index i maps to ItemType 1, 2 and 4 for i = 0, 1, 2, the
        // same mapping used everywhere below.
        for (int i = 0; i < 3; i++)
        {
            bool allOwned = true;
            for (int j = 0; j < GameData.ItemCount_Normal; j++)
            {
                if (GameData.GetItemState(j, (ItemType)(i == 2 ? 4 : i + 1)) == ItemStatus.NotBuy)
                {
                    allOwned = false;
                    break;
                }
            }
            // With every item of this type owned, a currency prize fills the slot; its pair is
            // {-1, prize}, so validItemsIndex stays row for row with pool slots 4 and up.
            if (allOwned)
            {
                validItems.Add(rew_normal[i]);
                validItemsIndex.Add(new int[] { -1, i });
            }
            else
            {
                // Retries random indexes until it hits an unowned item; allOwned being false means
                // such an item exists for the retries to find.
                while (true)
                {
                    int rand = UnityEngine.Random.Range(0, GameData.ItemCount_Normal);
                    if (GameData.GetItemState(rand, (ItemType)(i == 2 ? 4 : i + 1)) == ItemStatus.NotBuy)
                    {
                        validItems.Add(StringData.ItemName.Nor_Item[rand, i]);
                        validItemsIndex.Add(new int[] { rand, i });
                        break;
                    }
                }
            }

        }

        bool isCompleted = true;
        for (int i = 0; i < 3; i++)
        {
            // Rare items of each type are checked as indexes 100 and 101.
            for (int j = 100; j < 102; j++)
            {
                if (GameData.GetItemState(j, (ItemType)(i == 2 ? 4 : i + 1)) == ItemStatus.NotBuy)
                {
                    isCompleted = false;
                    break;
                }
            }
            // isCompleted is never reset between types, so one missing rare item keeps it false;
            // the pool is complete only when the last type is checked with it still true.
            if (isCompleted && i == 2)
            {
                validItems.Add(rew_normal[3]);
                validItemsIndex.Add(new int[] { -1, 3 });
                this.rareStar.enabled = false;
                break;
            }
        }
        // Starting from 7 pool names, the first unowned rare pick makes 8 and ends the loop, so
        // exactly one rare item joins the pool and its pair becomes validItemsIndex[3];
        // isCompleted being false means such an item exists.
        while (!isCompleted)
        {
            int ran_set = UnityEngine.Random.Range(0, 2);
            int ran_type = UnityEngine.Random.Range(0, 3);
            if (GameData.GetItemState(ran_set + 100, (ItemType)(ran_type == 2 ? 4 : ran_type + 1)) == ItemStatus.NotBuy)
            {
                validItems.Add(StringData.ItemName.Rare_Items[ran_set, ran_type]);
                validItemsIndex.Add(new int[] { ran_set + 100, ran_type });
            }
            if (validItems.Count >= 8)
                break;
        }

        this.prizeList.SetPrizeList(validItems);
        this.curRuby.text = UserData.Ruby.ToString();
        // failValue 0 makes the fail branch impossible; this call only lays out the idle reels,
        // and StartJackpot rolls again before any spin.
        this.InitItems(0f);
    }
    /// <summary>
    /// Rolls a spin's outcome and lays out the reels: failValue is the percent chance of a losing
    /// spin, a winning spin picks its prize from fixed probability bands, and the three strips are
    /// reshuffled with the first three entries of each shown at rest. Must run before Roll_Slot_3,
    /// which reads isSuccess, res_set and res_type.
    /// </summary>
    public void InitItems(float failValue)
    {
        this.slot_1_items.Clear();
        this.slot_2_items.Clear();
        this.slot_3_items.Clear();
        int rand;

        // The draw is compared as a percent: with failValue 80, a draw of 79.9 fails and 80.0
        // wins, so about 80 in 100 spins lose.
        if (UnityEngine.Random.Range(0f, 100f) < failValue)
        {
            this.isSuccess = false;
            this.res_set = UnityEngine.Random.Range(1, 9);
            this.res_type = 1;
        }
        else
        {
            this.isSuccess = true;
            float rand_prob = UnityEngine.Random.value;

            UnityEngine.Debug.Log("RandomValue : " + rand_prob);

            // Cumulative bands: spin_1 45%, ruby1 33%, validItemsIndex entries 0, 1 and 2 at 5%
            // each, ruby10 4%, ruby30 2%, entry 3 (the rare prize) about 1%, and the tiny rest
            // ruby30 again. For example 0.85 lies in [0.83, 0.88) and wins entry 1; with failValue
            // 80 a spin wins spin_1 here 0.2 × 0.45 = 9% of the time.
            if (rand_prob < 0.45f)
            {
                this.res_set = -1;
                this.res_type = 0;
            }
            else if (rand_prob < 0.78f)
            {
                this.res_set = -1;
                this.res_type = 1;
            }
            else if (rand_prob < 0.83f)
            {
                // A pair {-1, i} from a fully owned type makes this band pay rew_normal[i] instead
                // of an item.
                this.res_set = this.validItemsIndex[0][0];
                this.res_type = this.validItemsIndex[0][1];
            }
            else if (rand_prob < 0.88f)
            {
                this.res_set = this.validItemsIndex[1][0];
                this.res_type = this.validItemsIndex[1][1];
            }
            else if (rand_prob < 0.93f)
            {
                this.res_set = this.validItemsIndex[2][0];
                this.res_type = this.validItemsIndex[2][1];
            }
            else if (rand_prob < 0.97f)
            {
                this.res_set = -1;
                this.res_type = 2;
            }
            else if (rand_prob < 0.99f)
            {
                this.res_set = -1;
                this.res_type = 3;
            }
            else if (rand_prob < 0.999999f)
            {
                this.res_set = this.validItemsIndex[3][0];
                this.res_type = this.validItemsIndex[3][1];
            }
            else
            {
                this.res_set = -1;
                this.res_type = 3;
            }
        }

        // Reseeding from the current second, 0 to 59, restarts the random sequence, so two spins
        // in the same second shuffle their strips the same way.
        UnityEngine.Random.seed = DateTime.Now.Second;

        // Each reel draws from its own full copy of the pool, so every strip is a permutation of
        // all eight pool names.
        List<string>[] temp_list = new List<string>[] { new List<string>(this.validItems), new List<string>(this.validItems), new List<string>(this.validItems) };

        // Eight draws empty each copy; the pool must hold at least eight names, which Start
        // ensures.
        for (int i = 0; i < 8; i++)
        {
            //SlotItems
            rand = UnityEngine.Random.Range(0, temp_list[0].Count);
            slot_1_items.Add(temp_list[0][rand]);
            temp_list[0].RemoveAt(rand);

            rand = UnityEngine.Random.Range(0, temp_list[1].Count);
            slot_2_items.Add(temp_list[1][rand]);
            temp_list[1].RemoveAt(rand);

            rand = UnityEngine.Random.Range(0, temp_list[2].Count);
            slot_3_items.Add(temp_list[2][rand]);
            // Removing by value drops the first equal name, which leaves the same names behind
            // even when currency fallbacks put duplicates in the pool.
            temp_list[2].Remove(slot_3_items[i]);

        }
        // At rest index 1 of each strip sits at y 0, the middle row; if all three match there,
        // they are replaced with random normal item names of any type, owned or not, until they
        // differ, so the idle reels never show a winning line.
        while (true)
        {
            if (this.slot_1_items[1] == this.slot_2_items[1] && this.slot_2_items[1] == this.slot_3_items[1])
            {
                this.slot_1_items[1] = StringData.ItemName.Nor_Item[UnityEngine.Random.Range(0, GameData.ItemCount_Normal), UnityEngine.Random.Range(0, 3)];
                this.slot_2_items[1] = StringData.ItemName.Nor_Item[UnityEngine.Random.Range(0, GameData.ItemCount_Normal), UnityEngine.Random.Range(0, 3)];
                this.slot_3_items[1] = StringData.ItemName.Nor_Item[UnityEngine.Random.Range(0, GameData.ItemCount_Normal), UnityEngine.Random.Range(0, 3)];
            }
            else
                break;
        }
        // At rest each reel shows strip entries 0, 1 and 2 from top to bottom; the Roll_Slot
        // coroutines continue from entry 3.
        this.slot1[0].spriteName = this.slot_1_items[0];
        this.slot1[0].MakePixelPerfect();
        this.slot1[1].spriteName = this.slot_1_items[1];
        this.slot1[1].MakePixelPerfect();
        this.slot1[2].spriteName = this.slot_1_items[2];
        this.slot1[2].MakePixelPerfect();
        this.slot2[0].spriteName = this.slot_2_items[0];
        this.slot2[0].MakePixelPerfect();
        this.slot2[1].spriteName = this.slot_2_items[1];
        this.slot2[1].MakePixelPerfect();
        this.slot2[2].spriteName = this.slot_2_items[2];
        this.slot2[2].MakePixelPerfect();
        this.slot3[0].spriteName = this.slot_3_items[0];
        this.slot3[0].MakePixelPerfect();
        this.slot3[1].spriteName = this.slot_3_items[1];
        this.slot3[1].MakePixelPerfect();
        this.slot3[2].spriteName = this.slot_3_items[2];
        this.slot3[2].MakePixelPerfect();

        // Rows sit 100 apart at y 100, 0 and -100, inside the 300-unit band in which the reels
        // wrap.
        this.slot1[0].transform.parent.localPosition = Vector3.up * 100;
        this.slot1[1].transform.parent.localPosition = Vector3.up * 0;
        this.slot1[2].transform.parent.localPosition = Vector3.up * -100;
        this.slot2[0].transform.parent.localPosition = Vector3.up * 100;
        this.slot2[1].transform.parent.localPosition = Vector3.up * 0;
        this.slot2[2].transform.parent.localPosition = Vector3.up * -100;
        this.slot3[0].transform.parent.localPosition = Vector3.up * 100;
        this.slot3[1].transform.parent.localPosition = Vector3.up * 0;
        this.slot3[2].transform.parent.localPosition = Vector3.up * -100;
    }

    /// <summary>
    /// Called by the lever: charges one free spin, else one ruby, else opens the in-game shop
    /// without spinning; a paid spin rolls its outcome with an 80% fail chance and starts
    /// StartRullet.
    /// </summary>
    public void StartJackpot()
    {
        if (UserData.FreeJackpotCount > 0)
        {
            UserData.FreeJackpotCount -= 1;
        }
        else if (UserData.Ruby > 0)
        {
            UserData.Ruby -= 1;
        }
        else//상점 창을 띄워준다
        {
            GamePlay.GameManager.SetGameState(GameState.InGameShop);
            return;
        }
        this.InitItems(80f);
        // The lever stays unclickable until StartRullet re-enables it after the result, so the
        // lever cannot start a second spin over a running one.
        this.SlotBtn.collider.enabled = false;
        this.SlotBtn.spriteName = "Lever_Down";
        this.SlotBtn.transform.localPosition = Vector3.up * -23;
        this.go_highlight.SetActive(false);
        StartCoroutine(StartRullet());
    }

    /// <summary>
    /// Stops leftover fireworks, blinking and subtitle text from the last spin, spins reels 0.8 s
    /// apart, then pays if the first sprite of all three reels matches.
    /// </summary>
    IEnumerator StartRullet()
    {

        m_bSuccessBlink = false;
        // StopCoroutine with a name only stops coroutines started with that name, which is why
        // BlinkLight, BlinkSprite and FireWork_Co are always started by string.
        StopCoroutine("FireWork_Co");
        for (int i = 0; i < m_particle_FireWork.Length; ++i)
        {
            m_particle_FireWork[i].particleSystem.Stop();
            m_particle_FireWork[i].particleSystem.Clear();
        }

        StopCoroutine("BlinkLight");
        for (int i = 0; i < m_light_up.Length; ++i)
        {
            m_light_up[i].alpha = 1f;
            m_light_down[i].alpha = 1f;
        }
        
        StopCoroutine("BlinkSprite");
        subTitleLabel.alpha = 1f;
        subtitle.SetText(Strings.Jackpot_SubTitle);

        this.UpdateUI();

        // Each reel loses this much speed per physics step, starting from 50; scaled by the step,
        // so a reel takes about five seconds to stop whatever the step.
        this.deaccValue = 10f * Time.fixedDeltaTime;

        StartCoroutine("BlinkLight");
        StartCoroutine("BlinkSprite", ResultState.e_Success);

        // Reels start 0.8 s apart and share one deceleration, so they stop roughly in that order.
        StartCoroutine(this.Roll_Slot_1());
        yield return new WaitForSeconds(0.8f);
        StartCoroutine(this.Roll_Slot_2());
        yield return new WaitForSeconds(0.8f);
        // Only reel 3 is awaited, since it starts last.
        yield return StartCoroutine(this.Roll_Slot_3());

        yield return new WaitForSeconds(1f);
        // Ends the success blink started with the spin; the result below starts its own
        // BlinkSprite.
        StopCoroutine("BlinkSprite");
        subTitleLabel.alpha = 1f;

        this.UpdateUI();
        // The lever is back up and clickable before the payout, which runs without yielding.
        this.SlotBtn.spriteName = "Lever_Up";
        this.SlotBtn.collider.enabled = true;
        SlotBtn.transform.localPosition = Vector3.up * 24;

        // Payout reads each reel's first sprite (index 0), which holds strip index 6 when
        // Roll_Slot_3 stops the reel.
        if (this.slot1[0].spriteName.Equals(this.slot2[0].spriteName) && this.slot2[0].spriteName.Equals(this.slot3[0].spriteName))
        {
            go_highlight.SetActive(true);
            StartCoroutine("FireWork_Co");
            StartCoroutine("BlinkSprite", ResultState.e_Success);

            // Integer Random.Range excludes its maximum, so this picks among the Strings values
            // from Jackpot_Success1 up to just before Jackpot_Fail1, relying on those enum values
            // being consecutive.
            subtitle.SetText((Strings)UnityEngine.Random.Range((int)Strings.Jackpot_Success1, (int)Strings.Jackpot_Fail1));


            bool isFound = false;
            UnityEngine.Debug.Log(slot1[0].spriteName);
            // Prizes are recognized from the shown sprite name alone; any name that is not one of
            // these four falls through to the item search.
            if (this.slot1[0].spriteName.Equals("ruby1"))
                UserData.Ruby += 1;
            else if (this.slot1[0].spriteName.Equals("ruby10"))
                UserData.Ruby += 10;
            else if (this.slot1[0].spriteName.Equals("ruby30"))
                UserData.Ruby += 30;
            else if (this.slot1[0].spriteName.Equals("spin_1"))
                UserData.FreeJackpotCount += 1;

            else//아이템에 당첨됨..
            {
                // Searches type by type, normal items first, then the two rare sets; the first
                // name match is granted and isFound ends both loops.
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < GameData.ItemCount_Normal; j++)
                    {
                        if (this.slot1[0].spriteName.Equals(StringData.ItemName.Nor_Item[j, i]))
                        {
                            UserData.SetItemState(j, (ItemType)(i == 2 ? 4 : i + 1), ItemStatus.Buy, false);
                            isFound = true;
                            break;
                        }
                    }
                    if (isFound)
                        break;
                    // Rare items are granted with their set index j, 0 or 1, and the last argument
                    // true.
                    for (int j = 0; j < 2; j++)
                    {
                        if (this.slot1[0].spriteName.Equals(StringData.ItemName.Rare_Items[j, i]))
                        {
                            UserData.SetItemState(j, (ItemType)(i == 2 ? 4 : i + 1), ItemStatus.Buy, true);
                            isFound = true;
                            break;
                        }
                    }
                    if (isFound)
                        break;
                }
            }
        }
        else
        {
            // Picks one of the three consecutive Strings values starting at Jackpot_Fail1.
            subtitle.SetText((Strings)UnityEngine.Random.Range((int)Strings.Jackpot_Fail1, (int)Strings.Jackpot_Fail1 + 3));
            StartCoroutine("BlinkSprite", ResultState.e_Fail);
        }


        this.UpdateUI();
    }

    /// <summary>
    /// Success blinks until m_bSuccessBlink goes false in the next StartRullet; Fail stops the
    /// lights, blinks for about 3 seconds and restores the subtitle.
    /// </summary>
    IEnumerator BlinkSprite(ResultState _state)
    {
        // Alpha runs as a triangle wave at 3 units per second, so a fade from 1 to 0 takes a third
        // of a second and a full blink two thirds.
        float alpha = 1f;
        float speed = 3f;
        int sign = 1;
        float time = 0f;
        float deltaTime = 0f;
        if (_state == ResultState.e_Success)
        {
            m_bSuccessBlink = true;
            while (m_bSuccessBlink)
            {
                deltaTime = Time.deltaTime;
                alpha += deltaTime * speed * sign;
                if (alpha > 1f)
                {
                    alpha = 1f;
                    sign *= -1;
                }
                else if (alpha < 0f)
                {
                    alpha = 0f;
                    sign *= -1;
                }
                subTitleLabel.alpha = alpha;
                yield return null;
            }
        }
        else if (_state == ResultState.e_Fail)
        {
            // A losing spin stops the lamp blink and leaves every lamp fully lit.
            StopCoroutine("BlinkLight");
            for (int i = 0; i < m_light_up.Length; ++i)
            {
                m_light_up[i].alpha = 1f;
                m_light_down[i].alpha = 1f;
            }
            while (time <= 3f)
            {
                deltaTime = Time.deltaTime;
                alpha += deltaTime * speed * sign;
                time += deltaTime;
                if (alpha > 1)
                {
                    alpha = 1f;
                    sign *= -1;
                }
                else if (alpha < 0)
                {
                    alpha = 0f;
                    sign *= -1;
                }
                this.subTitleLabel.alpha = alpha;
                yield return null;
            }
          
            subtitle.SetText(Strings.Jackpot_SubTitle);
        }
        this.subTitleLabel.alpha = 1f;
    }

    /// <summary>
    /// Blinks lamp 0 and lamp 1 of each row in opposite phase, alpha and 1 - alpha, with the same
    /// 3-per-second triangle wave; it never ends on its own and is stopped by name in StartRullet
    /// or by a losing BlinkSprite.
    /// </summary>
    IEnumerator BlinkLight()
    {
        float alpha = 1f;
        float speed = 3f;
        int sign = 1;
        while (true)
        {
            alpha += Time.deltaTime * speed * sign;
            if (alpha > 1f)
            {
                alpha = 1f;
                sign *= -1;
            }
            else if (alpha < 0)
            {
                alpha = 0;
                sign *= -1;
            }
            m_light_up[0].alpha = alpha;
            m_light_up[1].alpha = 1f - alpha;
            m_light_down[0].alpha = alpha;
            m_light_down[1].alpha = 1f - alpha;
            yield return null;
        }
    }
    void PlayStopRollSound()
    {
        // The sound near the end of the slowdown.
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Shop_StopRoll, false, 1f);
    }
    /// <summary>
    /// Stops the looping roll sound Roll_Slot_1 started; only Roll_Slot_3 calls it, so the loop
    /// plays until the last reel slows down.
    /// </summary>
    void StopRollingSound()
    {
        GamePlay.Sound.StopSound(SoundManager.SoundList.Shop_StartRoll);
    }
    /// <summary>
    /// Scrolls reel 1 down while decelerating and snaps it to rest; it also starts the looping roll
    /// sound for all reels. Roll_Slot_2 and Roll_Slot_3 run the same loop on their own reels.
    /// </summary>
    IEnumerator Roll_Slot_1()
    {
        float speed = 50f;
        // Entries 0 to 2 are already shown, so the first sprite to wrap takes entry 3; after 7 the
        // index returns to 0.
        int itemIndex = 3;// 0~7
        bool isReadyEnd = false;
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Shop_StartRoll, true, 1f);

        while (true)
        {
            // Moving once per physics step ties both speed and deceleration to fixedDeltaTime
            // rather than the frame rate.
            yield return new WaitForFixedUpdate();

            speed -= this.deaccValue;

            for (int i = 0; i < 3; i++)
            {
                this.slot1[i].transform.parent.localPosition -= Vector3.up * speed;
                // A sprite below -150 jumps up 300 to the top of the band and takes the next strip
                // entry; for example y -160 becomes 140.
                if (this.slot1[i].transform.parent.localPosition.y < -150)
                {
                    this.slot1[i].transform.parent.localPosition += Vector3.up * 300;
                    if (itemIndex > 7)
                        itemIndex = 0;
                    this.slot1[i].spriteName = this.slot_1_items[itemIndex];
                    this.slot1[i].MakePixelPerfect();
                    itemIndex++;
                }

                // Below speed 1 the reel stops at the first sprite found within 5 units of y 0,
                // placing it at 20 with its neighbours 100 above and below; index i-1, wrapped to
                // 2, is the one above.
                if (speed < 1)
                {
                    if (Mathf.Abs(this.slot1[i].transform.parent.localPosition.y) < 5)
                    {
                        this.slot1[i - 1 < 0 ? 2 : i - 1].transform.parent.localPosition = Vector3.up * 120;
                        this.slot1[i].transform.parent.localPosition = Vector3.up * 20;
                        this.slot1[i + 1 > 2 ? 0 : i + 1].transform.parent.localPosition = Vector3.up * -80;
                        yield break;
                    }
                }
                else if (speed < 10 && !isReadyEnd)
                {
                    isReadyEnd = true;
                    PlayStopRollSound();
                }
            }
        }
    }

    /// <summary>
    /// Same scroll, wrap and stop as Roll_Slot_1, for reel 2, without starting the roll sound.
    /// </summary>
    IEnumerator Roll_Slot_2()
    {
        float speed = 50f;
        int itemIndex = 3;// 0~7
        bool isReadyEnd = false;
        while (true)
        {
            yield return new WaitForFixedUpdate();

            speed -= this.deaccValue;

            for (int i = 0; i < 3; i++)
            {
                this.slot2[i].transform.parent.localPosition -= Vector3.up * speed;
                if (this.slot2[i].transform.parent.localPosition.y < -150)
                {
                    this.slot2[i].transform.parent.localPosition += Vector3.up * 300;
                    if (itemIndex > 7)
                        itemIndex = 0;
                    this.slot2[i].spriteName = this.slot_2_items[itemIndex];
                    this.slot2[i].MakePixelPerfect();
                    itemIndex++;
                }
                if (speed < 1)
                {
                    if (Mathf.Abs(this.slot2[i].transform.parent.localPosition.y) < 5)
                    {
                        this.slot2[i - 1 < 0 ? 2 : i - 1].transform.parent.localPosition = Vector3.up * 120;
                        this.slot2[i].transform.parent.localPosition = Vector3.up * 20;
                        this.slot2[i + 1 > 2 ? 0 : i + 1].transform.parent.localPosition = Vector3.up * -80;
                        yield break;
                    }
                }
                else if (speed < 10 && !isReadyEnd)
                {
                    isReadyEnd = true;
                    PlayStopRollSound();
                }
            }
        }

    }

    /// <summary>
    /// Before spinning reel 3, fixes the outcome at strip index 6 of all three strips: a win writes
    /// the rolled prize there, a loss rerolls until the names differ. Reels 1 and 2 are still
    /// spinning and read their strips only as sprites wrap, so the change reaches them too.
    /// </summary>
    IEnumerator Roll_Slot_3()
    {
        if (this.isSuccess)
        {
            // res_set -1 means a currency or spin prize named by rew_normal[res_type]; this also
            // covers the {-1, i} pairs a fully owned type puts in validItemsIndex.
            if (this.res_set == -1)
            {
                UnityEngine.Debug.Log("Res_type : " + this.res_type);
                slot_1_items[6] = this.rew_normal[this.res_type];
                slot_2_items[6] = this.rew_normal[this.res_type];
                slot_3_items[6] = this.rew_normal[this.res_type];
            }
            else
            {
                UnityEngine.Debug.Log("Res_set : " + this.res_set);
                UnityEngine.Debug.Log("Res_type : " + this.res_type);
                // res_set 100 or 101 selects a rare set; anything else is a normal item index,
                // with res_type as the type column in both tables.
                string item = this.res_set >= 100 ? StringData.ItemName.Rare_Items[res_set - 100, res_type] : StringData.ItemName.Nor_Item[res_set, res_type];
                this.slot_1_items[6] = item;
                this.slot_2_items[6] = item;
                this.slot_3_items[6] = item;
            }
        }
        else//Jackpot때문에 일치했을 경우에 Reroll
        {
            // On a loss, index 6 of all three strips is replaced with random normal item names of
            // any type until they are not all equal, so the stopped reels cannot show a paying
            // line.
            while (true)
            {
                if (this.slot_1_items[6] == this.slot_2_items[6] && this.slot_2_items[6] == this.slot_3_items[6])
                {
                    this.slot_1_items[6] = StringData.ItemName.Nor_Item[UnityEngine.Random.Range(0, GameData.ItemCount_Normal), UnityEngine.Random.Range(0, 3)];
                    this.slot_2_items[6] = StringData.ItemName.Nor_Item[UnityEngine.Random.Range(0, GameData.ItemCount_Normal), UnityEngine.Random.Range(0, 3)];
                    this.slot_3_items[6] = StringData.ItemName.Nor_Item[UnityEngine.Random.Range(0, GameData.ItemCount_Normal), UnityEngine.Random.Range(0, 3)];
                }
                else
                    break;
            }
        }

        float speed = 50f;
        int itemIndex = 3;// 0~7
        bool isReadyEnd = false;
        while (true)
        {
            yield return new WaitForFixedUpdate();

            speed -= this.deaccValue;

            for (int i = 0; i < 3; i++)
            {
                this.slot3[i].transform.parent.localPosition -= Vector3.up * speed;
                if (this.slot3[i].transform.parent.localPosition.y < -150)
                {
                    this.slot3[i].transform.parent.localPosition += Vector3.up * 300;
                    if (itemIndex > 7)
                        itemIndex = 0;
                    this.slot3[i].spriteName = this.slot_3_items[itemIndex];
                    this.slot3[i].MakePixelPerfect();
                    itemIndex++;
                }

                if (speed < 1)
                {
                    if (Mathf.Abs(this.slot3[i].transform.parent.localPosition.y) < 5)
                    {
                        this.slot3[i - 1 < 0 ? 2 : i - 1].transform.parent.localPosition = Vector3.up * 120;
                        this.slot3[i].transform.parent.localPosition = Vector3.up * 20;
                        this.slot3[i + 1 > 2 ? 0 : i + 1].transform.parent.localPosition = Vector3.up * -80;
                        yield break;
                    }
                }
                else if (speed < 10 && !isReadyEnd)
                {
                    // Reel 3 slowing down also ends the looping roll sound started by reel 1, even
                    // if reels 1 or 2 are still moving.
                    isReadyEnd = true;
                    PlayStopRollSound();
                    StopRollingSound();
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the ruby count and swaps between the free and ruby spin buttons; StartRullet calls
    /// it before the reels start, after they settle and after the payout.
    /// </summary>
    public void UpdateUI()
    {
        this.curRuby.text = UserData.Ruby.ToString();
        if (UserData.FreeJackpotCount > 0)
        {
            rubyPlay.SetActive(false);
            freePlay.SetActive(true);
            
        }
        else
        {
            rubyPlay.SetActive(true);
            freePlay.SetActive(false);
        }
        }

    /// <summary>
    /// Toggles the saved sound flag and mutes or unmutes everything through AudioListener.volume,
    /// the same mapping Awake applies at load.
    /// </summary>
    public void ClickSound()
    {
        GameData.isSoundOn = !GameData.isSoundOn;

        if (GameData.isSoundOn)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    }

    public void ClickLeaderBoard()
    {
        // Leaves any connected room before showing the leaderboard.
        if (Google.IsRoomConnected()) { Google.LeaveRoom(); }
        Google.ShowLeaderBoard();
    }

    public void ClickAchievement()
    {
        // Leaves any connected room before showing achievements.
        if (Google.IsRoomConnected()) { Google.LeaveRoom(); }
        Google.ShowAchievement();
    }

    public void ClickBackButton()
    {
        // Leaves any connected room before returning to the previous game state.
        if (Google.IsRoomConnected()) { Google.LeaveRoom(); }
        GamePlay.GameManager.BackGameState();
    }

    /// <summary>
    /// Fires the six effects in order, each with the same sound, at 0, 0.3, 1.1, 1.9, 2.7 and 3.0
    /// s; StartRullet stops it by name and clears the particles on the next spin.
    /// </summary>
    public IEnumerator FireWork_Co()
    {
        m_particle_FireWork[0].particleSystem.Play();
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false, 1f);

        yield return new WaitForSeconds(0.3f);
        m_particle_FireWork[1].particleSystem.Play();
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false, 1f);

        yield return new WaitForSeconds(0.8f);
        m_particle_FireWork[2].particleSystem.Play();
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false, 1f);

        yield return new WaitForSeconds(0.8f);
        m_particle_FireWork[3].particleSystem.Play();
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false, 1f);

        yield return new WaitForSeconds(0.8f);
        m_particle_FireWork[4].particleSystem.Play();
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false, 1f);

        yield return new WaitForSeconds(0.3f);
        m_particle_FireWork[5].particleSystem.Play();
        GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false, 1f);
    }
}
