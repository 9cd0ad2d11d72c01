/*
 * Drives one castle entry on the level-select map. It makes itself the map's current castle when
 * the saved player progress points at it, shows the level thumbnail, and reveals score stars, a
 * door animation and a particle effect. Stars, door and particles compare the level's current save
 * values with the stored previous copies. Progress earned since the last visit plays with a delay,
 * while older progress appears at once. The previous values are then overwritten and saved, so
 * each change animates only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_CastleMenu : MonoBehaviour {
	public GUI_MAP scrptMenuMap;
	public LANROREX_MenuMapLevelThumbnails scrptThumbnails;
	public GameObject goQuadPreview;
	
	public int iCastleIndice;
	public int iLevelIndice;
	[HideInInspector] public SavedLevel scrptLevel;
	
	public GameObject[] tgoStars;
	public GameObject[] tgoStarsBigWave;
	
	public Animation aniDoor;
	
	public ParticleSystem psParticleAdd;
	
	/*-----------------------------------------------------*/
	
	private IEnumerator Start() {
		if(LANROREX_SavedVariables.GetCurPlayerDatas() != null) {
			int iCurLevel = LANROREX_SavedVariables.GetCurPlayerDatas().iCurLevel;
			
			// The player's current level is matched against the sum of the castle and level
			// indices; for example, castle 10 and level 2 match a current level of 12.
			if(iCurLevel == (iCastleIndice + iLevelIndice))
				scrptMenuMap.SetCurCastle(this);
		}
		
		yield return new WaitForSeconds(0f);
	
		scrptLevel = LANROREX_SavedVariables.GetLevelByIndice(iLevelIndice, iCastleIndice);
		
		goQuadPreview.renderer.material.SetTexture("_MainTex", scrptThumbnails.tTextures[scrptLevel.iLevelWithCastleIndice]);
		
		if(scrptLevel.iScore == scrptLevel.iPrevScore) {
			for(int i=0; i<scrptLevel.iScore; i++)
				tgoStars[i].SetActive(true);
		}
		else {
			for(int i=0; i<scrptLevel.iPrevScore; i++)
				tgoStars[i].SetActive(true);
				
			// Newly earned stars appear one by one, starting at 1.2 s and spaced 0.2 s apart by
			// index: with a previous score of 1 and a score of 3, star 1 shows at 1.4 s and star 2
			// at 1.6 s.
			for(int i=scrptLevel.iPrevScore; i<scrptLevel.iScore; i++)
				StartCoroutine(DelayActivateStars(1.2f + (i * 0.2f), tgoStars[i]));
		}
		
		if(scrptLevel.iPrevScoreBigWave == scrptLevel.iScoreBigWave) {
			for(int i=0; i<scrptLevel.iScoreBigWave; i++)
				tgoStarsBigWave[i].SetActive(true);
		}
		else {
			for(int i=0; i<scrptLevel.iPrevScoreBigWave; i++)
				tgoStarsBigWave[i].SetActive(true);
				
			for(int i=scrptLevel.iPrevScoreBigWave; i<scrptLevel.iScoreBigWave; i++)
				StartCoroutine(DelayActivateStars(1.2f + (i * 0.2f), tgoStarsBigWave[i]));
		}
		
		// A door that has just been unlocked opens after 2 s; a door that was already unlocked
		// opens at once.
		if(scrptLevel.bIsUnlocked && aniDoor != null) {
			if(!scrptLevel.bPrevIsUnlocked)
				StartCoroutine(DelayOpenDoor(2f));
			else
				StartCoroutine(DelayOpenDoor(0f));
		}
		
		if(scrptLevel.bIsUnlocked && psParticleAdd != null) {
			if(scrptLevel.bPrevIsUnlocked)
				StartCoroutine(DelayActivateParticle(Random.Range(0f, 0.2f)));
			else
				StartCoroutine(DelayActivateParticle(3f));
		}
		
		// Copying the current values into the previous ones before saving is what stops the
		// delayed reveals from replaying on the next visit.
		scrptLevel.bPrevIsUnlocked = scrptLevel.bIsUnlocked;
		scrptLevel.iPrevScoreBigWave = scrptLevel.iScoreBigWave;
		scrptLevel.iPrevScore = scrptLevel.iScore;
		
		scrptLevel.Serialize();
	}
	
	/*-----------------------------------------------------*/
	
	private IEnumerator DelayActivateStars(float _fDelay, GameObject _goStar) {
		yield return new WaitForSeconds(_fDelay);
		
		_goStar.SetActive(true);
	}
	
	private IEnumerator DelayOpenDoor(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);
		
		aniDoor.Play("OpenDoorDungeon");
	}
	
	private IEnumerator DelayActivateParticle(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);
		
		psParticleAdd.Play();
	}
	
	/*-----------------------------------------------------*/
	
	public void Select() {
	}
	
	public void DeSelect() {
	}
}
