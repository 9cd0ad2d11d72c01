/*
 * Holds one level's progress for one player slot and stores each field in EncryptedPlayerPrefs
 * under sId plus a suffix. One constructor builds fresh defaults from a Level without reading
 * storage. The other restores stored values through DeSerialize. SerializeWave writes only the
 * wave fields, while Serialize writes all fields, with booleans stored as 1 or 0.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SavedLevel
{
    public string sId;
    public int iLevelIndice;
    public int iLevelWithCastleIndice;
    public int iCastleIndice;
    public int iScore;
	public int iScoreBigWave;
	public int iPrevScore;
	public int iPrevScoreBigWave;
    public bool bIsUnlocked;
	public bool bPrevIsUnlocked;
    public string sLevelName;
	public bool bIsBigWaveModeUnlocked;
    public bool bHasToShownStarsAnim;
	
    public int iMoney;
    public int iWave;
    public int iLife;

    /// <summary>
    /// Starts from the Level's unlock state and name, with every score and wave field at zero.
    /// Nothing is written until a Serialize call.
    /// </summary>
    public SavedLevel(string _sId, Level _lvl)
    {
        iLevelIndice = _lvl.iLevelIndice;
        iCastleIndice = _lvl.iCastleIndice;
        iLevelWithCastleIndice = _lvl.iLevelWithCastleIndice;
        bIsUnlocked = _lvl.bIsUnlocked;
        bPrevIsUnlocked = _lvl.bPrevIsUnlocked;
        bHasToShownStarsAnim = false;
        sLevelName = _lvl.sLevelName;
        iScore = 0;
        iScoreBigWave = 0;
        iPrevScore = 0;
        iPrevScoreBigWave = 0;
        iMoney = 0;
        iWave = 0;
        iLife = 0;
		bIsBigWaveModeUnlocked = false;

        // Example: slot "Player_0", level 2, castle 1 gives "Player_0_level_2_1";
        // LANROREX_SavedVariables.GetLevelByIndice rebuilds this same string to look the level up.
        sId = _sId + "_" + "level_" + iLevelIndice + "_" + iCastleIndice;
    }

    /// <summary>
    /// The second constructor builds sId the same way as the first, then restores every stored
    /// field.
    /// </summary>
    public SavedLevel(string _sId, int _iLevelIndice, int _iCastleIndice, string _sLevelName, int _iLevelWithCastleIndice)
    {
        iLevelIndice = _iLevelIndice;
        iCastleIndice = _iCastleIndice;
        iLevelWithCastleIndice = _iLevelWithCastleIndice;
        sLevelName = _sLevelName;

        sId = _sId + "_" + "level_" + _iLevelIndice + "_" + iCastleIndice;

        DeSerialize();
    }

    public void SerializeWave()
    {
        // Writes only money, wave and life, so score and flags keep their stored values.
        EncryptedPlayerPrefs.SetInt(sId + "_iMoney", iMoney);
        EncryptedPlayerPrefs.SetInt(sId + "_iWave", iWave);
        EncryptedPlayerPrefs.SetInt(sId + "_iLife", iLife);
    }

    public void Serialize()
    {
        EncryptedPlayerPrefs.SetInt(sId + "_iScore", iScore);
		EncryptedPlayerPrefs.SetInt(sId + "_iScore_big_wave", iScoreBigWave);
		EncryptedPlayerPrefs.SetInt(sId + "_iPrevScore", iPrevScore);
		EncryptedPlayerPrefs.SetInt(sId + "_iPrevScoreBigWave", iPrevScoreBigWave);
        EncryptedPlayerPrefs.SetInt(sId + "_iMoney", iMoney);
        EncryptedPlayerPrefs.SetInt(sId + "_iWave", iWave);
        EncryptedPlayerPrefs.SetInt(sId + "_iLife", iLife);

        if (bIsUnlocked)
        {
            // Booleans are stored as 1 or 0, and DeSerialize treats only 1 as true.
            EncryptedPlayerPrefs.SetInt(sId + "_bIsUnlocked", 1);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bIsUnlocked", 0);
        }
		
		if (bPrevIsUnlocked)
		{
			EncryptedPlayerPrefs.SetInt(sId + "_bPrevIsUnlocked", 1);
		}
		else
		{
			EncryptedPlayerPrefs.SetInt(sId + "_bPrevIsUnlocked", 0);
		}
		

		if (bIsBigWaveModeUnlocked)
		{
			EncryptedPlayerPrefs.SetInt(sId + "_bIsUnlockedBigWaveMode", 1);
		}
		else
		{
			EncryptedPlayerPrefs.SetInt(sId + "_bIsUnlockedBigWaveMode", 0);
		}

        if (bHasToShownStarsAnim)
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bHasToShownStarsAnim", 1);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(sId + "_bHasToShownStarsAnim", 0);
        }
    }

    public void DeSerialize()
    {
        iScore = EncryptedPlayerPrefs.GetInt(sId + "_iScore");
		iScoreBigWave = EncryptedPlayerPrefs.GetInt(sId + "_iScore_big_wave");
		iPrevScore = EncryptedPlayerPrefs.GetInt(sId + "_iPrevScore");
		iPrevScoreBigWave = EncryptedPlayerPrefs.GetInt(sId + "_iPrevScoreBigWave");

		// Writing the unlock key before it is read back below keeps a stored 0 from overwriting
		// the flag. Example: a stored score of 3 always loads with big wave mode open.
		if(iScore == 3 && !bIsBigWaveModeUnlocked)
		{
			bIsBigWaveModeUnlocked = true;
			EncryptedPlayerPrefs.SetInt(sId + "_bIsUnlockedBigWaveMode", 1);
		}
        bIsUnlocked = EncryptedPlayerPrefs.GetInt(sId + "_bIsUnlocked") == 1;
        bPrevIsUnlocked = EncryptedPlayerPrefs.GetInt(sId + "_bPrevIsUnlocked") == 1;
		bIsBigWaveModeUnlocked = EncryptedPlayerPrefs.GetInt(sId + "_bIsUnlockedBigWaveMode") == 1;
        bHasToShownStarsAnim = EncryptedPlayerPrefs.GetInt(sId + "_bHasToShownStarsAnim") == 1;
		
        iMoney = EncryptedPlayerPrefs.GetInt(sId + "_iMoney");
        iWave = EncryptedPlayerPrefs.GetInt(sId + "_iWave");
        // Keys that were never written load as whatever GetInt returns for a missing key.
        iLife = EncryptedPlayerPrefs.GetInt(sId + "_iLife");
    }
}
