/*
 * Shows the next wave's sub-waves as icons with counts, either as a compact preview grid or as an
 * expanded list that also gives HP and a speed label. Start creates one item widget per sub-wave
 * of the largest wave by cloning the first item. FillWaveInfo and ShowWaveInfos then activate as
 * many items as the next wave needs and resize the backgrounds. While the component is enabled, a
 * cleared wave refills the preview through SpawnManager events. Hide and CloseWaveInfos switch
 * from the expanded list back to the preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINGUIWavePreview : UINGUIWindow
{
    /// <summary>
    /// Static event raised at the start of each ShowWaveInfos call, before the expanded list is
    /// shown.
    /// </summary>
    public static StaticCollection.EventSimple evtPreviewOpened;

    public GameObject previewObj;

    public UISprite sprtWavePreview;
    public UISprite sprtNextWave;

    public GameObject panel;

    GameObject thisObj;

    int iWaveId = 0;

    /// <summary>
    /// Preview grid items; item 0 comes from the scene and the rest are cloned in InitWaveInfo.
    /// </summary>
    public List<NGUIRscItem> unitItems = new List<NGUIRscItem>();
    List<UISprite> spPreviewBG = new List<UISprite>();

    public UISprite sprtWaveInfosBg;
    /// <summary>
    /// Expanded-list items, created alongside the preview items with the same count.
    /// </summary>
    public List<NGUIRscItem2> unitItemsInfos = new List<NGUIRscItem2>();

    void Awake()
    {
        thisObj = gameObject;

        UIAnchor[] anchors = thisObj.GetComponentsInChildren<UIAnchor>();
        for (int i = 0; i < anchors.Length; i++)
        {
            anchors[i].enabled = true;
        }

        // The object starts inactive, so Unity runs Start only once something activates it.
        NGUITools.SetActive(gameObject, false);
    }

    void Start()
    {
        // Items must exist before FillWaveInfo indexes them, so this order is required.
        InitWaveInfo();
        FillWaveInfo();

        NGUITools.SetActive(sprtWaveInfosBg.gameObject, false);
    }

    void InitWaveInfo()
    {
        spPreviewBG.Add(previewObj.GetComponent<UISprite>());
        UISprite[] sprites = previewObj.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == "Background") spPreviewBG.Add(sprites[i]);
        }

        // The widest wave sets how many items to create, so no later wave needs more widgets than
        // exist.
        int maxCount = 0;
        Wave[] allWaves = SpawnManager.GetAllWaves();
        foreach (Wave wave in allWaves)
        {
            if (wave.subWaves.Length > maxCount)
            {
                maxCount = wave.subWaves.Length;
            }
        }

        int column = 0;
        int row = 0;
        int infoRow = 0;
        for (int i = 0; i < maxCount; i++)
        {
            if (i == 0)
            {
                unitItems[i].Init();
                unitItemsInfos[i].Init();
            }
            else
            {
                // Preview items fill two columns 105 apart, with rows 60 apart: for five items the
                // positions are (0,0), (105,0), (0,-60), (105,-60) and (0,-120).
                unitItems.Add(unitItems[0].CloneItem("UnitItem" + (i + 1), new Vector3(column * 105, -row * 60, 0)));
                // Expanded items form one column, each 60 units below the last.
                unitItemsInfos.Add(unitItemsInfos[0].CloneItem("UnitItem" + (i + 1), new Vector3(0, -infoRow * 60, 0)));
            }
            infoRow++;
            column++;
            if (column == 2)
            {
                column = 0;
                row++;
            }
        }
    }
    public void HideInfos()
    {
        Color col = sprtNextWave.color;
        col.a = 0;
        sprtNextWave.color = col;

        col = sprtWavePreview.color;
        col.a = 0;
        sprtWavePreview.color = col;
    }
    public void ShowInfos()
    {
        Color col = sprtNextWave.color;
        col.a = 1;
        sprtNextWave.color = col;

        col = sprtWavePreview.color;
        col.a = 1;
        sprtWavePreview.color = col;
    }

    void OnWaveFinish(int _id)
    {
        ShowWavePreview(true);
    }
    /// <summary>
    /// Showing the panel also refreshes its contents; hiding only deactivates it.
    /// </summary>
    public void ShowWavePreview(bool _b)
    {
        NGUITools.SetActive(panel, _b);

        if (_b)
            FillWaveInfo();
    }

    void OnEnable()
    {
        SpawnManager.onWaveStartSpawnE += UpdateWaveInfo;
        SpawnManager.onWaveClearedE += OnWaveFinish;
    }
    void OnDisable()
    {
        SpawnManager.onWaveStartSpawnE -= UpdateWaveInfo;
        SpawnManager.onWaveClearedE -= OnWaveFinish;
    }

    /// <summary>
    /// Fills the preview grid for the next wave, hides unused items, and sizes the backgrounds to
    /// the rows in use.
    /// </summary>
    void FillWaveInfo()
    {
        Wave curWave = SpawnManager.GetNextWave();
        UnitCreep unitCreep;
        int validItem = 0;
        if (curWave != null)
        {
            for (int i = 0; i < unitItems.Count; i++)
            {
                NGUIRscItem item = unitItems[i];
                if (i < curWave.subWaves.Length)
                {
                    Utility.SetActive(item.rootObj, true);
                    item.label.text = curWave.subWaves[i].count.ToString();

                    unitCreep = curWave.subWaves[i].unit.GetComponent<UnitCreep>();
                    // Flying units use the group icon only for more than one unit spawned less
                    // than a second apart.
                    if (unitCreep.flying)
                    {
                        if (curWave.subWaves[i].interval < 1f && curWave.subWaves[i].count != 1)
                        {
                            item.icon.spriteName = "creep_air_group";
                        }
                        else
                        {
                            item.icon.spriteName = "creep_air";
                        }
                    }
                    else
                    {
                        // Ground units count as single when spaced more than a second apart or
                        // alone, so an interval of exactly 1 with several units shows as a group.
                        // Speeds below 3 pick the slow variant.
                        if (curWave.subWaves[i].interval > 1f || curWave.subWaves[i].count == 1)
                        {
                            if (unitCreep.moveSpeed < 3f)
                            {
                                item.icon.spriteName = "creep_land_slow";
                            }
                            else
                            {
                                item.icon.spriteName = "creep_land";
                            }
                        }
                        else
                        {
                            if (unitCreep.moveSpeed < 3f)
                            {
                                item.icon.spriteName = "creep_land_group_slow";
                            }
                            else
                            {
                                item.icon.spriteName = "creep_land_group";
                            }
                        }
                    }

                    validItem++;
                }
                else
                {
                    Utility.SetActive(item.rootObj, false);
                }
            }
        }
        else
        {
            // With no next wave the whole component is deactivated.
            Utility.SetActive(thisObj, false);
        }

        int targetW = 270;
        for (int i = 0; i < spPreviewBG.Count; i++)
        {
            spPreviewBG[i].width = targetW;
            // Integer division counts extra rows of two beyond the first: five items give (5 - 1)
            // / 2 = 2, so the height is 130 + 120 = 250. No items give 130.
            spPreviewBG[i].height = 130 + Mathf.Max(0, (validItem - 1) / 2) * 60;
        }
    }

    /// <summary>
    /// Switches from the preview to the expanded list and fills each item with count, icon, HP and
    /// speed label.
    /// </summary>
    public void ShowWaveInfos()
    {
        if (evtPreviewOpened != null) evtPreviewOpened();

        Show();
        NGUITools.SetActive(sprtWaveInfosBg.gameObject, true);
        NGUITools.SetActive(previewObj, false);

        Wave curWave = SpawnManager.GetNextWave();
        UnitCreep unitCreep;
        int validItem = 0;
        if (curWave != null)
        {
            for (int i = 0; i < unitItemsInfos.Count; i++)
            {
                NGUIRscItem2 item = unitItemsInfos[i];
                if (i < curWave.subWaves.Length)
                {
                    Utility.SetActive(item.rootObj, true);
                    item.label.text = curWave.subWaves[i].count.ToString();

                    unitCreep = curWave.subWaves[i].unit.GetComponent<UnitCreep>();
                    if (unitCreep.flying)
                    {
                        if (curWave.subWaves[i].interval < 1f && curWave.subWaves[i].count != 1)
                        {
                            item.icon.spriteName = "creep_air_group";
                        }
                        else
                        {
                            item.icon.spriteName = "creep_air";
                        }
                    }
                    else
                    {
                        if (curWave.subWaves[i].interval > 1f || curWave.subWaves[i].count == 1)
                        {
                            if (unitCreep.moveSpeed < 3f)
                            {
                                item.icon.spriteName = "creep_land_slow";
                            }
                            else
                            {
                                item.icon.spriteName = "creep_land";
                            }
                        }
                        else
                        {
                            if (unitCreep.moveSpeed < 3f)
                            {
                                item.icon.spriteName = "creep_land_group_slow";
                            }
                            else
                            {
                                item.icon.spriteName = "creep_land_group";
                            }
                        }
                    }

                    string speedLabel = "[f59a0b]" + Language.Get("FAST") + " [-] ";
                    float unitSpeed = unitCreep.moveSpeed;
                    // A value of -1 in an override field means the unit's own value is kept; the
                    // same rule applies to HP below.
                    if (curWave.subWaves[i].overrideMoveSpd != -1) unitSpeed = curWave.subWaves[i].overrideMoveSpd;

                    if (curWave.subWaves[i].overrideHP == -1)
                    {
                        item.labelHp.text = "HP : " + unitCreep.GetFullHP().ToString();
                    }
                    else
                    {
                        item.labelHp.text = "HP : " + curWave.subWaves[i].overrideHP.ToString();
                    }

                    // Speeds below 3 read SLOW, above 4 SUPER_FAST, and 3 to 4 inclusive keep
                    // FAST.
                    if (unitSpeed < 3f)
                    {
                        speedLabel = "[c71414]" + Language.Get("SLOW") + "[-] ";
                    }
                    else if (unitSpeed > 4f)
                    {
                        speedLabel = "[82b130]" + Language.Get("SUPER_FAST") + "[-] ";
                    }


                    item.labelSpeed.text = speedLabel;

                    validItem++;
                }
                else
                {
                    Utility.SetActive(item.rootObj, false);
                }
            }
        }
        else
        {
            Utility.SetActive(thisObj, false);
        }

        sprtWaveInfosBg.width = 500;
        // One row per item: three items give 130 + 2 × 60 = 250.
        sprtWaveInfosBg.height = 130 + Mathf.Max(0, validItem - 1) * 60;
    }
    /// <summary>
    /// Besides the base hide, it restores the preview and hides the expanded list.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        NGUITools.SetActive(sprtWaveInfosBg.gameObject, false);
        NGUITools.SetActive(previewObj, true);
    }

    /// <summary>
    /// Like Hide, but without telling the parent about the overlay.
    /// </summary>
    public void CloseWaveInfos()
    {
        NGUITools.SetActive(sprtWaveInfosBg.gameObject, false);
        NGUITools.SetActive(previewObj, true);
    }

    void UpdateWaveInfo(int waveID)
    {
    }
}
