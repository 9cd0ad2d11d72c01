/*
 * Drives a level through the host's frame stepping and simulated mouse input to check the ability
 * system: aiming and firing, energy and cooldown, refusals, regeneration, hidden buttons during a
 * wave intro, abilities bought as perks and unlock announcements. Play builds the level through
 * LevelScene.Start with Abilities as setup, and Fight also launches the first wave. Aim and
 * Release share the field pressed, so each Release must follow an Aim. Tests read results from UI
 * labels, AbilityManager statics and messages found by name, and each test ends by expecting
 * Host.Errors to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AbilityTests : GameTest
{
    LevelScene s;
    /// <summary>
    /// The button object Aim pressed; Release unpresses this same object, so it must be set by an
    /// Aim first.
    /// </summary>
    GameObject pressed;

    /// <summary>
    /// Copies the given values into the effect's value array from index 0; more values than the
    /// array holds make CopyTo throw.
    /// </summary>
    static AbilityEffect Effect(_AbilityEffects type, params float[] values)
    {
        var e = new AbilityEffect();
        e.SetType(type);
        values.CopyTo(e.value, 0);
        return e;
    }

    /// <summary>
    /// The level's abilities: Frost active (30 energy, 5 s cooldown, radius 3: 4 damage, a 1 s stun, then half
    /// speed for 3 s); AirStrike (the level's) and DamageBoost locked behind NewAbility perks (keys 20, 21, 2 stars
    /// each). A full energy bar, the ability indicator, a ground of 24 x 24, the ability button on the UI layer
    /// with its collider.
    /// </summary>
    static void Abilities(LevelScene l)
    {
        AbilityManager am = l.abilities;
        // Frost goes after the entry the level already supplies, so abilityList is 0 for that
        // entry, 1 for Frost and 2 for DamageBoost; tests elsewhere rely on these indices, e.g.
        // abilityList[1] is Frost.
        am.abilityList.Add(new Ability { name = "Frost", icon = new Texture { name = "Frost" }, energy = 30, damage = 4, effects = { Effect(_AbilityEffects.AOEStun, 1), Effect(_AbilityEffects.AOESlow, 0.5f, 3) } });
        am.abilityList.Add(new Ability { name = "DamageBoost", icon = new Texture { name = "DamageBoost" }, enabled = false });
        am.energy = am.fullEnergy;
        am.indicator = Host.Child(am.gameObject, "AbilityIndicator");
        // With i = 0 and 1 this picks indices 0 and 2, so the perks keyed 20 and 21 unlock the
        // level's own ability and DamageBoost, and Frost gets no perk; costs { 0, 2 } holds 2 in
        // its second slot.
        for (int i = 0; i < 2; i++)
            l.perks.perkList.Add(new Perk { name = am.abilityList[2 * i].name, type = _PerkType.NewAbility, abilityName = am.abilityList[2 * i].name, abilityID = 20 + i, costs = new[] { 0, 2 } });
        ((BoxCollider)l.cameraControl.colRayCast).size = new Vector3(24, 0.1f, 24);
        GameObject b = l.abilityButtons.abilityButtons[0].rootObj;
        b.transform.localPosition = new Vector3(6, -4, 0);
        // The collider plus layer 5 let UI ray casts find the button, which the test that releases
        // over the button needs to cancel the aim.
        b.AddComponent<BoxCollider>();
        b.layer = 5;
    }

    /// <summary>The level with its abilities, the tip closed.</summary>
    void Play(Action<LevelScene> more = null)
    {
        // Abilities runs before the extra setup, so tests can change the entries it added, e.g.
        // Frost's cost or DamageBoost's enabled flag.
        s = LevelScene.Start(setup: l => { Abilities(l); if (more != null) more(l); });
        s.Ok();
    }

    /// <summary>Plays, launches the first wave and waits for its intro to end.</summary>
    void Fight()
    {
        Play();
        // Clicking spawn starts the wave intro, which hides the ability buttons; waiting until
        // button 0 is active again plus two frames puts the test past the intro.
        UICamera.Click(s.hud.goBtnSpawn);
        RunUntil(() => Button(0).rootObj.activeSelf);
        Host.Frames(2);
    }

    NGUIButton Button(int i) { return s.abilityButtons.abilityButtons[i]; }
    /// <summary>
    /// Projects through the UI camera rather than the main camera, giving the screen point at which
    /// a press lands on a UI object.
    /// </summary>
    static Vector3 OnScreen(GameObject go) { return UINGUI.uiCam.WorldToScreenPoint(go.transform.position); }
    static string[] Shown()
    {
        // Each global message is a clone with this name, so the array lists the texts of all
        // messages shown, in the order the scene returns them.
        return Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => l.name == "GlobalMessage(Clone)").Select(l => l.text).ToArray();
    }
    static UnitCreep[] Creeps()
    {
        // Only active creeps, sorted by x descending, so c[0] is the creep furthest along x and
        // the one the tests aim at.
        return Object.FindObjectsOfType(typeof(UnitCreep)).Cast<UnitCreep>().Where(c => c.gameObject.activeInHierarchy).OrderByDescending(c => c.transform.position.x).ToArray();
    }

    /// <summary>Presses ability button i (the mouse goes down over it) and drags the cursor to a screen point.</summary>
    void Aim(int i, Vector3 screen)
    {
        pressed = Button(i).rootObj;
        // The mouse goes down over the button for one frame before the cursor moves, so the press
        // registers on the button; the second step lets the aim follow the cursor to the target.
        Input.PressMouse(0, OnScreen(pressed));
        UICamera.Press(pressed, true);
        Host.Step(Host.FrameTime);
        Input.mousePosition = screen;
        Host.Step(Host.FrameTime);
    }
    void AimAt(int i, Vector3 world) { Aim(i, s.mainCamera.WorldToScreenPoint(world)); }

    void Release()
    {
        // Releases wherever the cursor was left, so a test can move Input.mousePosition between
        // Aim and Release to choose the drop point.
        Input.ReleaseMouse(0, Input.mousePosition);
        UICamera.Press(pressed, false);
        Host.Step(Host.FrameTime);
    }

    [Fact]
    public void AnAbilityFiredAtCreepsSpendsEnergyAndDamagesStunsAndSlowsThoseInItsRadius()
    {
        Fight();
        Assert.Equal("Frost", Button(0).spriteIcon.spriteName);
        Assert.Equal(new[] { "energy", "coin", "star" }, s.abilityButtons.rscAbilityCost.Select(r => r.icon.spriteName));
        UnitCreep[] c = Creeps();
        Vector3 camera = s.mainCamera.transform.position, at = c[0].transform.position;

        AimAt(0, at);
        Assert.Equal(0, AbilityManager.GetSelectedAbilityID());
        Assert.False(Button(0).spriteIcon.enabled);
        Assert.True(s.abilities.indicator.activeSelf);
        Assert.True(Vector3.Distance(at, s.abilities.indicator.transform.position) < 1);
        Assert.Equal(camera, s.mainCamera.transform.position);
        Release();
        Vector3 stunned = c[0].transform.position, walking = c[1].transform.position;
        // Frost's radius 3 catches only c[0]: its 10 HP drop by 4 to 6, while c[1] stays at 10;
        // energy 100 minus Frost's 30 gives 70.
        Assert.Equal(new[] { 6f, 10f }, c.Select(x => x.GetCurrentHP()));
        Assert.Equal("70 / 100", s.hud.energyItem.label.text);
        Assert.True(Button(0).spriteIcon.enabled);
        Assert.Equal(Color.black, Button(0).spriteIcon.color);
        // A fill amount near 0 with a black icon means the cooldown has just begun.
        Assert.True(Button(0).spriteIcon.fillAmount < 0.05f);
        Assert.Equal(-1, AbilityManager.GetSelectedAbilityID());
        Assert.False(s.abilities.indicator.activeSelf);
        Assert.Empty(Shown());

        // During the 1 s stun c[0] does not move, while c[1] covers 2.7 in 0.9 s, a speed of 3 per
        // second.
        Host.Run(0.9f);
        Assert.Equal(stunned, c[0].transform.position);
        Assert.Equal(2.7f, c[1].transform.position.x - walking.x, 1);
        Host.Run(0.3f);
        float x = c[0].transform.position.x;
        // Past the stun the half-speed slow applies: 1 s at 3 / 2 per second moves c[0] by 1.5.
        Host.Run(1);
        Assert.Equal(1.5f, c[0].transform.position.x - x, 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AButtonOnCooldownFillsUpAndRefusesUntilItIsWhiteAgain()
    {
        Fight();
        AimAt(0, Creeps()[0].transform.position);
        Release();
        // 2.5 s of Frost's 5 s cooldown fills the icon to 0.5, and aiming then gives the cooldown
        // message without selecting the ability.
        Host.Run(2.5f);
        Assert.Equal(0.5f, Button(0).spriteIcon.fillAmount, 1);
        Assert.Equal(Color.black, Button(0).spriteIcon.color);
        AimAt(0, Creeps()[0].transform.position);
        Assert.Equal(new[] { "Ability is on cooldown" }, Shown());
        Assert.Equal(-1, AbilityManager.GetSelectedAbilityID());
        Assert.True(Button(0).spriteIcon.enabled);
        Release();

        // Another 2.5 s completes the cooldown: full fill, white icon, and aiming selects Frost
        // again.
        Host.Run(2.5f);
        Assert.Equal(1, Button(0).spriteIcon.fillAmount);
        Assert.Equal(Color.white, Button(0).spriteIcon.color);
        AimAt(0, Creeps()[0].transform.position);
        Assert.Equal(0, AbilityManager.GetSelectedAbilityID());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReleasesOffTargetOverTheUiOrARightClickFireNothing()
    {
        Play();
        // A ground point with no creep gives "Invalid Target"; the top of the screen misses the
        // ground, hides the indicator and gives "Invalid position".
        AimAt(0, new Vector3(0, 0, -2));
        Release();
        Assert.Equal(new[] { "Invalid Target" }, Shown());
        Aim(0, new Vector3(0, Screen.height, 0));
        Assert.False(s.abilities.indicator.activeSelf);
        Release();
        Assert.Equal(new[] { "Invalid Target", "Invalid position" }, Shown());

        AimAt(0, new Vector3(0, 0, -2));
        // Moving the cursor back onto the button before release cancels the aim without a message,
        // as the count of 2 below confirms.
        Input.mousePosition = OnScreen(Button(0).rootObj);
        Release();
        Assert.Equal(-1, AbilityManager.GetSelectedAbilityID());
        Assert.True(Button(0).spriteIcon.enabled);

        AimAt(0, new Vector3(0, 0, -2));
        // A right-button release also cancels the selection, and the left Release that follows
        // adds no message.
        Input.ReleaseMouse(1, Input.mousePosition);
        Host.Step(Host.FrameTime);
        Assert.Equal(-1, AbilityManager.GetSelectedAbilityID());
        Release();
        Assert.Equal(2, Shown().Length);
        // Energy still 100 and Frost's cooldown still 0: none of the refused or cancelled aims
        // spent anything.
        Assert.Equal(100, AbilityManager.GetCurrentEnergy());
        Assert.Equal(0, s.abilities.abilityList[1].cooldown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TooLittleEnergyOrResourcesRefusesTheAbility()
    {
        Play(l =>
        {
            // 20 energy is below Frost's 30; Quake, priced 500 in the first resource, becomes
            // button 1 because the perk abilities are still locked.
            l.abilities.energy = 20;
            l.abilities.abilityList.Add(new Ability { name = "Quake", icon = new Texture { name = "Quake" }, costs = new[] { 500, 0 } });
        });
        AimAt(0, new Vector3(0, 0, -2));
        Release();
        AimAt(1, new Vector3(0, 0, -2));
        Release();
        Assert.Equal(new[] { "Insufficient energy", "Insufficient Resource" }, Shown());
        Assert.True(Button(0).spriteIcon.enabled && Button(1).spriteIcon.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnergyRegeneratesToItsMaximumOnTheHud()
    {
        Play(l => l.abilities.energy = 97);
        Host.Frames(1);
        // One frame of regeneration from 97 may already show 98 or 99, so the test accepts any of
        // the three.
        Assert.Matches("^9[789] / 100$", s.hud.energyItem.label.text);
        Host.Run(3);
        // Three seconds bring energy to the 100 maximum and it stays capped there.
        Assert.Equal("100 / 100", s.hud.energyItem.label.text);
        Assert.Equal(100, AbilityManager.GetCurrentEnergy());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AbilityButtonsHideWhileAWaveIntroPlays()
    {
        Play();
        UICamera.Click(s.hud.goBtnSpawn);
        Assert.False(Button(0).rootObj.activeSelf);
        // Buttons stay hidden at 1.9 s and show by 2.1 s, so the intro ends between the two.
        Host.Run(1.9f);
        Assert.False(Button(0).rootObj.activeSelf);
        Host.Run(0.2f);
        Assert.True(Button(0).rootObj.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)] // no ability at the start: the hidden template becomes the first button
    public void AnAbilityPerkBoughtInTheLevelAddsItsButton(bool frost)
    {
        // n is the index the bought ability's button gets: after Frost when Frost is enabled,
        // otherwise 0, where the hidden template is reused.
        int n = frost ? 1 : 0;
        Play(l =>
        {
            l.abilities.abilityList[1].enabled = frost;
            // Entry 0, the ability the perk unlocks, is given a cost of 5 so the hover below shows
            // the coin row.
            l.abilities.abilityList[0].costs = new[] { 5 };
            PerkScene.InLevel(l);
        });
        // Buys perk 0, the one keyed 20 that unlocks the level's own ability.
        PerkScene.BuyInLevel(s, 0);
        Host.Step(Host.FrameTime);

        Assert.Equal(n + 1, s.abilityButtons.abilityButtons.Count);
        Assert.True(Button(n).rootObj.activeInHierarchy);
        Assert.Equal("AirStrike", Button(n).spriteIcon.spriteName);
        // Each extra button sits 160 to the left of the one before it, so the new button is offset
        // by -160 times n from button 0.
        Assert.Equal(Button(0).rootObj.transform.localPosition + new Vector3(-160 * n, 0, 0), Button(n).rootObj.transform.localPosition);
        s.abilityButtons.OnHoverAbilityButton(Button(0).rootObj, true); // Frost costs no coin, AirStrike 5
        s.abilityButtons.OnHoverAbilityButton(Button(n).rootObj, true);
        Assert.True(s.abilityButtons.rscAbilityCost[1].rootObj.activeSelf);
        AimAt(n, new Vector3(0, 0, -2));
        Assert.Equal(n, AbilityManager.GetSelectedAbilityID());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachAbilityUnlockedInTheProfileIsAnnouncedOnceAtTheStartOfALevel()
    {
        // Three starts with the same saved profile, both perk abilities unlocked: the first run
        // announces AirStrike, the second DamageBoost, the third nothing, because each
        // announcement is shown once and that persists across Restart.
        foreach (string announced in new[] { "AirStrike", "DamageBoost", null })
        {
            s = LevelScene.Start(setup: l => { Abilities(l); LANROREX_SavedVariables.SaveAbility(20, 1); LANROREX_SavedVariables.SaveAbility(21, 1); });
            Assert.Equal(3, s.abilityButtons.abilityButtons.Count);
            Assert.Equal(announced != null, s.messages.goMessageAbility.activeInHierarchy);
            if (announced != null)
            {
                Assert.Equal(announced, s.messages.sprtAbilityIcon.spriteName);
                // The announcement pauses the game with timeScale 0 and hides the spawn button,
                // preview and tip until it is dismissed with Ok.
                Assert.Equal(0, Time.timeScale);
                Assert.True(s.hud.goBlackBand.activeSelf);
                Assert.False(s.hud.goBtnSpawn.activeSelf || s.preview.gameObject.activeSelf || s.messages.goMessageOK.activeSelf);
                s.Ok();
                Assert.True(s.preview.gameObject.activeSelf && s.hud.goBtnSpawn.activeSelf);
                Assert.False(s.hud.goBlackBand.activeSelf);
                Host.Step(Host.FrameTime);
            }
            Assert.True(s.messages.goMessageOK.activeInHierarchy);
            Assert.Empty(Host.Errors);
            // Shutdown then Restart start the next run from the saved profile rather than from the
            // current scene.
            Host.Shutdown();
            Restart();
        }
    }
}
