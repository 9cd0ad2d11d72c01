/// <summary>
/// Default data of one level, set in LANROREX_Datas' inspector; SavedLevel copies it into a new
/// profile.
/// </summary>
[System.Serializable]
public class Level
{
	public int iLevelIndice;
	public int iCastleIndice;
	public int iLevelWithCastleIndice;
	public bool bIsUnlocked;
	public bool bPrevIsUnlocked;
	public string sLevelName;
}
