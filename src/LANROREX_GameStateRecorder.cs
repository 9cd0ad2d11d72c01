/*
 * Static memory of a level run used to restore it. At each wave start SpawnStart snapshots wave,
 * money, life and the positions of registered towers and saves the wave; SaveGameStat or
 * LoadFromSavedLevel mark the state pending. On relaunch InitLoadGameStat rewinds a cursor,
 * CreateTower rebuilds one recorded tower per call, and LoadGameStat reapplies wave, money and
 * life. AddTower and RemoveTower maintain the live tower list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SavedTower
{
    public string sName;
    public Vector3 vPos;

    public SavedTower(string _sName, Vector3 _vPos)
    {
        sName = _sName;
        vPos = _vPos;
    }


}

public class LANROREX_GameStateRecorder : MonoBehaviour
{

    /// <summary>
    /// Set by SaveGameStat only after a wave has launched, or by LoadFromSavedLevel; cleared only
    /// by ClearSavedDatas.
    /// </summary>
    static bool bHasToLoadSavedState = false;

    static int iWaveIndice = -1;
    static int iMoney = 0;
    static int iLife;

    static List<UnitTower> lTowers;
    static List<SavedTower> lSavedTowers;

    static bool bOneWaveHasBeenLaunched = false;

    static int iCurTower;

    public static void SaveGameStat()
    {
        if(bOneWaveHasBeenLaunched)
        {
            bHasToLoadSavedState = true;
        }
    }

    public static void LoadFromSavedLevel(SavedLevel _level)
    {
        bHasToLoadSavedState = true;
        iWaveIndice = _level.iWave;
        iMoney = _level.iMoney;
        iLife = _level.iLife;
    }

    public static void InitLoadGameStat()
    {
        if(bHasToLoadSavedState)
            iCurTower = 0;
    }
	
    public static void LoadGameStat()
    {

        if(bHasToLoadSavedState)
        {
            
            SpawnManager.SetCurrentWaveID(iWaveIndice);
            ResourceManager.SetResourceVal(iMoney);
            GameControl.SetPlayerLife(iLife);

            

        }
    }
    public static bool CreateTower()
    {
        if(iCurTower < lSavedTowers.Count)
        {
            BuildManager.PreBuildTower(BuildManager.GetTowerByName(lSavedTowers[iCurTower].sName), lSavedTowers[iCurTower].vPos);
            BuildManager.BuildTowerPointNBuildNoCost(BuildManager.GetTowerByName(lSavedTowers[iCurTower].sName));
            iCurTower++;
            return true;
            
        }
        return false;
    }


    public static void SpawnStart(int _iWave)
    {
        bOneWaveHasBeenLaunched = true;
        // Records the previous wave, clamped to 0..100: a current wave ID of 3 records 2, and 0
        // records 0.
        iWaveIndice = Mathf.Clamp(SpawnManager.GetCurrentWaveID() - 1, 0, 100);

        iMoney = ResourceManager.GetResourceVal();
        iLife = GameControl.GetPlayerLife();
                
        lSavedTowers.Clear();

        // The saved money adds back each tower's cost: 100 in hand with towers costing 50 and 70
        // saves 220, while iMoney itself stays 100.
        int iMoneyUsed = 0;
		
		for (int i = 0; i < lTowers.Count; i++)
		{
			lSavedTowers.Add(new SavedTower(lTowers[i].unitName, lTowers[i].transform.position));

			int iCost = lTowers[i].GetCostValue();
			iMoneyUsed += iCost;
		}
		
        LANROREX_SavedVariables.SaveWave(iMoney + iMoneyUsed, iWaveIndice, iLife);
    }

    public static int GetWaveId()
    {
        return iWaveIndice;
    }

    public static bool HasToLoadSavedState()
    {
        return bHasToLoadSavedState;
    }

    public static void Init()
    {

        // A null tower list means the recorder was never set up, so only the first call resets
        // anything.
        if(lTowers == null)
        {
            ClearSavedDatas();
        }

    }

	public static void ClearSavedDatas()
	{
		bHasToLoadSavedState = false;
		bOneWaveHasBeenLaunched = false;

		iWaveIndice = -1;

		iMoney = -1;

		InstantiateVariables();

		lTowers.Clear();

		lSavedTowers.Clear();
	}

    public static void AddTower(UnitTower _tower)
    {
        if(!lTowers.Contains(_tower))
            lTowers.Add(_tower);

    }

    public static void RemoveTower(UnitTower _tower)
    {
        if (lTowers != null)
            lTowers.Remove(_tower);

    }
    

    static void InstantiateVariables()
    {
        lSavedTowers = new List<SavedTower>();
        if (lTowers == null)
        {
            lTowers = new List<UnitTower>();
        }
    }
}
