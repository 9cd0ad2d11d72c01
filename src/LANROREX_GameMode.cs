/*
 * Applies the game mode stored under the encrypted "mode" key: on enable it activates the matching
 * spawn manager, sets the first resource's starting money and deactivates that mode's listed
 * objects. In Start, big wave mode also enables the configured towers through the in-game UI. Any
 * other stored value leaves the scene untouched.
 */
using UnityEngine;

public class LANROREX_GameMode : MonoBehaviour {

    public GameObject goSpawnManagerNormal;
    public GameObject goSpawnManagerBigWave;
    public int iMoneyModeNormal;
    public int iMoneyModeBigWave;
    public ResourceManager scrptResourceManager;
    public GameObject[] tgoToDeactivateNormal;
    public GameObject[] tgoToDeactivateBigWave;

    public string[] tsTowerToEnableInWaveMode;

    private UINGUI scrptNgui;

    void OnEnable () 
    {
        // For objects loaded with the scene, OnEnable runs before any Start, so a mode written in
        // another component's Start is not seen here until the next enable.
        if(EncryptedPlayerPrefs.GetString("mode") == "normal")
        {
            
            scrptResourceManager.resources[0].value = iMoneyModeNormal;
            goSpawnManagerNormal.SetActive(true);
            goSpawnManagerBigWave.SetActive(false);

            for (int i = 0; i < tgoToDeactivateNormal.Length; i++)
            {
                tgoToDeactivateNormal[i].SetActive(false);
            }
        }
        else if(EncryptedPlayerPrefs.GetString("mode") == "big_wave")
        {
            goSpawnManagerBigWave.SetActive(true);
            goSpawnManagerNormal.SetActive(false);
            scrptResourceManager.resources[0].value = iMoneyModeBigWave;

            for (int i = 0; i < tgoToDeactivateBigWave.Length; i++)
            {
                tgoToDeactivateBigWave[i].SetActive(false);
            }
        }
	}
    void Start()
    {
        if(EncryptedPlayerPrefs.GetString("mode") == "big_wave")
        {
            scrptNgui = GameObject.FindGameObjectWithTag("GUI_InGame").GetComponent<UINGUI>();
            for (int i = 0; i < tsTowerToEnableInWaveMode.Length; i++)
            {
                scrptNgui.EnableTower(tsTowerToEnableInWaveMode[i]);
            }
        }
    }
}
