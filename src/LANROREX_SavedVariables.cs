/*
 * Keeps all saved progress in static fields: up to iNbSlots player slots, read lazily from
 * EncryptedPlayerPrefs, plus one selected player and one selected level. SelectPlayer and
 * SetCurLevel must run before the other calls, because most methods dereference curSelectedPlayer
 * without a null check. SaveWave and SaveScore skip their work when no level is selected. They
 * also read the "mode" string to decide what to save. SaveScore keeps the best score per mode,
 * adds the gain to the player's star total, and can unlock the next level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LANROREX_SavedVariables : MonoBehaviour
{
    /// <summary>
    /// One entry per slot, null for an empty slot. PopulatePlayers builds it once, and after that
    /// only CreatePlayer and DeletePlayer change entries.
    /// </summary>
    private static SavedPlayer[] tSavedPlayers;
    private static SavedPlayer curSelectedPlayer;

    private static SavedLevel curSelectedLevel;

    public static int iNbTips = 11;

    static int iNbSlots = 3;

    static int iNbStarsMaxPerLevel = 6;

    public static int GetNbStarsTot(SavedPlayer _player)
    {
		// Example: 10 saved levels times 6 stars each gives 60.
		return _player.tSavedLevels.Length * iNbStarsMaxPerLevel;
    }

    public static void Init()
    {
        // The slots are only read on the first call, but PlayerPrefs.Save flushes pending writes
        // every time.
        if (tSavedPlayers == null)
        {
            PopulatePlayers();
        }

        PlayerPrefs.Save();
    }

    public static int GetNbSlot()
    {
        return iNbSlots;
    }

    public static SavedPlayer GetCurPlayerDatas()
    {
        return curSelectedPlayer;
    }

    public static SavedPlayer SelectPlayer(int _iIndice)
    {
        // The slot may hold null, which leaves later calls on the current player throwing. An
        // index of iNbSlots or more throws.
        curSelectedPlayer = tSavedPlayers[_iIndice];
        return curSelectedPlayer;
    }

    public static void HasShared()
    {
        curSelectedPlayer.HasShared();
    }

    public static bool IsGameShared()
    {
        return curSelectedPlayer.bHasShared;
    }

    public static SavedPlayer[] GetSavedPlayers()
    {
        // Going through PopulatePlayers makes this work before Init. It returns the same array
        // instance that the class keeps, not a copy.
        return PopulatePlayers();
    }

    public static SavedPlayer GetSavedPlayer(int _i)
    {
        // Reads the field directly, so calling this before Init or GetSavedPlayers throws.
        return tSavedPlayers[_i];
    } 

    private static SavedPlayer[] PopulatePlayers()
    {
        if (tSavedPlayers == null)
        {
            tSavedPlayers = new SavedPlayer[iNbSlots];

            for (int i = 0; i < iNbSlots; i++)
            {
                // A slot counts as occupied when the stored string under "Player_<i>" is
                // non-empty.
                if (EncryptedPlayerPrefs.GetString("Player_" + i) != string.Empty)
                {
                    CreatePlayer(i);
                }
                else
                {
                    tSavedPlayers[i] = null;
                }
            }
        }

        return tSavedPlayers;
    }

    public static void CreatePlayer(int _i)
    {
        // Replaces whatever the slot held. The "Player_<i>" id matches the key that
        // PopulatePlayers checks, and level and tower defaults come from LANROREX_Datas.Instance.
        tSavedPlayers[_i] = new SavedPlayer("Player_" + _i, LANROREX_Datas.Instance.tDefaultLevels, LANROREX_Datas.Instance.tTowersName);
    }

    public static void DeletePlayer(int _i)
    {
        // The player's own Delete runs before the slot is nulled. Calling this on an already empty
        // slot throws.
        tSavedPlayers[_i].Delete();
        tSavedPlayers[_i] = null;
    }

    public static void EnableTowerCurPlayer(string _sTowerName)
    {
        curSelectedPlayer.EnableTower(_sTowerName);
    }

    public static Dictionary<string, bool> GetCurPlayerUnlockedTowers()
    {
        return curSelectedPlayer.dUnlockedTowers;
    }

    public static SavedLevel GetLevelByIndice(int _iLevelIndice, int _iCastleIndice)
    {
        // Builds the same key format as SavedLevel.sId. A level or castle index with no entry
        // throws KeyNotFoundException.
        return curSelectedPlayer.dSavedLevels[curSelectedPlayer.sId + "_" + "level_" + _iLevelIndice + "_" + _iCastleIndice];
    }

	public static List<SavedLevel> GetLevelFromCastle(int _iCastleIndice)
	{
        List<SavedLevel> tLvls = new List<SavedLevel>();

        // Scans every level of the player and keeps those of one castle. The list is then sorted
        // by iLevelIndice, so the order of tSavedLevels does not matter.
        foreach (SavedLevel lvl in curSelectedPlayer.tSavedLevels)
        {
            if (lvl.iCastleIndice == _iCastleIndice)
            {
                tLvls.Add(lvl);
            }
        }

        tLvls.Sort(SortByLevelIndice);
        return tLvls;
	}

	public static int SortByLevelIndice(SavedLevel a, SavedLevel b)
    {
        return a.iLevelIndice.CompareTo(b.iLevelIndice);
    }

    public static void SetCurLevel(SavedLevel _scrptLevel)
    {
        curSelectedLevel = _scrptLevel;
    }

    public static SavedLevel GetCurLevel()
    {
        return curSelectedLevel;
    }

    public static void SaveAbility(int _iAbilityId, int _iVal)
    {
        EncryptedPlayerPrefs.SetInt(curSelectedPlayer.sId + "_" + "Ability" + "_" + _iAbilityId, _iVal);
    }

    public static void SaveAbilityBought(int _iAbilityId, int _iVal)
    {
        EncryptedPlayerPrefs.SetInt(curSelectedPlayer.sId + "_" + "AbilityBought" + "_" + _iAbilityId, _iVal);
    }
	

    public static void SaveAbilityShown(string _sAbility)
    {
        curSelectedPlayer.SerializeAbilityShown(_sAbility);
    }

    public static void SaveWave(int _iMoney, int _iWave, int _iLife)
    {
        // Wave progress is only recorded in normal mode.
        if (curSelectedLevel != null && EncryptedPlayerPrefs.GetString("mode") == "normal") //mode Normal
        {
            // Only a better run is stored. Example: stored wave 5 with life 10 is replaced by wave
            // 5 with life 12 or by wave 6 with life 1, but not by wave 4 with life 20.
            if (curSelectedLevel.iWave < _iWave || (curSelectedLevel.iWave <= _iWave && curSelectedLevel.iLife < _iLife))
            {
                // A result at wave 0 is never written.
                if (_iWave > 0)
                {
                    curSelectedLevel.iMoney = _iMoney;
                    curSelectedLevel.iWave = _iWave;
                    curSelectedLevel.iLife = _iLife;

                    curSelectedLevel.SerializeWave();
                }
            }
        }
    }

    public static void SaveScore(int _iScore)
    {
        if (curSelectedLevel != null)
        {
            // Only a strictly higher score than the stored record for the active mode passes. Any
            // other mode string saves nothing.
            if ((EncryptedPlayerPrefs.GetString("mode") == "normal" && curSelectedLevel.iScore < _iScore) || 
				(EncryptedPlayerPrefs.GetString("mode") == "big_wave" && curSelectedLevel.iScoreBigWave < _iScore))
            {
                if (EncryptedPlayerPrefs.GetString("mode") == "normal")
                {
					LANROREX_Analytics.TrackEvent("New_Record", "Level_Indice", curSelectedLevel.iLevelWithCastleIndice, "Mode", 0, "Score", _iScore);
                    // Stars grow by the gain, not by the full score, so replaying a level never
                    // counts twice. Example: stored 1 and new 3 adds 2.
                    curSelectedPlayer.iNbStars += _iScore - curSelectedLevel.iScore;
                    curSelectedLevel.iScore = _iScore;
					
					if(_iScore == 3)
					{
						// A score of 3 in normal mode opens that level's big wave mode.
						curSelectedLevel.bIsBigWaveModeUnlocked = true;
					}
                }
				else if (EncryptedPlayerPrefs.GetString("mode") == "big_wave")
                {
					LANROREX_Analytics.TrackEvent("New_Record", "Level_Indice", curSelectedLevel.iLevelWithCastleIndice, "Mode", 1, "Score", _iScore);
                    curSelectedPlayer.iNbStars += _iScore - curSelectedLevel.iScoreBigWave;
					curSelectedLevel.iScoreBigWave = _iScore;
                }


                // Writes the level record, then the player's own fields without its levels.
                curSelectedLevel.Serialize();
                curSelectedPlayer.SerializeNoLvl();

                curSelectedLevel.bHasToShownStarsAnim = true;
                // Marks the level so its star animation plays, and records on the player which
                // level that is.
                curSelectedPlayer.iLevelHasToShownStarsIndice = curSelectedLevel.iLevelWithCastleIndice;

                // Unlocks the next level in iLevelWithCastleIndice order, only in normal mode,
                // only if such a level exists and is still locked.
                if (EncryptedPlayerPrefs.GetString("mode") == "normal" && curSelectedLevel.iLevelWithCastleIndice + 1 < curSelectedPlayer.tSavedLevels.Length && !(curSelectedPlayer.tSavedLevels[curSelectedLevel.iLevelWithCastleIndice + 1].bIsUnlocked))
                {
                    curSelectedLevel.Serialize();

                    curSelectedPlayer.tSavedLevels[curSelectedLevel.iLevelWithCastleIndice + 1].bIsUnlocked = true;
                    // Clamping with the current value as the minimum keeps iCurLevel from going
                    // down, and caps it at the last index. Example: with 5 levels and iCurLevel 4
                    // it stays 4.
                    curSelectedPlayer.iCurLevel = Mathf.Clamp(curSelectedPlayer.iCurLevel + 1, curSelectedPlayer.iCurLevel, curSelectedPlayer.tSavedLevels.Length - 1);

                    curSelectedPlayer.SerializeOnlyFields();

                    // Persists the newly unlocked level, since only the player fields were saved
                    // before.
                    curSelectedPlayer.tSavedLevels[curSelectedLevel.iLevelWithCastleIndice + 1].Serialize();
                }
            }
        }
    }
}
