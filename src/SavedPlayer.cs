/*
 * Player profile kept in EncryptedPlayerPrefs under keys prefixed by sId. The constructor treats
 * an empty value under sId as a new profile: it writes defaults, locks towers and perks, builds
 * level records and saves; otherwise it reads the fields back. SerializeNoLvl and
 * SerializeOnlyFields write the scalar fields, only the latter including
 * iLevelHasToShownStarsIndice, while Serialize also saves every level. Towers and abilities are
 * stored one key each as 0 or 1.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SavedPlayer
{
    public string sId;
    public int iLevelHasToShownStarsIndice = -1;
    public int iCurLevel;
    public int iNbStars;
    public int iCurTip;
    public bool bRandomTips;

    public SavedLevel[] tSavedLevels;

    /// <summary>
    /// Holds the same SavedLevel objects as tSavedLevels, keyed by each level's sId.
    /// </summary>
    public Dictionary<string, SavedLevel> dSavedLevels;
    public Dictionary<string, bool> dUnlockedAbilities;
    public Dictionary<string, bool> dUnlockedTowers;

    public bool bHasShared;
    public int iAddNbStars;

    public SavedPlayer(string _sId, Level[] _tDefaultLevels, string[] _tTowersName)
    {
        dSavedLevels = new Dictionary<string, SavedLevel>();
        sId = _sId;
        // The value under sId marks that a profile exists; Delete blanks it, so the next
        // construction with this id starts fresh.
        if (EncryptedPlayerPrefs.GetString(sId) == string.Empty)
        {
            EncryptedPlayerPrefs.SetString(sId, sId);
            iLevelHasToShownStarsIndice = -1;
            iCurLevel = 0;
            iNbStars = 0;
            iAddNbStars = 0;
            bHasShared = false;
            tSavedLevels = new SavedLevel[_tDefaultLevels.Length];
            int i = 0;

            iCurTip = 0;
            bRandomTips = false;

            foreach (Level level in _tDefaultLevels)
            {
                tSavedLevels[i] = new SavedLevel(sId, level);
                dSavedLevels.Add(tSavedLevels[i].sId, tSavedLevels[i]);
                i++;
            }

            dUnlockedTowers = new Dictionary<string,bool>();
            foreach (string sTower in _tTowersName)
            {
                dUnlockedTowers.Add(sTower, false);
                // Tower keys are sId_towerName, read by DeSerialize and set to 1 by EnableTower.
                EncryptedPlayerPrefs.SetInt(sId + "_" + sTower, 0);
            }

            List<Perk> listPerks = PerkManager.GetAllPerks();
            if (listPerks != null)
            {
                for (int j = 0; j < listPerks.Count; j++)
                {
                    listPerks[j].bBought = false;
                    listPerks[j].unlocked = false;
                    // Perk flags are reset both in memory and in storage.
                    EncryptedPlayerPrefs.SetInt(sId + "_Ability_" + listPerks[j].abilityID, 0);
                    EncryptedPlayerPrefs.SetInt(sId + "_AbilityBought_" + listPerks[j].abilityID, 0);
                }
            }

            dUnlockedAbilities = new Dictionary<string, bool>();
            // These names match the keys DeSerialize reads as sId_AirStrike, sId_PoisonCloud and
            // sId_DamageBoost.
            dUnlockedAbilities.Add("AirStrike", false);
            dUnlockedAbilities.Add("PoisonCloud", false);
            dUnlockedAbilities.Add("DamageBoost", false);

            Serialize();
        }
        else
        {
            
            DeSerialize();
        }
    }

    public void UnlockAll()
    {
        int i = 0;
        foreach (SavedLevel level in tSavedLevels)
        {
            level.iScore = 3;
            level.iScoreBigWave = 3;
            level.iPrevScore = 3;
            level.iPrevScoreBigWave = 3;
            level.bIsUnlocked = true;
            level.bPrevIsUnlocked = true;
            i++;
        }

        // Each level counts 3 stars in each of two modes, so 10 levels give 60; iCurLevel points
        // at the last level.
        iNbStars = tSavedLevels.Length * 6;
        iCurLevel = tSavedLevels.Length - 1;
        Serialize();
    }

    public void SerializeAbilityShown(string _sName)
    {
        // Unknown names are ignored; known ones are marked and stored as 1 under sId_name.
        if (dUnlockedAbilities.ContainsKey(_sName))
        {
            dUnlockedAbilities[_sName] = true;
            EncryptedPlayerPrefs.SetInt(sId + "_" + _sName, 1);
        }
    }

    public void SerializeNoLvl()
    {
        

        EncryptedPlayerPrefs.SetString(sId, sId);
        EncryptedPlayerPrefs.SetInt(sId + "_iCurTip", iCurTip);
        EncryptedPlayerPrefs.SetInt(sId + "_iCurLevel", iCurLevel);
        EncryptedPlayerPrefs.SetInt(sId + "_iNbStars", iNbStars);
        EncryptedPlayerPrefs.SetInt(sId + "_iAddNbStars", iAddNbStars);

        if (bHasShared)
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bHasShared", 1);
            
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bHasShared", 0);
        }

        if(bRandomTips)
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bRandomTips", 1);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bRandomTips", 0);
        }
    }
    public void Serialize()
    {
        EncryptedPlayerPrefs.SetString(sId, sId);
        EncryptedPlayerPrefs.SetInt(sId + "_iCurTip", iCurTip);
        EncryptedPlayerPrefs.SetInt(sId + "_iCurLevel", iCurLevel);
        EncryptedPlayerPrefs.SetInt(sId + "_iNbStars", iNbStars);
        EncryptedPlayerPrefs.SetInt(sId + "_iLevelHasToShownStarsIndice", iLevelHasToShownStarsIndice);
		EncryptedPlayerPrefs.SetInt(sId + "_iAddNbStars", iAddNbStars);

		if (bHasShared)
		{
			EncryptedPlayerPrefs.SetInt(sId + "_bHasShared", 1);
			
		}
		else
		{
			EncryptedPlayerPrefs.SetInt(sId + "_bHasShared", 0);
		}

        if (bRandomTips)
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bRandomTips", 1);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bRandomTips", 0);
        }
        foreach (SavedLevel level in tSavedLevels)
        {
            level.Serialize();
        }
    }

    public void SerializeOnlyFields()
    {
        EncryptedPlayerPrefs.SetString(sId, sId);
        EncryptedPlayerPrefs.SetInt(sId + "_iCurTip", iCurTip);
        EncryptedPlayerPrefs.SetInt(sId + "_iCurLevel", iCurLevel);
        EncryptedPlayerPrefs.SetInt(sId + "_iNbStars", iNbStars);
        EncryptedPlayerPrefs.SetInt(sId + "_iLevelHasToShownStarsIndice", iLevelHasToShownStarsIndice);
        EncryptedPlayerPrefs.SetInt(sId + "_iAddNbStars", iAddNbStars);

        if (bHasShared)
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bHasShared", 1);

        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bHasShared", 0);
        }

        if (bRandomTips)
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bRandomTips", 1);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bRandomTips", 0);
        }
    }

    public void DeSerialize()
    {
        bRandomTips = EncryptedPlayerPrefs.GetInt(sId + "_bRandomTips", 0) == 1;
        iAddNbStars = EncryptedPlayerPrefs.GetInt(sId + "_iAddNbStars", 0);
        bHasShared = EncryptedPlayerPrefs.GetInt(sId + "_bHasShared", 0) == 1;
        iCurTip = EncryptedPlayerPrefs.GetInt(sId + "_iCurTip", 0);
        // The loop below replaces this with the index of the last unlocked level whenever any
        // level is unlocked.
        iCurLevel = EncryptedPlayerPrefs.GetInt(sId + "_iCurLevel");
        iNbStars = EncryptedPlayerPrefs.GetInt(sId + "_iNbStars", 0);
        iLevelHasToShownStarsIndice = EncryptedPlayerPrefs.GetInt(sId + "_iLevelHasToShownStarsIndice", -1);
        // The array size follows the current default level list.
        tSavedLevels = new SavedLevel[LANROREX_Datas.Instance.tDefaultLevels.Length];

        int i = 0;
        foreach (Level level in LANROREX_Datas.Instance.tDefaultLevels)
        {
            tSavedLevels[i] = new SavedLevel(sId, level.iLevelIndice, level.iCastleIndice, level.sLevelName, level.iLevelWithCastleIndice);
            // dSavedLevels is only created in the constructor, so each level sId must not be in it
            // yet; Dictionary.Add throws on a repeated key.
            dSavedLevels.Add(tSavedLevels[i].sId, tSavedLevels[i]);
            // The last unlocked level in list order wins: with levels 0 to 3 unlocked, iCurLevel
            // becomes 3.
            if (tSavedLevels[i].bIsUnlocked)
            {
                iCurLevel = i;
            }
            i++;
        }

        dUnlockedAbilities = new Dictionary<string, bool>();
        dUnlockedAbilities.Add("AirStrike", EncryptedPlayerPrefs.GetInt(sId + "_AirStrike") == 1);
        dUnlockedAbilities.Add("PoisonCloud", EncryptedPlayerPrefs.GetInt(sId + "_PoisonCloud") == 1);
        dUnlockedAbilities.Add("DamageBoost", EncryptedPlayerPrefs.GetInt(sId + "_DamageBoost") == 1);

        dUnlockedTowers = new Dictionary<string, bool>();
        foreach (string sTower in LANROREX_Datas.Instance.tTowersName)
        {
            // Towers with no stored key read as locked.
            dUnlockedTowers.Add(sTower, EncryptedPlayerPrefs.GetInt(sId + "_" + sTower, 0) == 1);
        }
    }

    public void Delete()
    {
        PerkManager.ClearAllPerks(sId);
        EncryptedPlayerPrefs.SetString(sId, string.Empty);
    }

    /// <summary>
    /// Sums normal and big wave scores, so at most 6 per level; the sharing bonus in iAddNbStars is
    /// not included.
    /// </summary>
    public int GetAvancement()
    {
        int iStars = 0;
        foreach (SavedLevel level in tSavedLevels)
        {
            iStars += level.iScore;
            iStars += level.iScoreBigWave;
        }
        return iStars;
    }

    public void HasShared()
    {
        Debug.Log("on share");
        
        // Each call adds 12 to iNbStars and grants 12 of resource 1; the change stays in memory
        // until a Serialize call.
        iAddNbStars = 12;
        iNbStars += iAddNbStars;
        bHasShared = true;
        ResourceManager.GainResource(1, 12);
    }

    public int GetLevelCount()
    {
        return tSavedLevels.Length;
    }

    public void Select()
    {

    }

    public void EnableTower(string _sTowerName)
    {

        // The indexer also adds names missing from the dictionary; storage gets 1 under sId_name.
        dUnlockedTowers[_sTowerName] = true;
        EncryptedPlayerPrefs.SetInt(sId + "_" + _sTowerName, 1);
    }
    
}
