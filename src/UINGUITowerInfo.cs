/*
 * Shows a panel for one selected tower: its name, stats text, current and next-level sprites, sell
 * and upgrade costs, and controls for targeting direction and priority. Show(tower) stores the
 * tower, subscribes to the static UnitTower build and destroy events and fills the widgets. Hide
 * clears the selection, unsubscribes and deactivates the panel. The button and hover handlers act
 * on selectedTower, and the slider and popup handlers write the player's choice back to it. A
 * build start on the selected tower hides its upgrade and sell buttons, build completion brings
 * them back, and destroying it closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINGUITowerInfo : UINGUIWindow
{
    /// <summary>
    /// True from a Show with a non-null tower until the next Hide; callers can read it to know
    /// whether the panel is open.
    /// </summary>
    [HideInInspector] public bool isOn = false;

    public UILabel lbName;
    public UILabel lbInfo;

    public NGUIButton butUpgrade;
    public NGUIButton butSell;

    public GameObject rscTooltipObj;
    public UILabel lbRscTooltip;
    /// <summary>
    /// Local position of the cost tooltip, captured after its items are laid out.
    /// </summary>
    Vector3 tooltipStartPos;

    public UILabel lblUpdgradeCost;
    public UILabel lblSellCost;

    /// <summary>
    /// Item 0 is assigned in the scene; the other items are cloned from it, one per resource type.
    /// </summary>
    public List<NGUIRscItem> rscTooltipItems = new List<NGUIRscItem>();
    /// <summary>
    /// The tooltip's own sprite plus every child sprite named "Background".
    /// </summary>
    List<UISprite> spRscTooltipBG = new List<UISprite>();

    /// <summary>
    /// Tower whose data the panel shows; null whenever the panel is hidden, and each handler
    /// returns early on null.
    /// </summary>
    UnitTower selectedTower = null;

    public GameObject goArrow;
    public UISprite sprtCur;
    public UISprite sprtEvolution;
    public UILabel lblLvl2;

    GameObject thisObj;

    public UISlider sliderDirection;
    public UILabel lbDirection;

    public UIPopupList popUpTargetPriority;

    public bool enableTargetDirectionSwitch = true;
    public bool enableTargetPrioritySwitch = true;

    /// <summary>
    /// Popup position from the scene, used as the anchor when the popup is moved below or beside
    /// the direction slider.
    /// </summary>
    Vector3 prioritySwitchStartPos;

    void Awake()
    {
        thisObj = gameObject;

        // Turns on every child UIAnchor so the panel is placed relative to the screen before it is
        // first shown.
        UIAnchor[] anchors = thisObj.GetComponentsInChildren<UIAnchor>();
        for (int i = 0; i < anchors.Length; i++)
        {
            anchors[i].enabled = true;
        }
    }
    void Start()
    {
        butUpgrade.Init();
        butSell.Init();

        // The panel starts hidden and appears only through Show(tower).
        Utility.NGUISetActive(thisObj, false);

        transform.localPosition = Vector3.zero;

        // Must be read here, before any Show moves the popup, or the 55-unit offset would build up
        // on every Show.
        prioritySwitchStartPos = popUpTargetPriority.transform.localPosition;
    }

    /// <summary>
    /// Builds one tooltip item per resource by cloning item 0 and sets each icon from the resource
    /// list.
    /// </summary>
    void InitRscTooltip()
    {
        spRscTooltipBG.Add(rscTooltipObj.GetComponent<UISprite>());
        UISprite[] sprites = rscTooltipObj.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == "Background") spRscTooltipBG.Add(sprites[i]);
        }

        Resource[] resources = GameControl.GetResourceList();
        for (int i = 0; i < resources.Length; i++)
        {
            // Item 0 already exists in the scene and only needs initialising; each later item is a
            // clone.
            if (i == 0)
            {
                rscTooltipItems[i].Init();
            }
            else
            {
                // Clones are spaced 60 units apart horizontally, so with three resources the items
                // sit at x = 0, 60 and 120.
                rscTooltipItems.Add(rscTooltipItems[0].CloneItem("ResourceItem" + (i + 1), new Vector3(i * 60, 0, 0)));
            }

            rscTooltipItems[i].icon.spriteName = resources[i].iconName;
        }

        tooltipStartPos = rscTooltipObj.transform.localPosition;
    }

    public void OnHoverUpgradeButton(GameObject butObj, bool state)
    {
        // A false state means the pointer left the button, so the tooltip is hidden and nothing
        // else changes.
        if (!state)
        {
            Utility.NGUISetActive(rscTooltipObj, false);
            return;
        }

        lbRscTooltip.text = "Cost";

        Utility.NGUISetActive(rscTooltipObj, true);

        // Upgrade cost comes from GetCost, the sell tooltip below uses GetTowerSellValue, so the
        // two buttons share one tooltip object.
        DisplayTooltipInfo(selectedTower.GetCost());
    }
    public void OnHoverSellButton(GameObject butObj, bool state)
    {
        if (!state)
        {
            Utility.NGUISetActive(rscTooltipObj, false);
            return;
        }

        lbRscTooltip.text = "Gain";

        Utility.NGUISetActive(rscTooltipObj, true);
        DisplayTooltipInfo(selectedTower.GetTowerSellValue());
    }

    /// <summary>
    /// Runs over the longer of the value array and the resource list and writes each positive value
    /// into the single sell label, so the label ends up showing the last positive entry. For values
    /// {0, 40, 15} it shows 15.
    /// </summary>
    void DisplaySellInfoCost(int[] rscValue)
    {
        Resource[] list = GameControl.GetResourceList();
        int rscCount = list.Length;

        int j = 0;
        for (int i = 0; i < Mathf.Max(rscValue.Length, rscCount); i++)
        {
            // The length check covers the case where the resource list is longer than the value
            // array.
            if ((i < rscValue.Length) && (rscValue[i] > 0))
            {
                lblSellCost.text = rscValue[i].ToString();
                j++;
            }
        }
    }
    /// <summary>
    /// Same as the sell version, but it writes into the upgrade cost label, so the last positive
    /// cost wins.
    /// </summary>
    void DisplayUpgradeInfoCost(int[] rscValue)
    {
        Resource[] list = GameControl.GetResourceList();
        int rscCount = list.Length;

        int j = 0;
        for (int i = 0; i < Mathf.Max(rscValue.Length, rscCount); i++)
        {
            if ((i < rscValue.Length) && (rscValue[i] > 0))
            {
                lblUpdgradeCost.text = rscValue[i].ToString();
                j++;
            }
        }
    }
    void DisplayTooltipInfo(int[] rscValue)
    {
    }


    public void OnSellButton()
    {
        if (selectedTower != null)
        {
            selectedTower.Sell();

            // Hide runs only after Sell; selling with nothing selected does nothing.
            Hide();
        }
    }
    public void OnUpgradeButton()
    {
        if (selectedTower != null)
        {
            string error = selectedTower.Upgrade();
            // Upgrade returns an empty string on success; any other text is shown to the player as
            // a message.
            if (error != string.Empty)
            {
                UINGUI.DisplayMessage(error);
            }
        }
    }

    /// <summary>
    /// The upgrade button shows only while the tower has a further level and BuildManager reports
    /// that level's tower as available.
    /// </summary>
    void UpdateUpgradeButton(UnitTower tower)
    {
        Utility.NGUISetActive(butUpgrade.rootObj, !tower.GetIsFullyUpdated() && BuildManager.IsTowerAvailable(tower.nextLevelTower));
    }

    /// <summary>
    /// Show(null) hides the panel again at once, so this overload leaves it closed.
    /// </summary>
    public override void Show()
    {
        base.Show();
        Show(null);
    }

    /// <summary>
    /// Fills the whole panel for the given tower; a null tower hides it instead.
    /// </summary>
    public void Show(UnitTower tower)
    {
        base.Show();
        isOn = true;

        selectedTower = tower;

        // Returning here skips the event subscriptions, and unsubscribing in Hide leaves the
        // events unchanged when nothing was subscribed.
        if (selectedTower == null)
        {
            Hide();
            return;
        }

        // Subscriptions are undone in Hide; they let the panel react to the selected tower being
        // upgraded or destroyed while it is open.
        UnitTower.onBuildCompleteE += OnTowerBuildComplete;
        UnitTower.onBuildStartedE += OnTowerBuildStarted;
        UnitTower.onDestroyE += OnTowerDestroyed;

        DisplayTowerInfo();

        Utility.NGUISetActive(thisObj, true);

        // The direction slider applies only to normal or directional AOE towers whose targeting
        // area is not a radius, and only when the switch is enabled.
        bool isDirectionalTower = false;
        if (enableTargetDirectionSwitch)
        {
            if (selectedTower.type == _TowerType.NormalTower ||
                selectedTower.type == _TowerType.DirectionalAOETower)
            {
                if (selectedTower.targetingArea != _TargetingArea.Radius)
                {
                    // Direction is stored in degrees and the slider runs from 0 to 1, so 90
                    // degrees gives 0.25.
                    sliderDirection.value = selectedTower.targetingDirection / 360f;

                    isDirectionalTower = true;

                    Utility.NGUISetActive(sliderDirection.gameObject, true);
                }
            }
        }
        // Each branch that does not show the slider hides it, so a slider left over from a
        // previous tower never stays visible.
        if (!isDirectionalTower) Utility.NGUISetActive(sliderDirection.gameObject, false);

        bool isTowerTargeting = false;
        if (enableTargetPrioritySwitch)
        {
            if (selectedTower.type == _TowerType.NormalTower ||
                selectedTower.type == _TowerType.DirectionalAOETower)
            {
                // The priority popup applies to the same two tower types, but it is hidden for
                // straight-line targeting.
                if (selectedTower.targetingArea != _TargetingArea.StraightLine)
                {
                    // Sets the popup text from the tower's priority using the text Language.Get
                    // returns for each key; a priority not in this chain leaves the popup value as
                    // it was.
                    if (selectedTower.targetPriority == _TargetPriority.Nearest)
                    {
                        popUpTargetPriority.value = Language.Get("Nearest");
                    }
                    else if (selectedTower.targetPriority == _TargetPriority.Weakest)
                    {
                        popUpTargetPriority.value = Language.Get("Weakest");
                    }
                    else if (selectedTower.targetPriority == _TargetPriority.Toughest)
                    {
                        popUpTargetPriority.value = Language.Get("Toughest");
                    }
                    else if (selectedTower.targetPriority == _TargetPriority.First)
                    {
                        popUpTargetPriority.value = Language.Get("First");
                    }
                    else if (selectedTower.targetPriority == _TargetPriority.Random)
                    {
                        popUpTargetPriority.value = Language.Get("Random");
                    }
                    else if (selectedTower.targetPriority == _TargetPriority.OnlyAir)
                    {
                        popUpTargetPriority.value = Language.Get("OnlyAir");
                    }
                    else if (selectedTower.targetPriority == _TargetPriority.OnlyGround)
                    {
                        popUpTargetPriority.value = Language.Get("OnlyGround");
                    }

                    // With the slider visible the popup keeps its scene position; without it the
                    // popup sits 55 units lower.
                    if (isDirectionalTower)
                    { popUpTargetPriority.transform.localPosition = prioritySwitchStartPos; }
                    else
                    {
                        popUpTargetPriority.transform.localPosition = prioritySwitchStartPos + new Vector3(0, -55, 0);
                    }

                    isTowerTargeting = true;

                    // Activation is skipped when the popup is already active in the hierarchy.
                    if (!popUpTargetPriority.gameObject.activeInHierarchy)
                        Utility.NGUISetActive(popUpTargetPriority.gameObject, true);
                }
            }
        }
        // Hides the popup for every tower that did not reach the branch above.
        if (!isTowerTargeting) Utility.NGUISetActive(popUpTargetPriority.gameObject, false);

        //
        // Display button state
        //

        UpdateUpgradeButton(tower);
        // The upgrade cost is written only when the upgrade button is shown, so it uses the same
        // condition as UpdateUpgradeButton.
        DisplaySellInfoCost(selectedTower.GetTowerSellValue());
        if (!selectedTower.GetIsFullyUpdated() && BuildManager.IsTowerAvailable(selectedTower.nextLevelTower))
            DisplayUpgradeInfoCost(selectedTower.GetCost());

        // The arrow and next-level sprite appear only while a further level exists; the sprite
        // name is that tower's unit name.
        if (!(tower.GetIsFullyUpdated()))
        {
            sprtEvolution.spriteName = tower.nextLevelTower.GetComponent<UnitTower>().unitName;
            LANROREX_StaticUtils.NGUIActivate(goArrow, true);
            LANROREX_StaticUtils.NGUIActivate(sprtEvolution.gameObject, true);
        }
        else
        {
            LANROREX_StaticUtils.NGUIActivate(goArrow, false);
            LANROREX_StaticUtils.NGUIActivate(sprtEvolution.gameObject, false);
        }

        sprtCur.spriteName = tower.unitName;
    }

    /// <summary>
    /// Clears the selection and event subscriptions before deactivating the panel so no event
    /// handler works on a stale tower.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        // BuildManager.ClearIndicator2 is called on every Hide, before the selection is cleared.
        BuildManager.ClearIndicator2();

        isOn = false;
        selectedTower = null;

        UnitTower.onBuildCompleteE -= OnTowerBuildComplete;
        UnitTower.onBuildStartedE -= OnTowerBuildStarted;
        UnitTower.onDestroyE -= OnTowerDestroyed;

        Utility.NGUISetActive(thisObj, false);
    }


    /// <summary>
    /// Events come from every tower, so each handler first checks that the event is for the
    /// selected one.
    /// </summary>
    void OnTowerBuildComplete(UnitTower tower)
    {
        if (selectedTower != null)
        {
            if (tower == selectedTower)
            {
                UpdateUpgradeButton(tower);

                // Brings back the sell button hidden by OnTowerBuildStarted and refreshes the text
                // for the new level.
                Utility.NGUISetActive(butSell.rootObj, true);

                DisplayTowerInfo();
            }
        }
    }
    /// <summary>
    /// While the selected tower is building, both action buttons and the cost tooltip are hidden.
    /// </summary>
    void OnTowerBuildStarted(UnitTower tower)
    {
        if (selectedTower != null)
        {
            if (tower == selectedTower)
            {
                Utility.NGUISetActive(butUpgrade.rootObj, false);
                Utility.NGUISetActive(butSell.rootObj, false);

                Utility.NGUISetActive(rscTooltipObj, false);
            }
        }
    }
    /// <summary>
    /// Closing the panel here drops the reference to the destroyed tower.
    /// </summary>
    void OnTowerDestroyed(UnitTower tower)
    {
        if (selectedTower != null)
        {
            if (tower == selectedTower)
            {
                Hide();
            }
        }
    }


    /// <summary>
    /// Slider callback; it writes the direction only under the same type and area rules Show uses
    /// to show the slider.
    /// </summary>
    public void OnTowerTargetingDirection()
    {
        if (selectedTower == null)
        {
            return;
        }

        if (selectedTower.type == _TowerType.NormalTower ||
            selectedTower.type == _TowerType.DirectionalAOETower)
        {
            if (selectedTower.targetingArea != _TargetingArea.Radius)
            {
                // Slider value times 360, truncated to a whole degree: 0.2537 gives 91.33, stored
                // as 91.
                float targetDir = (int)(sliderDirection.value * 360);
                selectedTower.SetTargetingDirection(targetDir);
                lbDirection.text = targetDir.ToString("f0");
            }
        }
    }
    /// <summary>
    /// Popup callback; it rebuilds the option list for the tower's target mode, then maps the
    /// chosen text to a priority index.
    /// </summary>
    public void OnTowerTargetingPriority()
    {
        if (selectedTower == null)
        {
            return;
        }

        // Air-mode towers get seven options with OnlyAir and OnlyGround; other towers get the
        // first five.
        if (selectedTower.targetMode == _TargetMode.Air)
        {
            // The two extra entries are added only when exactly five exist, so repeated calls
            // never add them twice.
            if (popUpTargetPriority.items.Count == 5)
            {
                popUpTargetPriority.items.Add(Language.Get("OnlyAir"));
                popUpTargetPriority.items.Add(Language.Get("OnlyGround"));
            }
            popUpTargetPriority.items[0] = Language.Get("First");
            popUpTargetPriority.items[1] = Language.Get("Nearest");
            popUpTargetPriority.items[2] = Language.Get("Weakest");
            popUpTargetPriority.items[3] = Language.Get("Toughest");
            popUpTargetPriority.items[4] = Language.Get("Random");

            popUpTargetPriority.items[5] = Language.Get("OnlyAir");
            popUpTargetPriority.items[6] = Language.Get("OnlyGround");
        }
        else
        {
            // Removes the two air-only entries at indices 5 and 6 when the list holds all seven.
            if (popUpTargetPriority.items.Count == 7)
            {
                popUpTargetPriority.items.RemoveRange(5, 2);
            }
            popUpTargetPriority.items[0] = Language.Get("First");
            popUpTargetPriority.items[1] = Language.Get("Nearest");
            popUpTargetPriority.items[2] = Language.Get("Weakest");
            popUpTargetPriority.items[3] = Language.Get("Toughest");
            popUpTargetPriority.items[4] = Language.Get("Random");
        }

        if (selectedTower.type == _TowerType.NormalTower ||
            selectedTower.type == _TowerType.DirectionalAOETower)
        {
            if (selectedTower.targetingArea != _TargetingArea.StraightLine)
            {
                // The popup holds display text, so the match is made against the same Language.Get
                // results used to fill the list; the order First, Nearest, Weakest, Toughest,
                // Random, OnlyAir, OnlyGround gives indices 0 to 6.
                string popupValue = popUpTargetPriority.value;

                if (popupValue == Language.Get("First"))
                {
                    selectedTower.SetTargetPriority(0);
                }
                else if (popupValue == Language.Get("Nearest"))
                {
                    selectedTower.SetTargetPriority(1);
                }
                else if (popupValue == Language.Get("Weakest"))
                {
                    selectedTower.SetTargetPriority(2);
                }
                else if (popupValue == Language.Get("Toughest"))
                {
                    selectedTower.SetTargetPriority(3);
                }
                else if (popupValue == Language.Get("Random"))
                {
                    selectedTower.SetTargetPriority(4);
                }
                else if (popupValue == Language.Get("OnlyAir"))
                {
                    selectedTower.SetTargetPriority(5);
                }
                else if (popupValue == Language.Get("OnlyGround"))
                {
                    selectedTower.SetTargetPriority(6);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the name, info text and evolution text; called on Show and after a build
    /// completes.
    /// </summary>
    public void DisplayTowerInfo()
    {
        if (selectedTower == null)
        {
            return;
        }

        lbName.text = Language.Get(selectedTower.unitName);
        // The text comes from the tower's own GetTowerInfoText, not from the method of the same
        // name in this class.
        string info = selectedTower.GetTowerInfoText();

        lbInfo.text = info;
        lblLvl2.text = selectedTower.GetEvolutionInfosText();
    }
    /// <summary>
    /// Builds a multi-line stats string whose sections depend on the tower type: resource income,
    /// support buffs, or combat stats with effects.
    /// </summary>
    string GetTowerInfoText()
    {
        string info = string.Empty;

        _TowerType type = selectedTower.type;

        // Support towers have no target mode line.
        if (type != _TowerType.SupportTower)
        {
            info += "Type : " + selectedTower.targetMode + "\n";
        }

        if (type == _TowerType.ResourceTower)
        {
            int[] incomes = selectedTower.GetIncomes();
            string cdString = selectedTower.GetCooldown().ToString("f1");
            Resource[] list = GameControl.GetResourceList();
            for (int i = 0; i < incomes.Length; i++)
            {
                if (incomes[i] > 0)
                {
                    info = "Increase " + list[i].name + " by " + incomes[i].ToString("0") + " for every " + cdString + "sec\n\n";
                }
            }
        }
        else if (type == _TowerType.SupportTower)
        {
            // Each buff line appears only when its value is non-zero; fractions are shown as
            // percentages, so 0.15 becomes 15%.
            BuffStat buff = selectedTower.GetBuff();
            if (buff.damageBuff != 0)
                info += " - Buff damage by " + (buff.damageBuff * 100).ToString("f0") + "%\n\n";
            if (buff.rangeBuff != 0)
                info += " - Buff range by " + (buff.rangeBuff * 100).ToString("f0") + "%\n\n";
            if (buff.cooldownBuff != 0)
                info += " - Reduce CD by " + (buff.cooldownBuff * 100).ToString("f0") + "%\n\n";
            if (buff.regenHP != 0)
                info += " - Renegerate HP by " + (buff.regenHP).ToString("f1") + " per seconds\n\n";
        }
        else
        {
            // Shows a single damage value when min and max match, otherwise a range such as
            // 4.0-6.5.
            if (selectedTower.GetDamageMax() > 0)
            {
                float dmgMin = selectedTower.GetDamageMin();
                float dmgMax = selectedTower.GetDamageMax();
                if (dmgMin == dmgMax) info += "Damage : " + (dmgMin).ToString("f1");
                else info += "Damage : " + (dmgMin).ToString("f1") + "-" + (dmgMax).ToString("f1");
            }

            // When a next level exists, its buffed maximum damage is appended in colour after the
            // current damage.
            if (selectedTower.nextLevelTower != null)
            {
                info += "   [12eecc](lvl" + (selectedTower.GetLevel() + 1) + ") : " + selectedTower.GetDamageBuffed(selectedTower.SimulateBuffDamage(selectedTower.GetUpgradeStat().damageMax)).ToString("f1");
                info += "[-]";
            }

            info += "\n";

            // Rate is shots per second, the inverse of the cooldown: a cooldown of 0.5 gives
            // 2.0/s. Mines and a zero cooldown skip this line, which also avoids dividing by zero.
            if (type != _TowerType.Mine)
                if (selectedTower.GetCooldown() > 0)
                    info += "Rate : " + (1 / selectedTower.GetCooldown()).ToString("F1") + "/s";

            if (selectedTower.nextLevelTower != null)
            {
                info += "   [12eecc](lvl" + (selectedTower.GetLevel() + 1) + ") : " + (selectedTower.GetUpgradeStat().cooldown).ToString("f1");
                info += "[-]";
            }

            info += "\n";

            if (type == _TowerType.NormalTower || type == _TowerType.Mine)
            {
                if (selectedTower.GetAoeRadius() > 0)
                    info += "AOE Radius: " + selectedTower.GetRange().ToString("f1") + "\n";
            }

            info += "\n";

            if (selectedTower.bZoneDamage)
            {
                info += "Zone Damage";
            }

            // Each effect helper returns an empty string when the effect is off, so only active
            // effects add a line.
            string effectLabels = AddCriticalLabel();
            if (effectLabels != string.Empty) info += effectLabels + "\n";

            effectLabels = AddStunLabel();
            if (effectLabels != string.Empty) info += effectLabels + "\n";

            effectLabels = AddDotLabel();
            if (effectLabels != string.Empty) info += effectLabels + "\n";

            effectLabels = AddSlowLabel();
            if (effectLabels != string.Empty) info += effectLabels + "\n";

            effectLabels = AddInstantKillLabel();
            if (effectLabels != string.Empty) info += effectLabels + "\n";

            if (selectedTower.GetShieldBreaker() > 0)
                info += ((selectedTower.GetShieldBreaker()) * 100).ToString("f0") + "% chance chance to disable target's shield regeneration\n\n";
            if (selectedTower.GetShieldPiercing() > 0)
                info += ((selectedTower.GetShieldPiercing()) * 100).ToString("f0") + "% chance to bypass target's shield\n\n";

            if (selectedTower.GetDamageShieldOnly())
            {
                info += "damage effective against shield only\n\n";
            }
        }

        return info;
    }
    /// <summary>
    /// Needs both a positive chance and a positive duration; 0.25 and 1.5 give "25% chance to stun
    /// target for 1.5sec".
    /// </summary>
    string AddStunLabel()
    {
        string info = string.Empty;

        Stun stun = selectedTower.GetStun();
        if (stun.chance > 0 && stun.duration > 0)
        {
            info += (stun.chance * 100).ToString("f0") + "% chance to stun target for " + (stun.duration).ToString("f1") + "sec\n";
        }

        return info;
    }
    /// <summary>
    /// Writes the critical lines only when the chance is positive and either the multiplier exceeds
    /// 1 or the flat bonus is positive.
    /// </summary>
    string AddCriticalLabel()
    {
        string info = string.Empty;

        float chance = selectedTower.GetCriticalChance();
        if (chance > 0)
        {
            float modifier = selectedTower.GetCriticalModifier();
            float bonus = selectedTower.GetCriticalBonus();
            if (modifier > 1 || bonus > 0)
            {
                info += "critical chance: " + (chance * 100).ToString("f0") + "%\n";

                info += "critical bonus: ";
                // Shows the multiplier alone, the flat bonus alone, or both: a modifier of 1.5
                // with a bonus of 10 gives "150%+10".
                if (modifier > 1 && bonus <= 0)
                {
                    info += (modifier * 100).ToString("f0") + "%\n";
                }
                else if (modifier <= 1 && bonus > 0)
                {
                    info += bonus + "\n";
                }
                else
                {
                    info += (modifier * 100).ToString("f0") + "%+" + bonus + "\n";
                }
            }
        }

        return info;
    }
    /// <summary>
    /// Uses the total damage over the whole duration, and writes nothing when that total is zero or
    /// less.
    /// </summary>
    string AddDotLabel()
    {
        string info = string.Empty;

        Dot dot = selectedTower.GetDot();
        float dotDmg = dot.GetTotalDamage();
        if (dotDmg > 0)
        {
            string ln = "Cause " + dotDmg.ToString("f1") + " damage over the next " + dot.duration + " sec\n";
            info += ln;
        }

        return info;
    }
    string AddSlowLabel()
    {
        string info = string.Empty;

        Slow slow = selectedTower.GetSlow();
        if (slow.duration > 0)
        {
            // A slow factor of 0.3 reads as 30%; this line starts with its own blank line.
            string ln = "\nSlow target by " + (slow.slowFactor * 100).ToString("f0") + "% for " + (slow.duration).ToString("f1") + "sec\n";
            info += ln;
        }

        return info;
    }
    string AddInstantKillLabel()
    {
        string info = string.Empty;

        InstantKill instKill = selectedTower.GetInstantKill();
        if (instKill.IsOn())
        {
            string ln = string.Empty;
            // A threshold below 1 means the effect works only under that HP fraction; a threshold
            // of 1 or more is written as a plain kill chance.
            if (instKill.HPThreshold < 1)
            {
                ln = (instKill.chance * 100).ToString("f0") + "% chance to instantly kill target with " + (instKill.HPThreshold * 100).ToString("f0") + "% or lower HP\n";
            }
            else
            {
                ln = (instKill.chance * 100).ToString("f0") + "% chance to kill target\n";
            }
            info += ln;
        }

        return info;
    }

}
