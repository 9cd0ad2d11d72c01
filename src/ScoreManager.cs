/*
 * Adds to the player's score from spawn, creep and game-over events, and keeps statistics on
 * kills, clean waves and time-based gains. The handlers subscribed in OnEnable all add to the
 * static playerScore. A cleared wave is scored one frame later, with a boss bonus and a clean-wave
 * combo multiplier. From the start of wave 2 a coroutine adds a fixed gain each interval while the
 * game state stays Started, then records the end time. The static getters read the single
 * instance, so Init or Start must have run before they are called.
 */
using UnityEngine;
using System.Collections;

public class ScoreManager : MonoBehaviour {
	public delegate void ScoreUpdateHandler (int score);
    public delegate void CleanWaveHandler (int multiplier);
    public delegate void BossWaveHandler (int score);

    public static event ScoreUpdateHandler onScoreUpdateE;
    public static event CleanWaveHandler onCleanWaveE;
    public static event BossWaveHandler onBossWaveE;
	
    /// <summary>
    /// Static, so it is shared by every instance and is reset only in Start.
    /// </summary>
    protected static int playerScore=0;
	public static int displayScore=0;
    public bool deductScoreForCreepLost =false;
    /// <summary>
    /// Grows by cleanWaveComboInc for each consecutive clean wave and drops to 0 on any wave that
    /// is not clean.
    /// </summary>
    [HideInInspector] public int cleanWaveCombo=0;
	
	public static ScoreManager instance;
	
	// statistics
	[HideInInspector] public int totalCreepKill=0;
    [HideInInspector] public int totalCleanWave=0;
    [HideInInspector] public int highestCleanWaveStreak=0;
	[HideInInspector] public  int totalTimeInterval=0;
	
	// score related
	public int bossWaveBonus=1;
    public int cleanWaveComboInc=1;
	public float timeToScoreModifier=1.5f;
	public float unitRemainToScoreModifier=10f;
	public float lifeRemainToScoreModifier=5f;
	public int scoreGainOverTimeInterval=1;
	public int scoreGainPerTimeInterval=1;
	[HideInInspector] public float timeStart=-1;
	[HideInInspector] public float timeEnd=-1;
	
	public static int GetTotalCreepKill(){ return instance.totalCreepKill; }
	public static int GetTotalCleanWave(){ return instance.totalCleanWave; }
	public static int GetHighestCleanWaveStreak(){ return instance.highestCleanWaveStreak; }
	
	/// <summary>
	/// For example, 30 elapsed intervals at 1 point each gives 30.
	/// </summary>
	public static int GetScoreGainedOverTime(){ return instance.totalTimeInterval*instance.scoreGainPerTimeInterval; }
	public static int GetPlayerScore(){ return playerScore; }
	
	/// <summary>
	/// Measured from the start of wave 2; while timeEnd is still -1 it runs up to the current time.
	/// </summary>
	public static float GetTimeEscalated(){ if(instance.timeEnd<0) return Time.time-instance.timeStart; return instance.timeEnd-instance.timeStart;}
	public static bool GainScoreOverTime(){ if(instance.scoreGainPerTimeInterval>0) return true; return false; }
	
	public static void Init(){
		// Adds a component only when no instance is registered yet; the component's Start later
		// assigns instance to itself again.
		if(instance==null) instance=new GameObject("ScoreManager").AddComponent<ScoreManager>();
	}
	
	 public static bool InUse(){
		if(instance!=null) return true; return false;
    }
	
	// Use this for initialization
	void Start () {
		instance=this;
		playerScore=0;
		displayScore=0;
		// Clamped so that each tick of ScoreGainOverTime waits at least one second.
		scoreGainOverTimeInterval=Mathf.Max(1, scoreGainOverTimeInterval);
	}

    IEnumerator ScoreCounterRoutine ()
    {
        while (true) {
            Debug.Log("ok");
            yield return new WaitForSeconds (0.01f);
            int disparity = playerScore - displayScore;
            int addVal = Mathf.Max (1, (int)(disparity * 0.2f));
            displayScore = Mathf.Min (playerScore, displayScore += addVal);
            if (addVal != 0 && onScoreUpdateE != null)
                onScoreUpdateE (playerScore);
        }
    }

