/*
 * Runs a tower preview stand that shows one tower at a time at a spawn point. Each tower is
 * instantiated once from the tTowers prefabs, looked up by name, and afterwards only hidden or
 * shown. Awake builds the lookups and registers a pre-placed firstTower. Every preview has its
 * UnitTower component disabled. ShowNextEvolution records which tower an evolution came from, so
 * ShowPrevEvolution can step back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LANROREX_TowerMarket : MonoBehaviour
{
    /* Variables to instanciate */
    public UnitTower[] tTowers;

    public string[] tsTowerToLoad;

    /// <summary>
    /// Holds the preview instances shown so far, keyed by tower name. Each name is created at most
    /// once.
    /// </summary>
    private Dictionary<string, UnitTower> dTowers;
    /// <summary>
    /// Holds the prefabs from tTowers, keyed by prefab name, and feeds LoadTower.
    /// </summary>
    private Dictionary<string, UnitTower> dResourceTowers;
    /// <summary>
    /// Maps an evolved instance's GameObject to the GameObject it was reached from.
    /// </summary>
    private Dictionary<GameObject, GameObject> dPrevTowerEvolution;

    private string sCurTowerName;

    private int iCurResourceLoadedIndice;

    public UnitTower firstTower;

    public Transform trsfSpawnPoint;

    private UnitTower scrptSelectedTower;

    public Color worldColor;

    public void ShowTower(string _sTowerName)
    {
        // Asking for the tower already shown does nothing.
        if (_sTowerName != sCurTowerName)
        {
            if (dTowers.ContainsKey(_sTowerName))
            {
                HideTower(sCurTowerName);

                sCurTowerName = _sTowerName;
                scrptSelectedTower = dTowers[sCurTowerName];
                dTowers[sCurTowerName].gameObject.SetActive(true);
            }
            else
            {
                TowerPlayWaitAnim(sCurTowerName);

                // The name must be a key of dResourceTowers, otherwise LoadTower throws.
                LoadTower(_sTowerName);
            }

        }
    }

    public UnitTower GetSelectedTower()
    {
        return scrptSelectedTower;
    }

    private void TowerPlayWaitAnim(string _sTowerName)
    {
    }

    /// <summary>
    /// An empty or null name means nothing is shown yet; a name not yet created would throw.
    /// </summary>
    private void HideTower(string _sTowerName)
    {
        if (!string.IsNullOrEmpty(_sTowerName))
        {
            // A non-empty name that is not in dTowers throws here.
            dTowers[_sTowerName].gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        dPrevTowerEvolution = new Dictionary<GameObject, GameObject>();

        iCurResourceLoadedIndice = 0;

        dResourceTowers = new Dictionary<string, UnitTower>();
        dTowers = new Dictionary<string, UnitTower>();

        if (firstTower != null)
        {
            // The tower is registered under its transform name, so ShowTower with that name reuses
            // it instead of loading a copy.
            sCurTowerName = firstTower.transform.name;

            dTowers.Add(sCurTowerName, firstTower);

            scrptSelectedTower = firstTower;

            firstTower.InitStat();
            firstTower.enabled = false;
        }

        foreach (UnitTower scrptTower in tTowers)
        {
            // Two prefabs with the same name make Add throw.
            dResourceTowers.Add(scrptTower.name, scrptTower);
        }

        // Publishes this scene's colour through the static LANROREX_StaticUtils.colWorld.
        LANROREX_StaticUtils.colWorld = worldColor;
    }

    private void Start()
    {
        iCurResourceLoadedIndice = 0;
    }

    private void LoadTower(string _sName)
    {
        HideTower(sCurTowerName);

        sCurTowerName = _sName;

        // Instantiate from the prefab at the spawn point's position and rotation.
        dTowers.Add(_sName, Instantiate(dResourceTowers[_sName], trsfSpawnPoint.position, trsfSpawnPoint.rotation) as UnitTower);
        dTowers[_sName].InitStat();
        dTowers[_sName].enabled = false;  // false

        dTowers[_sName].gameObject.SetActive(true);

        if (dTowers[_sName].goShadow != null)
        {
            dTowers[_sName].goShadow.SetActive(false);
        }

        // Renaming the instance to its key lets the later lookups by _Tower.name find it in
        // dTowers.
        dTowers[_sName].gameObject.name = _sName;

        scrptSelectedTower = dTowers[_sName];
    }

    IEnumerator AsyncLoadTower(string _sTowerName)
    {
        // Loads a prefab from the "Towers/" folder. Unlike LoadTower, it neither calls InitStat
        // nor renames the instance.
        ResourceRequest request = Resources.LoadAsync("Towers/" + _sTowerName);

        yield return request;

        HideTower(sCurTowerName);

        sCurTowerName = _sTowerName;
        dTowers.Add(_sTowerName, (Instantiate(request.asset as GameObject, trsfSpawnPoint.position, trsfSpawnPoint.rotation) as GameObject).GetComponent<UnitTower>());
        dTowers[_sTowerName].enabled = false;  // false
    }

    public void ShowNextEvolution()
    {
        if (dTowers[sCurTowerName].nextLevelTower != null)
        {
            // ShowTower changes sCurTowerName, so the old name is captured first.
            string prevTower = sCurTowerName;
            ShowTower(dTowers[sCurTowerName].nextLevelTower.name);

            if (!dPrevTowerEvolution.ContainsKey(dTowers[sCurTowerName].gameObject))
            {
                // Only the first path to an evolution is stored. Revisiting it keeps the original
                // back link.
                dPrevTowerEvolution.Add(dTowers[sCurTowerName].gameObject, dTowers[prevTower].gameObject);
            }
        }
    }

    public void ShowPrevEvolution()
    {
        // Throws when the current tower was not reached through ShowNextEvolution.
        ShowTower(dPrevTowerEvolution[dTowers[sCurTowerName].gameObject].name);
    }

    public bool TowerHasEvolution(UnitTower _Tower)
    {
        // _Tower.name must be a key of dTowers. Instances created here qualify because LoadTower
        // renames them.
        return dTowers[_Tower.name].nextLevelTower != null;
    }

    public bool TowerIsEvolution(UnitTower _Tower)
    {
        return dPrevTowerEvolution.ContainsKey(dTowers[_Tower.name].gameObject);
    }
}
