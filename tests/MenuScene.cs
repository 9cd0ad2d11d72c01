using UnityEngine;

/// <summary>
/// The Menu scene as the menu tests meet it: the launch's Menu scene (Scenes.Menu) with what a
/// player reaches beyond the first screen: the slot page in the slot window, the sound buttons and
/// localised labels on the start page, a perk.
/// </summary>
public static class MenuScene
{
    public static void Register()
    {
        Scenes.RegisterLaunch();
        Host.RegisterScene("Menu", Build);
        Host.RegisterScene("MenuMap", () => new GameObject("MapScene"));
    }

    static void Build()
    {
        Scenes.Menu();
        var menu = Object.FindObjectOfType<GUI_MainMenu>();
        Object.FindObjectOfType<PerkManager>().perkList.Add(new Perk { name = "AirStrike", abilityID = 7 });

        GameObject page = Host.Child(menu.scrptGUISlot.gameObject, "SlotPage");
        var slotPage = page.AddComponent<GUI_SlotPage>();
        slotPage.trsfSlotBtnParent = page.transform;
        GameObject go = Host.Child(page, "Slot");
        go.transform.localPosition = new Vector3(0, 150, 0);
        go.AddComponent<BoxCollider>();
        var slot = slotPage.scrptSlot = go.AddComponent<GUI_Slot>();
        slot.scrptMainMenu = menu;
        slot.goSlotOn = Host.Child(go, "On");
        slot.lblAvancelent = Host.Child(slot.goSlotOn, "Progress").AddComponent<UILabel>();
        slot.goSlotOff = Host.Child(go, "Off");
        slot.goSlotDelete = Host.Child(go, "Delete");
        slot.goSlotOn.SetActive(false);
        slot.goSlotDelete.SetActive(false);

        GameObject start = menu.scrptGUIStart.gameObject;
        SoundButton(start, "music_volume");
        SoundButton(start, "sound_volume");
        GameObject title = Host.Child(start, "Title");
        title.AddComponent<UILabel>().text = "START";
        title.AddComponent<TWEAK_Localize>();
        GameObject hint = Host.Child(start, "Hint");
        hint.AddComponent<UILabel>().text = "NO_SUCH_KEY";
        hint.AddComponent<TWEAK_LocalisePlatformDependant>();
    }

    static void SoundButton(GameObject parent, string type)
    {
        GameObject go = Host.Child(parent, type);
        go.AddComponent<BoxCollider>();
        var button = go.AddComponent<GUI_BtnSound>();
        button.sType = type;
        button.goCross = Host.Child(go, "Cross");
        button.goCross.SetActive(false);
        go.AddComponent<AI_ButtonSound>().acSound = new AudioClip { name = "Click" };
    }
}
