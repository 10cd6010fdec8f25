/*
 * Holds the player's progress and settings in memory and mirrors them into PlayerPrefs, using the
 * "MaxScore" key to decide whether an existing save is loaded or first-run defaults are written.
 * Scalar values are written through their property setters as soon as they change. Finished
 * levels, characters and per-mode progress are kept in lists and a dictionary keyed by
 * "PlayerType_World", and the Save methods write them out as SimpleJSON arrays. LoadUserData
 * parses those arrays back and merges the stored mode entries with a fixed set of nine mode keys.
 * LevelInformation is the mutable record of one mode's progress, and UserData edits it in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using SimpleJSON;

/// <summary>
/// Property setters persist immediately, but fields assigned directly (as LoadUserData mostly does)
/// are not written back; collections and mode progress reach PlayerPrefs only through the Save
/// methods.
/// </summary>
public class UserData
{
	private bool soundOn = true;
	private bool musicOn = true;
	private int totalLogin;
	private int totalGamesPlayed;

	private int maxScore;
	private int currentUnlockedLevel;
	private int unlockedExtremeLevel;
	private int totalCoins;
	private bool rated;
	private bool reviewed;
	private bool firstFreeStars;
	private int gameModeTaps;
	private int lastTimeFreeGift;
	private int musicTrack;
	private bool playedTutorial;
	private int currentCharacter;
	private int cohortId;
	private int characterBatch;
	private string currentPlayerType;
	private string mainEndless = string.Empty;
	private bool removeAds;
	private int coinMultiplier = 1;
	private DateTime openGiftTimer;
	private bool playedModes;
	private bool unlockedAllLevels;
	private bool firstGiftOpened;
	private bool displayModeLabel = true;
	private int notificationPopupStatus;
	private int doubleTapTimesViewed;
	private bool fisrtTimeInDoubleTap = true;
	private bool completedChTutorial;
	private bool isVibrationOn;
	/// <summary>
	/// Kept as an int where 1 means enabled; PlayerPrefs.GetInt returns 0 for a missing key, so
	/// saves without "EnableABTesting" read as disabled.
	/// </summary>
	private int isABTestingEnabled;

	/// <summary>
	/// Keys come from GetLevelName, e.g. PlayerType.TimePlayer with World.Normal gives
	/// "TimePlayer_Normal"; the Get methods return null or -1 for pairs with no entry, and the Set
	/// methods skip them.
	/// </summary>
	private Dictionary<string, LevelInformation> ModsLevels = new Dictionary<string, LevelInformation>();

	public List<int> characters = new List<int>();
	public List<int> levelFinished = new List<int>();
	public List<int> extremeLevelFinished = new List<int>();

	private List<LevelsAndModes> mainEndlessList = new List<LevelsAndModes>();
	private List<PlayerSkin> defaultPlayerSkins = new List<PlayerSkin>();

	/// <summary>
	/// Keeps the passed list references as they are and reads nothing from PlayerPrefs; LoadData
	/// has to run before the fields hold stored values.
	/// </summary>
	public UserData(List<LevelsAndModes>_endlessList, List<PlayerSkin> _defaulPlayerSkins)
	{
		mainEndlessList = _endlessList;
		defaultPlayerSkins = _defaulPlayerSkins;
	}

	//---------------------------- GetSets -----------------------
    

	public bool IsVibrationOn 
	{ 
		get { return isVibrationOn; }
		set { isVibrationOn = value;
			// Stored as bool.ToString() text ("True"/"False"), which LoadUserData turns back with
			// bool.Parse; the other bool properties follow the same scheme.
			PlayerPrefs.SetString ("isVibrationOn", value.ToString ());}
	}

	public int DoubleTapTimesViewed 
	{ 
		get { return doubleTapTimesViewed; }
		set { doubleTapTimesViewed = value;
			PlayerPrefs.SetInt ("doubleTapTimesViewed", value);}
	}

	public int NotificationPopupStatus 
	{ 
		get { return notificationPopupStatus; }
		set { notificationPopupStatus = value;
			PlayerPrefs.SetInt ("NotificationPopupStatus", value);}
	}

	public bool CompletedChTutorial {
		get { return completedChTutorial; }
		set { completedChTutorial = value;
			// Unlike the other flags this one is stored as "Yes"/"No"; LoadUserData treats
			// anything but "Yes", including a missing key, as false.
			PlayerPrefs.SetString ("CompletedChTutorial", value ? "Yes" : "No");}
	}



	public int CoinMultiplier 
	{
		get { return coinMultiplier; }
		set { coinMultiplier = value;
			PlayerPrefs.SetInt("CoinMultiplier", coinMultiplier);}
	}

	public PlayerType CurrentPlayerType 
	{
		// The enum name is parsed on every read, so Enum.Parse throws unless a valid name has been
		// set through the setter or loaded from "UserDefaultPlayer".
		get { return (PlayerType) Enum.Parse ( typeof(PlayerType),  currentPlayerType); }
		set { currentPlayerType = value.ToString();
			PlayerPrefs.SetString("UserDefaultPlayer", currentPlayerType);}
	}
		
	public bool FisrtTimeInDoubleTap 
	{ 
		get { return fisrtTimeInDoubleTap; }
		set { fisrtTimeInDoubleTap = value;
			PlayerPrefs.SetString ("FisrtTimeInDoubleTap", value.ToString ());}
	}

	public bool PlayedTutorial 
	{ 
		get { return playedTutorial; }
		set { playedTutorial = value;
			PlayerPrefs.SetString ("PlayedTutorial", value.ToString ());}
	}

	public bool SoundOn 
	{
		get { return soundOn; }
		set { soundOn = value;
			// The setter also updates the audio manager through GameManager.Instance, so that
			// singleton must exist before the setter runs; both load paths use this setter.
			GameManager.Instance.audioManager.IsSoundStopedByUser = !value;
			PlayerPrefs.SetString ("SoundOn", value.ToString ());}
	}

	public bool DisplayModeLabel 
	{ 
		get { return displayModeLabel; }
		set { displayModeLabel = value;
			PlayerPrefs.SetString ("DisplayModeLabel", value.ToString ());}
	}

	public bool FirstGiftOpened 
	{ 
		get { return firstGiftOpened; }
		set { firstGiftOpened = value;
			PlayerPrefs.SetString ("FirstGiftOpened", value.ToString ());}
	}

	public bool MusicOn 
	{ 
		get { return musicOn; }
		set { musicOn = value;
			GameManager.Instance.audioManager.IsMusicStopedByUser = !value;
			PlayerPrefs.SetString ("MusicOn", value.ToString()); }
	}
								
	public bool RemoveAds 
	{
		get { return removeAds; }
		set { removeAds = value;
			PlayerPrefs.SetString ("RemoveAds", value.ToString ());}
	}

	public bool UnlockedAllLevels 
	{ 
		get { return unlockedAllLevels; }
		set { unlockedAllLevels = value;
			PlayerPrefs.SetString ("UnlockedAllLevels", value.ToString ());}
	}

	public int MusicTrack 
	{ 
		get { return musicTrack; }
		set { musicTrack = value;
			PlayerPrefs.SetInt("MusicTrack", value);}
	}

	public int MaxScore 
	{ 
		get { return maxScore; }
		set { maxScore = value;
			PlayerPrefs.SetInt("MaxScore", value);}
	}															
							
	public int TotalCoins 
	{ 
		get { return totalCoins; }
		set { totalCoins = value;	
			PlayerPrefs.SetInt ("TotalCoins", value);}
	}

	public int TotalGamesPlayed 
	{ 
		get { return totalGamesPlayed; }
		set { totalGamesPlayed = value;
			PlayerPrefs.SetInt ("TotalGamesPlayed", totalGamesPlayed);}
	}

	public int TotalLogin 
	{ 
		get { return totalLogin; }
		set { totalLogin = value;
			PlayerPrefs.SetInt ("TotalLogin", totalLogin);}
	}

	public int CurrentUnlockedLevel 
	{ 
		get { return currentUnlockedLevel; }
		set { currentUnlockedLevel = value;
			// Persisted under "UnlockedLevel", not the property name; LoadUserData reads the same
			// key.
			PlayerPrefs.SetInt("UnlockedLevel", value);  }
	}

	public int UnlockedExtremeLevel 
	{ 
		get { return unlockedExtremeLevel; }
		set { unlockedExtremeLevel = value;
			PlayerPrefs.SetInt("UnlockedExtremeLevel", value);}
	}

	public bool Rated 
	{ 
		get { return rated; }
		set { rated = value;
			PlayerPrefs.SetString("rated", value.ToString());}
	}

	public bool Reviewed 
	{ 
		get { return reviewed; }
		set { reviewed = value;
			PlayerPrefs.SetString ("Reviewed", value.ToString());}
	}

	public bool FirstFreeStars 
	{ 
		get { return firstFreeStars; }
		set { firstFreeStars = value;
			PlayerPrefs.SetString("FirstFreeStars", value.ToString());}
	}

	public int GameModeTaps
	{ 
		get { return gameModeTaps; }
		set { gameModeTaps = value;
			PlayerPrefs.SetInt("GameModeTaps", value);}
	}

	public DateTime OpenGiftTimer 
	{
		get { return openGiftTimer; }
		set { openGiftTimer = value;
			// The DateTime goes through ToBinary as decimal text, and LoadUserData reverses it
			// with Convert.ToInt64 and DateTime.FromBinary, which keeps the Kind.
			PlayerPrefs.SetString("FreeGiftTime", value.ToBinary().ToString());}
	}

	public int LastTimeFreeGift 
	{
		get { return lastTimeFreeGift; }
		set { lastTimeFreeGift = value;
			PlayerPrefs.SetInt("LastTimeGift", value);}
	}
								
	public int CurrentCharacter 
	{ 
		get{ return currentCharacter; }
		set{ currentCharacter = value;
			PlayerPrefs.SetInt("CurrentCharacter", currentCharacter);}
	}

	public int CohortId 
	{ 
		get { return cohortId; }
		set { cohortId = value;
			PlayerPrefs.SetInt("CohortId", cohortId);}
	}

	public int CharacterBatch 
	{ 
		get { return characterBatch; }
		set { characterBatch = value;
			PlayerPrefs.SetInt("CharacterBatch", characterBatch);}
	}

	public string MainEndless
	{ 
		get { return mainEndless; }
		set { mainEndless = value;
			PlayerPrefs.SetString("MainEndless", mainEndless);}
	}

	public bool PlayedModes 
	{ 
		get { return playedModes; }
		set { playedModes = value;
			PlayerPrefs.SetString ("PlayedModes", value.ToString ()); }
	}

	//---------------------------- UserData stuff -----------------------

	public void SaveData()
	{
		// Writes only the four JSON collections; scalar values were already stored by their
		// setters.
		SaveModLevels ();
		SaveCharacters ();
		SaveNormalLevels ();
		SaveExtremeLevels ();
	}

	public bool LoadData()
	{
		// "MaxScore" marks an existing save because LoadDefaultData writes it through the MaxScore
		// setter; true means stored data was loaded, false means defaults were created.
		if (PlayerPrefs.HasKey("MaxScore"))
		{
			LoadUserData();
			return true;
		}
		else
		{
			LoadDefaultData();
			return false;
		}
	}

	public LevelInformation GetModInfo(PlayerType _type, World _world)
	{
		// Returns the live dictionary entry, so edits to it change ModsLevels directly but are
		// stored only on the next SaveData or SaveModLevels.
		string gameModeName = GetLevelName (_type, _world);
		Debug.Log ("Game Mode Name: " + gameModeName);

		if(ModsLevels.ContainsKey(gameModeName)){
			return ModsLevels [gameModeName];
		}
		return null;
	}

	//Unlocked Level
	public int GetModUnlockedLevel(PlayerType _type, World _world)
	{
		string gameModeName = GetLevelName (_type, _world);

		if(ModsLevels.ContainsKey(gameModeName)){
			return ModsLevels [gameModeName].currentUnlockedLevel;
		}
		// -1 tells the caller that this type and world pair has no entry.
		return -1;
	}

	public List<int> GetModFinishedLevel (PlayerType _type, World _world) {
		string gameModeName = GetLevelName (_type, _world);

		if(ModsLevels.ContainsKey(gameModeName)){
			// The list itself is returned, not a copy, so additions by the caller go into the
			// stored entry without being saved.
			return ModsLevels [gameModeName].finishedLevels;
		}
		return null;
	}

	public int GetModeEndless(PlayerType _type, World _world)
	{
		string gameModeName = GetLevelName (_type, _world);

		if(ModsLevels.ContainsKey(gameModeName)){
			return ModsLevels [gameModeName].endlessMaxScore;
		}
		return -1;
	}

	public void UnlockCharacter(int i)
	{
		// Duplicates are ignored, and the characters key is rewritten only when a new id is added.
		if (!characters.Contains (i)) {
			characters.Add (i);
			SaveCharacters ();
		}
	}

	string GetLevelName(PlayerType _type, World _world){
		// This format must match the "name" values written by SaveModLevels and the keys built by
		// InitModLevels and ReinitModLevels, or loaded entries would not be found.
		return _type.ToString() + "_" + _world.ToString();
	}

	public void SetModUnlockedLevel(PlayerType _playerType, World _world, int _level)
	{
		string name = GetLevelName (_playerType, _world);

		if(ModsLevels.ContainsKey(name)){
			// Only raises the level: with 5 stored, _level 3 changes nothing and skips the save,
			// while _level 7 stores 7 and SaveData rewrites all four collections.
			if(ModsLevels[name].currentUnlockedLevel < _level){
				ModsLevels [name].currentUnlockedLevel = _level;
				SaveData ();
			}
		}
	}

	public void SetModFinishedLevel(PlayerType _playerType, World _world, int _level)
	{
		string name = GetLevelName (_playerType, _world);

		if(ModsLevels.ContainsKey(name)){
			if(!ModsLevels[name].finishedLevels.Contains(_level)){
				ModsLevels [name].finishedLevels.Add(_level);
				SaveData ();
			}
		}
	}

	public void SetModEndless(PlayerType _playerType, World _world, int _score)
	{
		string name = GetLevelName (_playerType, _world);
		Debug.Log ("Set max score for: " + name + " score: " +_score);

		if(ModsLevels.ContainsKey(name)){
			// Keeps the best endless score; an equal or lower score leaves the entry and
			// PlayerPrefs untouched.
			if(ModsLevels[name].endlessMaxScore < _score){
				ModsLevels [name].endlessMaxScore = _score;
				SaveData ();
			}
		}
	}

	public void SetModCurrentStars(PlayerType _playerType, World _world, int _stars)
	{
		string name = GetLevelName (_playerType, _world);

		if(ModsLevels.ContainsKey(name)){
			
			// Stars are overwritten with any value, higher or lower, and saved on each call,
			// unlike the unlocked level and score.
			ModsLevels[name].currentStars = _stars;
			SaveData();

		}

	}

	public void AddLevelFinished(int _level)
	{
		if (!levelFinished.Contains (_level)) {
			levelFinished.Add (_level);
		}
		// Saves even when the level was already listed, so repeated calls rewrite the same array.
		SaveNormalLevels ();
	}

	public void AddExtremeLevel(int _level)
	{
		if(!extremeLevelFinished.Contains(_level)){
			extremeLevelFinished.Add (_level);
		}
		SaveExtremeLevels ();
	}

	public void UnlockAllLevels()
	{
		// int.MaxValue is the largest int, so after this the "only raise" check in
		// SetModUnlockedLevel can never change these mode entries again.
		CurrentUnlockedLevel = int.MaxValue;
		UnlockedExtremeLevel = int.MaxValue;
		UnlockedAllLevels = true;

		foreach (var item in ModsLevels.Values) {
			item.currentUnlockedLevel = int.MaxValue;
		}
		// Only the mode entries need saving here; the three scalar values above were written by
		// their setters.
		SaveModLevels ();
	}


	//------------- Load ---------
	void LoadUserData()
	{
		isABTestingEnabled = PlayerPrefs.GetInt ("EnableABTesting");
		// Saves without the vibration key get true through the setter, which also writes the key
		// for later loads.
		if(PlayerPrefs.HasKey("isVibrationOn"))
		{
			isVibrationOn = bool.Parse(PlayerPrefs.GetString("isVibrationOn"));
		}else{
			IsVibrationOn = true;
		}
		Debug.Log ("AB TESTING: " + isABTestingEnabled);

		MaxScore = PlayerPrefs.GetInt("MaxScore");
		// These bool.Parse reads expect keys that LoadDefaultData wrote through setters; a missing
		// key returns text that bool.Parse rejects with a FormatException.
		playedTutorial = bool.Parse(PlayerPrefs.GetString("PlayedTutorial"));
		// Goes through the setter, so each successful load counts one login and stores the new
		// total at once, e.g. 4 stored becomes 5.
		TotalLogin = PlayerPrefs.GetInt("TotalLogin") + 1;
		totalGamesPlayed = PlayerPrefs.GetInt("TotalGamesPlayed");
		currentUnlockedLevel = PlayerPrefs.GetInt("UnlockedLevel");
		unlockedExtremeLevel = PlayerPrefs.GetInt("UnlockedExtremeLevel");

		// The setters are used so the audio manager picks up the stored choices; each call also
		// rewrites the same key.
		MusicOn = bool.Parse(PlayerPrefs.GetString("MusicOn"));
		SoundOn = bool.Parse(PlayerPrefs.GetString("SoundOn"));
		musicTrack = PlayerPrefs.GetInt("MusicTrack");

		rated = bool.Parse(PlayerPrefs.GetString("rated"));
		reviewed = bool.Parse(PlayerPrefs.GetString("Reviewed"));
		totalCoins = PlayerPrefs.GetInt("TotalCoins");
		firstFreeStars = bool.Parse(PlayerPrefs.GetString("FirstFreeStars"));
		gameModeTaps = PlayerPrefs.GetInt("GameModeTaps");
		lastTimeFreeGift = PlayerPrefs.GetInt("LastTimeGift");
		currentCharacter = PlayerPrefs.GetInt("CurrentCharacter");

		// -1 stands for "no cohort stored"; a present key is taken as is.
		if(PlayerPrefs.HasKey("CohortId"))
		{
			cohortId = PlayerPrefs.GetInt("CohortId");
		}else{
			cohortId = -1;
		}
		characterBatch = PlayerPrefs.GetInt("CharacterBatch");
		mainEndless = PlayerPrefs.GetString("MainEndless");
		removeAds = bool.Parse(PlayerPrefs.GetString("RemoveAds"));
		coinMultiplier = PlayerPrefs.GetInt ("CoinMultiplier");
		string levelsN = PlayerPrefs.GetString ("levels");
		string charactersN = PlayerPrefs.GetString ("characters");
		playedModes = bool.Parse(PlayerPrefs.GetString("PlayedModes"));
		unlockedAllLevels = bool.Parse(PlayerPrefs.GetString("UnlockedAllLevels"));
		firstGiftOpened = bool.Parse(PlayerPrefs.GetString("FirstGiftOpened"));
		displayModeLabel = bool.Parse(PlayerPrefs.GetString ("DisplayModeLabel"));
		fisrtTimeInDoubleTap = bool.Parse(PlayerPrefs.GetString ("FisrtTimeInDoubleTap"));
		notificationPopupStatus = PlayerPrefs.GetInt ("NotificationPopupStatus");
		doubleTapTimesViewed = PlayerPrefs.GetInt ("doubleTapTimesViewed");


		// The setter writes the name under "UserDefaultPlayer", so it is read back from there.
		currentPlayerType = PlayerPrefs.GetString("UserDefaultPlayer");

		// An empty string means the player type was once stored as an int under "CurrentPlayerType".
		// The int is read, the key deleted, and the setter writes the enum name under
		// "UserDefaultPlayer".
		if (string.IsNullOrEmpty (currentPlayerType)) {
			int _oldType =  PlayerPrefs.GetInt("CurrentPlayerType");
			PlayerPrefs.DeleteKey("CurrentPlayerType");
			CurrentPlayerType = (PlayerType) _oldType;
		}

		string completedLevels = PlayerPrefs.GetString("CompletedLevels");
		string completedExtremeLevels = PlayerPrefs.GetString("CompletedExtremeLevels");
		string completedChTutor = PlayerPrefs.GetString("CompletedChTutorial");
		completedChTutorial = !string.IsNullOrEmpty (completedChTutor) && completedChTutor == "Yes" ? true : false;

		// The gift time text written by the OpenGiftTimer setter is turned back into a long before
		// conversion.
		long tempTime = Convert.ToInt64(PlayerPrefs.GetString("FreeGiftTime"));
		openGiftTimer = DateTime.FromBinary(tempTime);

		// Each key must hold a JSON array as written by the Save methods; the loops below call
		// Count on the cast result directly, so a non-array value fails there.
		JSONArray completedLevelsJ = (JSONNode.Parse (completedLevels) as JSONArray);
		JSONArray completedExtremeLevelsJ = (JSONNode.Parse (completedExtremeLevels) as JSONArray);
		JSONArray levelsJ = (JSONNode.Parse (levelsN) as JSONArray);
		JSONArray charactersJ = (JSONNode.Parse (charactersN) as JSONArray);

		for (int i = 0; i < completedLevelsJ.Count; i++) {
			levelFinished.Add (completedLevelsJ [i].AsInt);
		}

		for (int i = 0; i < completedExtremeLevelsJ.Count; i++) {
			extremeLevelFinished.Add (completedExtremeLevelsJ [i].AsInt);
		}

		// With playedModes set, stored mode entries are rebuilt; otherwise the stored "levels"
		// value is dropped and nine fresh defaults are written in its place.
		if (playedModes) {
			for (int i = 0; i < levelsJ.Count; i++) {
				List<int> levelsFin = new List<int> ();
				JSONArray levelsF = levelsJ [i] ["finishedLevels"] as JSONArray;

				if (levelsF.Count > 0) {
					for (int j = 0; j < levelsF.Count; j++) {
						levelsFin.Add (levelsF [j].AsInt);
					}
				}

				// topToBottom and currentStars are written as text by SaveModLevels, so the first
				// goes through bool.Parse and the second through AsInt; Dictionary.Add throws if
				// two stored entries share a name.
				ModsLevels.Add ((string) levelsJ [i] ["name"], new LevelInformation (levelsJ [i] ["score"].AsInt, levelsJ [i] ["level"].AsInt, levelsFin, bool.Parse((string) levelsJ [i] ["topToBottom"]), levelsJ [i] ["currentStars"].AsInt));
			}
			// Merges the loaded entries with the fixed mode list: stored entries for known keys
			// are kept, missing modes get defaults, and names outside the list are dropped.
			ReinitModLevels ();
		} else {
			PlayerPrefs.DeleteKey ("levels");
			// ModsLevels is empty at this point, so ReinitModLevels yields nine default entries,
			// which the next call stores under "levels".
			ReinitModLevels ();
			SaveModLevels ();
		}

		for (int i = 0; i < charactersJ.Count; i++) {
			characters.Add (charactersJ [i].AsInt);
		}
	}

	void LoadDefaultData()
	{
		// Defaults go through setters so every key is written, including MaxScore, which makes
		// later LoadData calls take the stored-data path.
		MaxScore = 0;
		CurrentUnlockedLevel = 1;
		UnlockedExtremeLevel = 1;
		TotalCoins = 0;
		Rated = false;
		FirstFreeStars = false;
		GameModeTaps = 0;
		LastTimeFreeGift = 0;

		MusicOn = true;
		SoundOn = true;
		MusicTrack = 0;
		TotalLogin = 1;
		TotalGamesPlayed = 0;
		CurrentCharacter = 0;
		CharacterBatch = 0;
		CoinMultiplier = 1;
		Reviewed = false;
		RemoveAds = false;
		OpenGiftTimer = UnbiasedTime.Instance.Now();
		PlayedModes = false;
		UnlockedAllLevels = false;
		FirstGiftOpened = false;
		DisplayModeLabel = true;
		FisrtTimeInDoubleTap = true;
		NotificationPopupStatus = 0;
		DoubleTapTimesViewed = 0;
		IsVibrationOn = true;

		// New installs enable A/B testing, storing 1 under "EnableABTesting" for LoadUserData to
		// read.
		InitABTesting ();

		//Modes
		string eventName = "about5.MainEndlessName";
		Dictionary<string, object> _parameters = new Dictionary<string, object> ();
		// Sends the MainEndless value held at this point as a custom Unity Analytics event.
		_parameters.Add ("PrincipalEndless", MainEndless);
		Analytics.CustomEvent (eventName, _parameters);

		InitModLevels ();

		// Fresh data counts the tutorial as played and unlocks character 0, matching
		// CurrentCharacter = 0.
		PlayedTutorial = true;
		characters.Add (0);


		//currentCharacter = 0 by default
		SaveData();

	}

	void InitModLevels()
	{
		// A new dictionary replaces any earlier one, discarding its entries; each mode starts with
		// (score 0, unlocked level 1, no finished levels, topToBottom true, 0 stars).
		ModsLevels = new Dictionary<string, LevelInformation>();

		ModsLevels.Add(GetLevelName(PlayerType.Default01, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.Default02, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.Default03, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));

		ModsLevels.Add(GetLevelName(PlayerType.LimitPlayer, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.ThreePointLimit, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.TimePlayer, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.WallToWall, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.HoldPlayer, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
		ModsLevels.Add(GetLevelName(PlayerType.FlappyPlayer, World.Normal), new LevelInformation(0, 1, new List<int>(), true, 0));
	}

	void ReinitModLevels()
	{		
		// A new dictionary is built while ModsLevels still holds the old entries, because
		// GetModInfo reads ModsLevels; existing LevelInformation objects are reused, otherwise the
		// default _new is used.
		Dictionary<string, LevelInformation> tempModLevels = new Dictionary<string, LevelInformation>();

		{
			LevelInformation _lI = GetModInfo (PlayerType.Default01, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.Default01, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.Default02, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.Default02, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.Default03, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.Default03, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.LimitPlayer, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.LimitPlayer, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.ThreePointLimit, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.ThreePointLimit, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.TimePlayer, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.TimePlayer, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.WallToWall, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.WallToWall, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.HoldPlayer, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.HoldPlayer, World.Normal), _lI == null ? _new : _lI);
		}
		{
			LevelInformation _lI = GetModInfo (PlayerType.FlappyPlayer, World.Normal);
			var _new = new LevelInformation (0, 1, new List<int> (), true, 0);
			tempModLevels.Add (GetLevelName (PlayerType.FlappyPlayer, World.Normal), _lI == null ? _new : _lI);
		}

		// Only the old dictionary's slots are cleared; the reused LevelInformation objects remain
		// referenced from tempModLevels.
		ModsLevels.Clear ();
		ModsLevels = tempModLevels;
	}

	void SaveModLevels()
	{
		// Each entry becomes an object with name, level, score, topToBottom, currentStars and
		// finishedLevels, the same field names LoadUserData reads back.
		JSONArray levelsInformation = new JSONArray ();

		foreach (KeyValuePair<string, LevelInformation> item in ModsLevels) {
			
			JSONObject levelObj = new JSONObject ();

			levelObj.Add ("name", item.Key);
			levelObj.Add ("level", item.Value.currentUnlockedLevel);
			levelObj.Add ("score", item.Value.endlessMaxScore);
			Debug.Log ("Saved Mode: " + item.Key + " With Score: " + item.Value.endlessMaxScore);
			// Both values are stored as strings, which is why loading parses topToBottom with
			// bool.Parse.
			levelObj.Add ("topToBottom", item.Value.topToBottom.ToString());
			levelObj.Add ("currentStars", item.Value.currentStars.ToString());

			JSONArray fLevels = new JSONArray ();
			for (int i = 0; i < item.Value.finishedLevels.Count; i++) {
				fLevels.Add (item.Value.finishedLevels [i]);
			}

			levelObj.Add ("finishedLevels", fLevels);
			levelsInformation.Add (levelObj);
		}

		// The whole set is rewritten on every save, so the key always matches ModsLevels at that
		// moment.
		PlayerPrefs.SetString ("levels", levelsInformation.ToString ());
	}

	void SaveCharacters()
	{
		JSONArray charactersData = new JSONArray ();
		foreach (int i in characters) {
			// Ids are written in list order and read back in that order by LoadUserData.
			charactersData.Add (i);
		}
		PlayerPrefs.SetString ("characters", charactersData.ToString ());
	}

	void SaveNormalLevels()
	{
		JSONArray levels = new JSONArray ();
		// Order and content mirror levelFinished, and LoadUserData appends them back one by one.
		foreach (int i in levelFinished) {
			levels.Add (i);
		}
		PlayerPrefs.SetString ("CompletedLevels", levels.ToString ());
	}

	void SaveExtremeLevels()
	{
		JSONArray levels = new JSONArray ();
		foreach (int i in extremeLevelFinished) {
			levels.Add (i);
		}
		PlayerPrefs.SetString ("CompletedExtremeLevels", levels.ToString ());
	}
	/* 
	 * Use this to know if is in ab Testing Mode
	 */
	/// <summary>
	/// Gets a value indicating whether this <see cref="UserData"/> is AB testing enabled.
	/// </summary>
	/// <value><c>true</c> if is AB testing enabled; otherwise, <c>false</c>.</value>
	public bool IsABTestingEnabled { get { return (isABTestingEnabled == 1); } }

	/*
	*Use this function to Init AB testing 
	*/
	void InitABTesting()
	{
		// Stored so that LoadUserData can restore the flag on later runs.
		PlayerPrefs.SetInt ("EnableABTesting", 1);
		isABTestingEnabled = 1;
	}

}

/// <summary>
/// Mutable progress record for one mode; UserData changes its public fields in place and serializes
/// them in SaveModLevels.
/// </summary>
public class LevelInformation
{
	public int endlessMaxScore;
	public List<int> finishedLevels;
	public int currentUnlockedLevel;
	public bool topToBottom;
	public int currentStars;

	public LevelInformation(int _endlessScore, int _level, List<int> _finishedLevels, bool _topToBottom, int _currentStars)
	{
		endlessMaxScore = _endlessScore;
		currentUnlockedLevel = _level;
		// The passed list is stored as is, so the caller and this record share the same list
		// object.
		finishedLevels = _finishedLevels;
		topToBottom = _topToBottom;
		currentStars = _currentStars;
	}
}