	void OnEnable () {
		SpawnManager.onWaveStartSpawnE += OnNewWave;
		SpawnManager.onWaveClearedE += OnWaveCleared;
		SpawnManager.onContinousWaveSkippedE+= OnCWaveSkipped;
		SpawnManager.onWaveClearedSkippedE+= OnWaveCSkipped;
		UnitCreep.onPlayerScoreE+= OnCreepEvent;	
		GameControl.onGameOverE+= OnGameOver;
	}
	
	/// <summary>
	/// Every subscription made in OnEnable is removed here, so a disabled manager gets no score
	/// events.
	/// </summary>
	void OnDisable () {
		SpawnManager.onWaveStartSpawnE -= OnNewWave;
		SpawnManager.onWaveClearedE -= OnWaveCleared;
		SpawnManager.onContinousWaveSkippedE-= OnCWaveSkipped;
		SpawnManager.onWaveClearedSkippedE-= OnWaveCSkipped;
		UnitCreep.onPlayerScoreE-= OnCreepEvent;
		GameControl.onGameOverE-= OnGameOver;
	}
	
	
	void OnGameOver(bool flag){
		int life=GameControl.GetPlayerLife();
		// Example: 4 lives left with a modifier of 5 adds 20; the cast drops any fraction.
		playerScore+=(int)(life*lifeRemainToScoreModifier);
	}
	
	void OnNewWave(int waveID){
		// Each call with waveID 2 starts a gain coroutine and resets timeStart.
		if(waveID==2){
			StartCoroutine(ScoreGainOverTime());
			timeStart=Time.time;
		}
	}
	
	void OnWaveCSkipped(int unitRemain){
		int score=(int)(unitRemain*unitRemainToScoreModifier);
		playerScore+=score;
	}
	
	void OnCWaveSkipped(float time){
		int score=(int)(time*timeToScoreModifier);
		playerScore+=score;
	}
	
	void OnCreepEvent(int score){
		// Negative scores from lost creeps are ignored unless deduction is enabled; only positive
		// scores count as kills.
		if(!deductScoreForCreepLost && score<0) return;
		playerScore+=score;
		if(score>0) totalCreepKill++;
	}
	
	void OnWaveCleared(int waveID){
        StartCoroutine(WaveClearedRoutine(waveID));
	}

    IEnumerator WaveClearedRoutine(int waveID){
        // Waits one frame before reading the wave's score and its clean and boss state.
        yield return null;
        int score = SpawnManager.GetScoreOnWave(waveID);
        if(SpawnManager.IsBossWave(waveID)){ score+=bossWaveBonus;  if(onBossWaveE!=null) onBossWaveE(bossWaveBonus); }
        if (SpawnManager.IsCleanWave(waveID)){   // if clear wave, apply multiplier
            // The event reports the combo as it was before this wave's increment.
            if(onCleanWaveE!=null) onCleanWaveE(cleanWaveCombo);
            cleanWaveCombo+=cleanWaveComboInc;
            // The boss bonus is multiplied too. Example: base 10 plus bonus 1 is 11; combo going
            // from 0 to 1 gives 22, and combo going from 2 to 3 gives 44.
            score=score*(1+cleanWaveCombo);
            totalCleanWave++;
            if(cleanWaveCombo>highestCleanWaveStreak) highestCleanWaveStreak=cleanWaveCombo;
        } else{
            cleanWaveCombo=0;
        }
		playerScore+=score;
    }
	
	
	IEnumerator ScoreGainOverTime(){
		// The state is checked before each wait, so the tick already waiting when the game leaves
		// Started still adds its gain.
		while(GameControl.gameState==_GameState.Started){
			yield return new WaitForSeconds(scoreGainOverTimeInterval);
			totalTimeInterval++;
			playerScore+=scoreGainPerTimeInterval;
		}
		// Freezes the value returned by GetTimeEscalated.
		timeEnd=Time.time;
	}
	
	
	
}
