/*
 * Keeps one persistent instance that holds sixteen local achievement objects and twelve
 * leaderboard objects, and reconciles them with an online game service. Start builds both lists
 * and subscribes to the remote-achievements event. OnGPGSConnect enables every object, but only if
 * the service reports a connection, then asks for the remote achievement list and resends stored
 * high scores. When a remote list arrives, each local entry takes the remote value if it is equal
 * or higher, and otherwise reports its own. The stuffEnabled flag makes enabling and disabling run
 * only once per transition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GCManager : MonoBehaviour {
	static bool debugGC = true;

	private List<Achievement> achievementList;
	private List<Leaderboard> leaderboardList;

	private bool stuffEnabled{get;set;}
	private static GCManager mInst = null;
    /// <summary>
    /// Finds an existing component in the scene, or else creates a persistent GameObject carrying
    /// one, so callers get an instance even before any scene object exists.
    /// </summary>
    public static GCManager instance
    {
        get
        {
        	if(mInst == null) {
            	mInst = FindObjectOfType(typeof(GCManager)) as GCManager;
            	if(mInst == null) {
					GameObject gobj = new GameObject("GCManager");
					DontDestroyOnLoad(gobj);

					mInst = gobj.AddComponent<GCManager>();
				}
			}
            return mInst;
        }
    }
	void Awake(){
		// The first instance to wake becomes the singleton and survives scene loads; any later
		// duplicate destroys its own GameObject.
		if(mInst == null || mInst == this) {
			mInst = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}
	// Use this for initialization
	void Start () {
		// Starts disabled so that the first OnGPGSConnect passes its guard and enables everything.
		stuffEnabled = false;
		
		StartAndroid();

	}
	
	void  StartAndroid (){
		Debug.Log("GCManager StartAndroid");
		// The handler walks achievementList, so both lists have to be built before any remote
		// result is processed.
		GameEventManager.OnAchievementsGPLoaded += OnAchievementsGPLoaded;
		InitializeAchievements ();
		InitializeLeaderboards();
	}

	void OnDestroy(){
	}
	
	void OnDestroyAndroid(){
		GameEventManager.OnAchievementsGPLoaded -= OnAchievementsGPLoaded;
	}
	
	void  playerAuthenticated (){
		GCLog("playerAuthenticated");
		EnableStuff();
	}
	
	public void  OnGPGSConnect (){
		GCLog("OnGPGSConnect");
		// Acts only while disabled, so a repeated connect does nothing until playerLoggedOut
		// clears the flag.
		if (!stuffEnabled){
			EnableStuff ();
			CloudBuilder.instance.LoadGPAchievements ();
			ProcessUnsentLeaderboards();
		} 
	}
	
	void  playerFailedToAuthenticate (String error ){
		GCLog ("playerFailedToAuthenticate: " + error);
	}
	
	void  playerLoggedOut (){
		GCLog("playerLoggedOut");
		DisableStuff();
	}
	
	void  EnableStuff (){
		GCLog("EnableStuff");
		// The flag is set even when IsGPGSAccessible is false and the enable loops are skipped, so
		// a later EnableStuff does nothing until DisableStuff runs.
		if (!stuffEnabled){
			stuffEnabled = true;
			EnableAchievements();
					
			EnableLeaderboards();
		}
	}
	
	void  DisableStuff (){
		GCLog("DisableStuff");
		if (stuffEnabled){
			stuffEnabled = false;
			DisableAchievements();
				
			DisableLeaderboards();
		}
	}
	
	public static bool IsGPGSAccessible ()
	{
		if (CloudBuilder.instance.GPIsConnected ())
			return true;
		else
			return false;
	}

	private void  OnShowAchievements (){
	}
	
	private void  OnShowLeaderboards (){
	}

	private void  OnResetAchievements (){
	}
	
	void  InitializeAchievements (){
		achievementList = new List<Achievement>();
		achievementList.Add(new AchievementBronzeKing());
		achievementList.Add(new AchievementSilverKing());
		achievementList.Add(new AchievementGoldKing());
		achievementList.Add(new AchievementFlowMaster());
		
		achievementList.Add(new AchievementParkerFan());
		achievementList.Add(new AchievementGinaFan());
		achievementList.Add(new AchievementDolphFan());
		achievementList.Add(new AchievementWellTrained());
		achievementList.Add(new AchievementSquisFan());
		
		achievementList.Add(new AchievementRetroGamer());
		achievementList.Add(new AchievementAlphaDog());
		achievementList.Add(new AchievementCrewLeader());
		achievementList.Add(new AchievementBigPack());
		achievementList.Add(new AchievementSaintBernard());
		achievementList.Add(new AchievementDramaQueen());
		achievementList.Add(new AchievementExplorer());

	}

	void  InitializeLeaderboards (){
		leaderboardList = new List<Leaderboard>();
		leaderboardList.Add(new LeaderboardHighscoreCCMode());
		leaderboardList.Add(new LeaderboardHighestFloorCCMode());
		// Adds one leaderboard per value from 31 to 40 inclusive, ten in all, after the two
		// CC-mode boards.
		for (int i=31;i<=40;i++){
			leaderboardList.Add(new LeaderboardHighscoreKOTMode(i));
		}
	}
	
	void  EnableAchievements (){
		bool canReport = false;
		canReport = IsGPGSAccessible ();


		if (canReport) 
		{
			GCLog("EnableAchievement");
			foreach(Achievement achievement in achievementList){
				achievement.Enable();
			}
		}
		
	}

	
	void  DisableAchievements (){
		GCLog("DisableAchievement");
		foreach(Achievement achievement in achievementList)
			achievement.Disable();
	}

	void  EnableLeaderboards (){
		bool canReport = false;
		canReport = IsGPGSAccessible();
		
		if (canReport){
			GCLog("EnableLeaderboards");
			foreach(Leaderboard leaderboard in leaderboardList){
				leaderboard.Enable();
			}
		}
	}
	
	void  DisableLeaderboards (){
		GCLog("DisableLeaderboards");
		foreach(Leaderboard leaderboard in leaderboardList)
			leaderboard.Disable();
	}
	
	void  ResetAchievements (){
		bool canReport = false;
		canReport = IsGPGSAccessible();

		if (canReport){
			GCLog("ResetAchievement");
			foreach(Achievement achievement in achievementList){
				achievement.Reset();
			}
		}
	}
	
	void  achievementsLoaded ( List<GameCenterAchievement> achievements ){
		GCLog("achievementsLoaded");
		if(debugGC)
			foreach(GameCenterAchievement achievement in achievements)
				GCLog(achievement);
		
		// Every local achievement is marked reportable, then matched by identifier against the
		// first remote entry with the same id. For example, remote 50 and local 30 sets local to
		// 50, while remote 20 and local 30 reports 30 to the service.
		foreach(Achievement localAchievement in achievementList){
			localAchievement.canReport = true;
			bool found = false;
			foreach(GameCenterAchievement compareAchievement in achievements){
				if(String.Equals(localAchievement.identifier, compareAchievement.identifier)){
					found = true;
					GCLog("percent complete for " + localAchievement.identifier + "on service " + compareAchievement.percentComplete.ToString() + " local: " + localAchievement.percentComplete.ToString());
					if(compareAchievement.percentComplete >= localAchievement.percentComplete){
						localAchievement.percentComplete = compareAchievement.percentComplete;
					}
					else{
						localAchievement.Report();
					}
					break;
				}
			}
			// An achievement the service doesn't know yet is pushed with its local progress.
			if(!found){
				localAchievement.Report();
			}
		}
		
	}
	
	void  OnAchievementsGPLoaded ( List<GPGSAchievement> achievements ){
		GCLog("OnAchievementsGPLoaded");
		if(debugGC){
			foreach(GPGSAchievement achievement in achievements){
				GCLog(achievement);
			}
		}
		foreach(Achievement localAchievement in achievementList){
			localAchievement.canReport = true;
			bool found = false;
			foreach(GPGSAchievement compareAchievement in achievements){
				if(String.Equals(localAchievement.identifier, compareAchievement.identifier)){
					found = true;
					GCLog("percent complete for " + localAchievement.identifier + "on service " + compareAchievement.currentSteps.ToString() + " local: " + localAchievement.percentComplete.ToString());
					// lastReported takes the remote step count before the comparison, whichever
					// side wins.
					localAchievement.lastReported = compareAchievement.currentSteps;
					// Local progress is cast to int, which drops any fraction: local 7.9 against
					// remote 7 compares 7 >= 7, so local becomes 7. Local 12 against remote 8
					// triggers Report.
					if(compareAchievement.currentSteps >= (int)localAchievement.percentComplete){
						localAchievement.percentComplete = compareAchievement.currentSteps;
					}
					else{
						localAchievement.Report();
					}
					break;
				}
			}
			if(!found){
				localAchievement.Report();
			}
		}
	}
	
	void  loadAchievementsFailed ( string error  ){
		GCLog("loadAchievementsFailed: " + error);
	}
	
	void  resetAchievementsFinished (  ){
		GCLog("resetAchievmenetsFinished");
	}
	
	void  resetAchievementsFailed ( string error  ){
		GCLog("resetAchievementsFailed: " + error);
	}
	
	void  reportAchievementFinished ( string identifier  ){
		GCLog("reportAchievementFinished: " + identifier);
	}
	
	void  reportAchievementFailed ( string error  ){
		GCLog("reportAchievementFailed: " + error);
	}
	
	void  retrieveScoresForPlayerIdFailed ( string error ){
		GCLog("retrieveScoresForPlayerIdFailed: " + error);
	}
	
	void  reportScoreFailed ( string error  ){
		GCLog("reportScoreFailed: " + error);
	}
	
	void  reportScoreFinished ( string category  ){
		GCLog("reportScoreFinished for category: " + category);
	}
	
	void  scoresForPlayerIdLoaded ( List<GameCenterScore> scores  ){
		GCLog("scoresForPlayerIdLoaded");
		if(debugGC)
			foreach(GameCenterScore score in scores)
				GCLog(score);
		
		// Same reconciliation for scores, matched by leaderboard identifier against the score's
		// category. A higher or equal remote value replaces bestScore, a lower one or a missing
		// entry makes the leaderboard report its local best.
		foreach(Leaderboard leaderboard in leaderboardList){
			leaderboard.canReport = true;
			bool found = false;
			foreach(GameCenterScore score in scores){
				if(String.Equals(leaderboard.identifier, score.category)){
					found = true;
					GCLog("score for " + leaderboard.identifier + "on GC " + score.value.ToString() + " local: " + leaderboard.bestScore.ToString());
					if(score.value >= leaderboard.bestScore){
						leaderboard.bestScore = score.value;
					}
					else{
						leaderboard.Report();
					}
					break;
				}
			}
			if(!found){
				leaderboard.Report();
			}
		}
	}
	
	void ProcessUnsentLeaderboards ()
	{
		GCLog("ProcessUnsentLeaderboards");
		foreach(Leaderboard leaderboard in leaderboardList)
		{
			// Each leaderboard resends whatever high score it has kept as unsent.
			leaderboard.ProcessUnsentHighscore();
		}
	}

	/// <summary>
	/// Both overloads log only while debugGC is set.
	/// </summary>
	public static void  GCLog ( object message  ){
		if (debugGC)
			Debug.Log(message);
	}

	public static void  GCLog ( object message, UnityEngine.Object context ){
		if (debugGC)
			Debug.Log(message, context);
	}

}
