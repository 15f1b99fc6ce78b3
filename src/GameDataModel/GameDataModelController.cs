/*
 * Holds the game's metadata JSON in one shared controller, checks it, stores it on disk and hands
 * collections and documents to the module components. Data arrives by one of three routes. The
 * first is a compressed local file whose SHA1 must match the hash saved in PlayerPrefs. The second
 * is a bootstrap file read from the streaming path by a coroutine. The third is a server payload,
 * fetched after the server's version, date and hash are compared with the stored ones. Each
 * accepted tree passes the structure checks, is stored in _metadata, has its collection list
 * rebuilt and then fills every registered module cache. Data and cache states reach subscribers
 * through two notifier components, which Awake must add before any state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BridaFen.Common.Singleton;
using BridaFen.Storage;
using GameDataModel.Metas;
using GameDataModel.EnumTypes;
using GameDataModel.JSON;
using GameDataModel.Modules;
using LitJson;
using UnityEngine;

namespace GameDataModel
{
	/// <summary>
	/// Static members all work through the singleton instance, so the controller's state lives in
	/// one component, while the Subscribe and Unsubscribe methods are instance methods reached
	/// through that object.
	/// </summary>
	public class GameDataModelController : HeavySingleton<GameDataModelController>
	{
		//-------------------------------------------------------------------------------
		// Constants
		//-------------------------------------------------------------------------------
		public const string DEFAULT_FILE_PATH = "data_bootstrap.json";
		public const string SAVED_SERVER_FILE_PATH = "metadata/server_game_data.json";
		/// <summary>
		/// Relative path given to FileStorage's auto check, read, write and delete calls; the file
		/// holds the compressed raw JSON that SaveData writes.
		/// </summary>
		public const string SAVED_LOCAL_FILE_PATH = "metadata/local_game_data.json";
		/// <summary>
		/// These three PlayerPrefs keys record the version, hash and date of the file at
		/// SAVED_LOCAL_FILE_PATH; Awake creates them as empty strings and cleanSavedData blanks
		/// them again.
		/// </summary>
		private const string VERSION_KEY = "MetaData_VERSION";
		private const string SHA1_KEY = "MetaData_SHA1";
		private const string DATE_KEY = "MetaData_DATE";
		/// <summary>
		/// Top-level field names, read both from the metadata JSON itself and from the server's
		/// info response in onMetadataInfo.
		/// </summary>
		private const string DATE_FIELD_NAME = "date";
		private const string VERSION_FIELD_NAME = "version";
		/// <summary>
		/// Each collection is an object whose documents sit under this field, either as an array or
		/// as an object keyed by id.
		/// </summary>
		private const string COLLECTION_DATA_FIELD_NAME = "data";

		
		//-------------------------------------------------------------------------------
		// The Metadata JSon
		//-------------------------------------------------------------------------------
		private string _metadataRaw;
		/// <summary>
		/// Parsed tree of the accepted metadata, read through the static metadata property; null
		/// means nothing is loaded, which every loader checks first. The raw string above is set
		/// only by SetMetadata, so after a local or default load SaveData has no raw text to write.
		/// </summary>
		private InterfaceJson _metadata;
		
		//-------------------------------------------------------------------------------
		// Misc
		//-------------------------------------------------------------------------------
		private bool cleanPayerPrefs = false;
		/// <summary>
		/// Both flags are raised by static calls and acted on in the next LateUpdate; every failing
		/// LoadSavedData branch except "already assigned" raises cleanPayerPrefs, and
		/// LoadDefaultData raises loadDefault.
		/// </summary>
		private bool loadDefault = false;
		/// <summary>
		/// States start at None and Empty, and ClearDatabse puts them back to these values.
		/// </summary>
		private GameDataModelControllerDataState currentDataState = GameDataModelControllerDataState.None;
		private GameDataModelControllerCacheState currentCacheState = GameDataModelControllerCacheState.Empty;

		//-------------------------------------------------------------------------------
		// Events Notifications
		//-------------------------------------------------------------------------------
		private DataStateEventCBC dataNotifier;
		/// <summary>
		/// Created in Awake; the setters of CurrentDataState and CurrentCacheState call RaiseEvent
		/// on these, so no state may be set before Awake has run.
		/// </summary>
		private CacheStateEventCBC cacheNotifier;
		
		
		//-------------------------------------------------------------------------------
		// Data Models
		//-------------------------------------------------------------------------------
		private Dictionary<string, MetaBaseDefinition> metaModels = new Dictionary<string, MetaBaseDefinition>();
		/// <summary>
		/// Both maps are keyed by collection name and filled only through AddDataSupport;
		/// metaModels decides which collections the loaders check, and modules decides which caches
		/// are filled or cleared.
		/// </summary>
		private Dictionary<string, DataModuleInterface> modules = new Dictionary<string, DataModuleInterface>();

		//-------------------------------------------------------------------------------
		// Collections
		//-------------------------------------------------------------------------------
		private List<string> collections = new List<string>();

		//-------------------------------------------------------------------------------
		// Metadata Variables
		//-------------------------------------------------------------------------------
		private string currentVersion = string.Empty;
		/// <summary>
		/// Hash, version and date describe the file last written by SaveData, loaded from
		/// PlayerPrefs in Awake. They can differ from the tree in memory: after a default load they
		/// stay empty, so CheckCurrentData reports NeedUpdate.
		/// </summary>
		private string currentSHA1Hash = string.Empty;
		private string currentDate = string.Empty;
		
		
		//-------------------------------------------------------------------------------
		// STOPWATCHS */
		//-------------------------------------------------------------------------------
		private StopWatch myWatchToSetData = new StopWatch();
		/// <summary>
		/// Each stopwatch is started at the top of its operation and stopped on every return path;
		/// ClearDatabse resets all four, and the WatchFor properties expose them.
		/// </summary>
		private StopWatch myWatchToReadDefaultData = new StopWatch();
		private StopWatch myWatchToReadData = new StopWatch();
		private StopWatch myWatchToSaveData = new StopWatch();

		//-------------------------------------------------------------------------------
		// Modules
		//-------------------------------------------------------------------------------
		private AssetBundleModule assetBundleModule;
		/// <summary>
		/// Each module field holds the component that addModules attaches in Awake and stays null
		/// until then; the static accessors further down return these fields.
		/// </summary>
		private BaseGachaModule baseGachaModule;
		private BattleArenaDefenseModule battleArenaDefenseModule;
		private BattleArenaModule battleArenaModule;
		private BattleArenaOpponentModule battleArenaOpponentModule;
		private BattleBotModule battleBotModule;
		private BoostModule boostModule;
		private CharacterLevelModule characterLevelModule;
		private CharacterModule characterModule;
		private ClassAdvantageModule classAdvantageModule;
		private ConstantModule constantModule;
		private DailyDungeonModule dailyDungeonModule;
		private DailyRewardModule dailyRewardModule;
		private DungeonEventModule dungeonEventModule;
		private DungeonModule dungeonModule;
		private DungeonWaveModule dungeonWaveModule;
		private EnemyPartyModule enemyPartyModule;
		private EnemyPartyPoolModule enemyPartyPoolModule;
		private ErrorsModule errorsModule;
		private EventPointModule eventPointModule;
		private EvolutionRecipeModule evolutionRecipeModule;
		private FriendsDungeonBattleModule friendsDungeonBattleModule;
		private GachaModule gachaModule;
		private GachaOfferModule gachaOfferModule;
		private GachaPoolModule gachaPoolModule;
		private HintModule hintModule;
		private InGameGemStoreModule inGameGemStoreModule;
		private ItemModule itemModule;
		private ItemOfferModule itemOfferModule;
		private LimitedGachaModule limitedGachaModule;
		private LocalizationModule localizationModule;
		private MobageGemStoreModule mobageGemStoreModule;
		private PrefabModule prefabModule;
		private PuzzleBotModule puzzleBotModule;
		private PuzzleComboModule puzzleComboModule;
		private PuzzleDropPatternModule puzzleDropPatternModule;
		private PuzzlePieceModule puzzlePieceModule;
		private RegionModule regionModule;
		private RewardBundleModule rewardBundleModule;
		private RewardPoolModule rewardPoolModule;
		private SkillEffectModule skillEffectModule;
		private SkillEffectVfxModule skillEffectVfxModule;
		private SkillModule skillModule;
		private SpecialPiecesPatternModule specialPiecesPatternModule;
		private StepGachaModule stepGachaModule;
		private StoreItemStyleModule storeItemStyleModule;
		private StoreModule storeModule;
		private TutorialActionModule tutorialActionModule;
		private TutorialStepDataModule tutorialStepDataModule;
		private TutorialStepModule tutorialStepModule;
		private TutorialTextModule tutorialTextModule;
		private UserLevelModule userLevelModule;
		private ZoneModule zoneModule;

		//-------------------------------------------------------------------------------
		// GameDataModel Methods
		//-------------------------------------------------------------------------------		
		private void Awake ()
		{			
			// Missing keys are written as empty strings, so the GetString reads below and the
			// comparisons in CheckCurrentData and LoadSavedData always work on non-null text.
			if(!PlayerPrefs.HasKey (SHA1_KEY)) {
				Log.Info (">>>GameDataModelController.Awake:: Creating PlayerPrefs[{0}] Key for the first Time", SHA1_KEY);
				PlayerPrefs.SetString (SHA1_KEY, string.Empty);
			}
			
			if(!PlayerPrefs.HasKey (VERSION_KEY)) {
				Log.Info (">>>GameDataModelController.Awake:: Creating PlayerPrefs[{0}] Key for the first Time", VERSION_KEY);
				PlayerPrefs.SetString (VERSION_KEY, string.Empty);
			}
			
			if(!PlayerPrefs.HasKey (DATE_KEY)) {
				Log.Info (">>>GameDataModelController.Awake:: Creating PlayerPrefs[{0}] Key for the first Time", DATE_KEY);
				PlayerPrefs.SetString (DATE_KEY, string.Empty);
			}

			// Values come from PlayerPrefs, not from any file, so they describe the last SaveData
			// run rather than whatever tree is loaded later.
			instance.currentVersion = PlayerPrefs.GetString (VERSION_KEY);
			instance.currentSHA1Hash = PlayerPrefs.GetString (SHA1_KEY);
			instance.currentDate = PlayerPrefs.GetString (DATE_KEY);
			
			// Notifiers must exist before any code sets CurrentDataState or CurrentCacheState,
			// because both setters call RaiseEvent on them.
			cacheNotifier = gameObject.AddComponent<CacheStateEventCBC>();
			dataNotifier = gameObject.AddComponent<DataStateEventCBC>();

			// Attaches one component per module type to this object; the dictionaries used for
			// cache work are filled separately through AddDataSupport.
			addModules();
		}

		/// <summary>
		/// Runs deferred work requested by static calls. Cleaning comes first, so when a failed
		/// LoadSavedData and the LoadDefaultData fallback in doLoadLocalData set both flags, the
		/// stored keys and saved file are wiped before the default coroutine starts. StartCoroutine
		/// needs this component, which is why LoadDefaultData only raises a flag.
		/// </summary>
		private void LateUpdate ()
		{
			if(cleanPayerPrefs) {
				cleanSavedData ();	
				cleanPayerPrefs = false;
			}

			if(loadDefault) {
				StartCoroutine (doLoadDefaultData ());
				loadDefault = false;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static void AddDataSupport (MetaBaseDefinition meta, DataModuleInterface module)
		{
			// Both maps are keyed by the meta's CollectionName, so meta must be non-null. A second
			// registration under the same name keeps the first entry and only logs a warning. The
			// two checks are independent, so a duplicate meta can still add a new module, and the
			// other way round.
			if(!instance.metaModels.ContainsKey (meta.CollectionName)) {
				instance.metaModels.Add (meta.CollectionName, meta);
			} else {
				Log.Warning (">>>GameDataModelController.AddDataSupport:: Meta Model [{0}][{1}] already Added ", meta, meta.CollectionName);
			}
			
			if(!instance.modules.ContainsKey (meta.CollectionName)) {
				instance.modules.Add (meta.CollectionName, module);
			} else {
				Log.Warning (">>>GameDataModelController.AddDataSupport:: Data Module [{0}][{1}] already Added ", module, meta.CollectionName);
			}
		}
		
		//-------------------------------------------------------------------------------
		// SET data Methods
		//-------------------------------------------------------------------------------
		public static bool CheckCurrentData (string serverSHA1Hash, string serverVersion, string serverDate)
		{			
			// Returns true and sets NeedUpdate when fresh data should be fetched; returns false
			// and sets UpToDate only after version, date and SHA1 all match. With nothing loaded,
			// the server values are not looked at.
			if(metadata ==  null) {
				Log.Warning (">>>GameDataModelController.CheckCurrentData:: No Data Available. Need Update");
				CurrentDataState = GameDataModelControllerDataState.NeedUpdate;
				return true;
			}
			
			// Comparisons ignore letter case through ToUpper, and all three server arguments must
			// be non-null because ToUpper is called on them. Stored values come from PlayerPrefs;
			// for example, stored version "1.2" against server "1.3" returns true here before date
			// or hash are checked.
			bool versionsDifferent = !String.Equals (instance.currentVersion.ToUpper(), serverVersion.ToUpper());
			
			if(versionsDifferent) {
				Log.Warning (">>>GameDataModelController.CheckCurrentData:: Different Metadata Versions. Need Update");
				CurrentDataState = GameDataModelControllerDataState.NeedUpdate;
				return true;
			}
			
			bool datesDifferent = !String.Equals (instance.currentDate.ToUpper(), serverDate.ToUpper());
			
			if(datesDifferent) {
				Log.Warning (">>>GameDataModelController.CheckCurrentData:: Different Metadata Date. Need Update");
				CurrentDataState = GameDataModelControllerDataState.NeedUpdate;
				return true;
			}
			
			bool hashesDifferent = !String.Equals (instance.currentSHA1Hash.ToUpper(), serverSHA1Hash.ToUpper());
			
			if(hashesDifferent) {
				Log.Warning (">>>GameDataModelController.CheckCurrentData:: Different SHA1 Hashes, Need Update Current={0} != Server={1}", instance.currentSHA1Hash.ToUpper(), serverSHA1Hash.ToUpper());
				CurrentDataState = GameDataModelControllerDataState.NeedUpdate;
				// Checks run in the order version, date, hash, and the first mismatch decides;
				// only the hash mismatch logs both values.
				return true;
				
			}
			

			CurrentDataState = GameDataModelControllerDataState.UpToDate;
			return false;
		}
		
		//-------------------------------------------------------------------------------
		public static bool SetMetadata (string data)
		{
			// Parses the text and runs the server path. Only on success is the raw text kept for
			// SaveData and the state moved to UpToDate, so subscribers first see Assigned from
			// SetMetadataFromServer and then UpToDate. When a tree is already loaded and the
			// payload hashes to the saved hash, the server path keeps the tree in memory, yet the
			// raw text is still stored here.
			InterfaceJson dataJson = instance.getJson (data);
			
			if(SetMetadataFromServer (dataJson, data)) {
				instance._metadataRaw = data;
				CurrentDataState = GameDataModelControllerDataState.UpToDate;
				return true;
			}
			
			return false;
		}
		
		//-------------------------------------------------------------------------------
		// First Check the integrity of the data, and that the collections it supports
		// are mapped.
		//-------------------------------------------------------------------------------
		private static bool SetMetadataFromDefault (InterfaceJson data, string rawData, string[] collectionsToCheck)
		{
			// Loads only when no tree is assigned. Unlike the local and server paths, it checks
			// just the named collections. Each name must be registered in metaModels, otherwise
			// the dictionary indexer throws KeyNotFoundException.
			instance.myWatchToSetData.Start ();
			
			//This should never happen
			if(data == null) {
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			if(metadata != null) {
				Log.Warning (">>>GameDataModelController.SetMetadataFromDefault:: Data Already Assigned From Local File");
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			// checkSelfConsistency only logs unsupported collections and returns true, so any
			// rejection here comes from the structure loop below.
			if(!checkSelfConsistency ( data)) {
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			for(int i = 0; i < collectionsToCheck.Length; i++) {				
				if(!checkCollectionStructure ( instance.metaModels[collectionsToCheck[i]], data)) {
					instance.myWatchToSetData.Stop();
					return false;
				}
			}
			
			// The tree must be assigned before createCollectionList reads it and before
			// FillAllCachesSafe runs. Cache subscribers see Assigned here and then Full once the
			// fill completes.
			metadata = data;
			
			CurrentCacheState = GameDataModelControllerCacheState.Assigned;
			CurrentDataState = GameDataModelControllerDataState.Assigned;
			
			createCollectionList ();
			FillAllCachesSafe ();

			instance.myWatchToSetData.Stop();
			
			return true;
		}
		
		//-------------------------------------------------------------------------------
		private static bool SetMetadataFromLocal (InterfaceJson data, string rawData)
		{
			// Same steps as the default path, but every registered collection must be present with
			// a data field. A saved file that lacks any one collection is therefore refused, and
			// LoadSavedData returns false.
			instance.myWatchToSetData.Start ();
			
			//This should never happen
			if(data == null) {
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			if(metadata != null) {
				Log.Warning (">>>GameDataModelController.SetMetadataFromLocal:: Data Already Assigned From Local File");
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			if(!checkSelfConsistency ( data)) {
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			foreach(string collectionName in instance.metaModels.Keys) {				
				if(!checkCollectionStructure ( instance.metaModels[collectionName], data)) {
					instance.myWatchToSetData.Stop();
					return false;
				}
			}
			
			metadata = data;
			
			CurrentCacheState = GameDataModelControllerCacheState.Assigned;
			CurrentDataState = GameDataModelControllerDataState.Assigned;
			
			createCollectionList ();
			FillAllCachesSafe ();
			
			instance.myWatchToSetData.Stop();
			
			return true;
		}
		
		//-------------------------------------------------------------------------------
		private static bool SetMetadataFromServer (InterfaceJson data, string rawData)
		{
			// Unlike the other two loaders, an existing tree does not block this one. The new data
			// is validated first, and the current tree is touched only after every registered
			// collection passes, so a malformed payload leaves the loaded data and caches as they
			// were.
			instance.myWatchToSetData.Start ();
			
			//This should never happen
			if(data == null) {
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			if(metadata != null) {
				Log.InfoNoTrace (">>>GameDataModelController.SetMetadataFromServer:: Data Already Assigned. Checking new data");
			} 
			
			if(!checkSelfConsistency ( data)) {
				instance.myWatchToSetData.Stop();
				return false;
			}
			
			foreach(string collectionName in instance.metaModels.Keys) {				
				if(!checkCollectionStructure ( instance.metaModels[collectionName], data)) {
					instance.myWatchToSetData.Stop();
					return false;
				}
			}
			
			// With a tree loaded, the payload's SHA1 is compared to the hash saved in PlayerPrefs,
			// not to the tree in memory, and the comparison is case-sensitive. Equal hashes return
			// true and keep the current tree and caches. Otherwise the caches are cleared before
			// the swap, so modules drop entries built from the old tree.
			if(metadata != null) {
				Log.DebugNoTrace (">>>GameDataModelController.SetMetadataFromServer:: Checking Data Hashes");
				string newSha1Hash = HashUtility.SHA1Sum (rawData);
				
				if(String.Equals (instance.currentSHA1Hash, newSha1Hash)) {
					Log.DebugNoTrace (">>>GameDataModelController.SetMetadataFromServer:: Same Data");
					instance.myWatchToSetData.Stop();
					return true;
				}
				
				Log.DebugNoTrace (">>>GameDataModelController.SetMetadataFromServer:: New Data is different, keeping new one");
				ClearAllCaches ();
			}
			
			// Assignment, state changes, collection list and cache fill follow the same order as
			// in the other two loaders.
			metadata = data;
			
			CurrentCacheState = GameDataModelControllerCacheState.Assigned;
			CurrentDataState = GameDataModelControllerDataState.Assigned;
			
			createCollectionList ();
			FillAllCachesSafe ();
			
			instance.myWatchToSetData.Stop();
			
			return true;
		}
		
		//-------------------------------------------------------------------------------
		// SAVE data Methods
		//-------------------------------------------------------------------------------
		public static void SaveData ()
		{
			// Writes the last server payload to the compressed local file and records its SHA1,
			// version and date in PlayerPrefs and in the fields. The next LoadSavedData can then
			// verify the file, and CheckCurrentData can compare against it.
			instance.myWatchToSaveData.Start ();
			
			if(instance._metadataRaw != null) {
				string rawJsonData =  instance._metadataRaw; 
				string serverSha1Hash = HashUtility.SHA1Sum (rawJsonData);
				
				// The file is written only when the payload's hash differs from the stored one; on
				// a first run the stored hash is empty, so the write happens. Version and date
				// come from the top-level fields of the tree in memory, and they are empty strings
				// when those fields are missing.
				if (SHA1Sum != serverSha1Hash) {
				
					FileStorage.WriteAutoFileCompressedAsync (SAVED_LOCAL_FILE_PATH, rawJsonData);

					Log.DebugNoTrace (">>>GameDataModelController.SaveData:: SHA1={0}", serverSha1Hash);
					Log.DebugNoTrace (">>>GameDataModelController.SaveData:: Version={0}", metadataVersion);
					Log.DebugNoTrace (">>>GameDataModelController.SaveData:: Date={0}", metadataDate);
					
					// PlayerPrefs and the fields are updated together, so Version, Date and
					// SHA1Sum report exactly what was just recorded.
					PlayerPrefs.SetString (VERSION_KEY, metadataVersion);
					PlayerPrefs.SetString (SHA1_KEY, serverSha1Hash);
					PlayerPrefs.SetString (DATE_KEY, metadataDate);
					
					instance.currentVersion = metadataVersion;
					instance.currentSHA1Hash = serverSha1Hash;
					instance.currentDate = metadataDate;

				} else {
					Log.DebugNoTrace (">>>GameDataModelController.SaveData:: Same Hash, Keeping old file");	
				}
				
			} else {
				Log.Warning (">>>GameDataModelController.SaveData:: No data available");
			}		
			
			instance.myWatchToSaveData.Stop ();
		}
		
		//-------------------------------------------------------------------------------
		// READ Local Data Methods
		//-------------------------------------------------------------------------------		
		public static bool LoadSavedData ()
		{
			// Accepts the saved file only when nothing is loaded yet, the file exists, it
			// decompresses to non-empty text, and that text hashes to the SHA1 stored by SaveData.
			// Every failure except "already assigned" raises cleanPayerPrefs, so the next
			// LateUpdate blanks the stored keys and deletes the file.
			instance.myWatchToReadData.Start ();
			
			if(metadata ==  null) {
				
				if(FileStorage.CheckAutoFile (SAVED_LOCAL_FILE_PATH)) {
					
					string savedRawData = FileStorage.ReadAutoStringCompressed (SAVED_LOCAL_FILE_PATH);
					
					if(string.IsNullOrEmpty (savedRawData)) {
						Log.Warning (">>>GameDataModelController.LoadSavedData:: Data is corrupted.");
						instance.cleanPayerPrefs = true;
						instance.myWatchToReadData.Stop ();
						return false;
					}
					
					string savedDataHash = HashUtility.SHA1Sum (savedRawData);
					
					// The hash match is exact and case-sensitive; a file whose contents were
					// changed hashes differently from the stored value and falls into the mismatch
					// branch.
					if(String.Equals (instance.currentSHA1Hash, savedDataHash)) {
						
						InterfaceJson data = instance.getJson (savedRawData);
						// Returns the local loader's result; a structural failure there returns
						// false without raising cleanPayerPrefs, so the file and keys are kept.
						bool rslt = SetMetadataFromLocal (data, savedRawData);
						instance.myWatchToReadData.Stop ();
						return rslt;
						
					} else {
						Log.Warning (">>>GameDataModelController.LoadSavedData:: Hash mismatch, the data is corrupted or modified. SavedDataHash={0} != SavedHash={1}", savedDataHash, instance.currentSHA1Hash);
						instance.cleanPayerPrefs = true;
						instance.myWatchToReadData.Stop ();
						return false;
					}
				} else {
					Log.DebugNoTrace (">>>GameDataModelController.LoadSavedData:: No saved data available");	
					instance.cleanPayerPrefs = true;
					instance.myWatchToReadData.Stop ();
					return false;
				}
				
			} else {
				Log.Warning (">>>GameDataModelController.LoadSavedData:: Data already Assigned");
				instance.myWatchToReadData.Stop ();
				return false;
			}
		}
		
		//-------------------------------------------------------------------------------
		// READ Default Data Methods
		//-------------------------------------------------------------------------------
		public static bool LoadDefaultData ()
		{
			// Only requests the load. The coroutine starts in the next LateUpdate, and true is
			// returned whether or not the file is later found or accepted.
			instance.loadDefault = true;
			return true;
		}
		
		//-------------------------------------------------------------------------------
		private IEnumerator doLoadDefaultData ()
		{
			// The coroutine yields on the WWW request until the download finishes, then checks the
			// request's error string before using the text.
			instance.myWatchToReadDefaultData.Start ();
			if(metadata ==  null) {
				
				string defaultFilePath = string.Empty;

				// The request path is the streaming path joined to DEFAULT_FILE_PATH with a slash,
				// for example "X/data_bootstrap.json" for a streaming path "X".
				defaultFilePath += FileStorage.StreamingPath + "/" + DEFAULT_FILE_PATH;

				Log.InfoNoTrace (">>>GameDataModelController.doLoadDefaultData:: URL: {0}", defaultFilePath);

				WWW data = new WWW (defaultFilePath);
				yield return data;
				
				if(!String.IsNullOrEmpty (data.error)) {
					Log.WarningNoTrace (">>>GameDataModelController.doLoadDefaultData:: Error loading default Data {0}: {1}", data.url, data.error);
					instance.myWatchToReadDefaultData.Stop ();
				
				} else {
					
					// The bootstrap file needs only these three collections to pass. The loader's
					// return value is not checked here, and the success log runs either way. The
					// raw text and the stored hash are left untouched.
					SetMetadataFromDefault (getJson (data.text), data.text,  
											   new string[]{ "errors",
															 "constant",
															 "localization"});

					instance.myWatchToReadDefaultData.Stop ();
					Log.InfoNoTrace (">>>GameDataModelController.doLoadDefaultData:: Data Loaded!");
				}
				
				yield break;
			
			} else {
				Log.WarningNoTrace (">>>GameDataModelController.doLoadDefaultData:: Data already Assigned");	
				instance.myWatchToReadDefaultData.Stop ();
				yield break;
			}
		}
		
		//-------------------------------------------------------------------------------
		private InterfaceJson getJson (string data)
		{
			// Wraps the text in a MiniJSONWrapper without any validation, so all shape checks fall
			// to the loaders that receive the result.
			InterfaceJson rslt = null;

			rslt = new MiniJSONWrapper (data);

			return rslt;

		}

		//-------------------------------------------------------------------------------
		// CACHE MANAGEMENT METHODS

		public static void FillAllCachesSafe ()
		{
			// Asks each registered module to fill its cache, then marks the cache Full, so the
			// Full event fires once after all modules are done. FillAllCaches below does the same
			// through FillCache.
			foreach(DataModuleInterface module in instance.modules.Values) {
				module.FillCacheSafe ();
			}

			CurrentCacheState = GameDataModelControllerCacheState.Full;
		}

		//-------------------------------------------------------------------------------
		public static void FillAllCaches ()
		{
			foreach(DataModuleInterface module in instance.modules.Values) {
				module.FillCache ();
			}
			
			CurrentCacheState = GameDataModelControllerCacheState.Full;
		}
		
		//-------------------------------------------------------------------------------
		public static void ClearAllCaches ()
		{
			// Clearing drops the state back to Assigned rather than Empty, since the tree stays in
			// memory; ClearDatabse then sets Empty itself.
			foreach(DataModuleInterface module in instance.modules.Values) {
				module.ClearCache ();
			}
			
			CurrentCacheState = GameDataModelControllerCacheState.Assigned;
		}
		
		//-------------------------------------------------------------------------------
		public static Dictionary<string, DataModuleInterface> ModulesInterface {
			get {
				// Returns the controller's own dictionary, so changes a caller makes through it
				// alter the registration map.
				return instance.modules;
			}
		}

		//-------------------------------------------------------------------------------
		// PRIVATE METHODS
		private static void cleanSavedData ()
		{
			// Blanks the three PlayerPrefs keys and their fields and deletes the saved file,
			// leaving any tree in memory in place. Afterwards the stored values are empty, so
			// CheckCurrentData finds them different from non-empty server values.
			Log.DebugNoTrace (">>>GameDataModelController.cleanSavedData:: Cleaning Saved Data");
			PlayerPrefs.SetString (VERSION_KEY, string.Empty);
			PlayerPrefs.SetString (SHA1_KEY, string.Empty);
			PlayerPrefs.SetString (DATE_KEY, string.Empty);
			instance.currentSHA1Hash = string.Empty;
			instance.currentDate = string.Empty;
			instance.currentVersion = string.Empty;
			
			FileStorage.DeleteFileAuto (SAVED_LOCAL_FILE_PATH);
		}
		
		//-------------------------------------------------------------------------------
		// Update collections list
		//-------------------------------------------------------------------------------
		private static void createCollectionList ()
		{
			// Rebuilt from scratch on each load, and only top-level keys whose values are objects
			// count. For example, a tree holding "version": "1", "date": "0" and object-valued
			// "errors" and "constant" yields a list of errors and constant.
			instance.collections.Clear ();
			
			foreach(string collectionName in metadata.GetKeys()) {	
				if(!metadata.GetObject (collectionName).IsObject) {
					continue;
				}
				instance.collections.Add (collectionName);
			}
		}
		
		//-------------------------------------------------------------------------------
		// Event Notifications
		//-------------------------------------------------------------------------------
		public static GameDataModelControllerDataState CurrentDataState {
			// Each assignment raises the event even when the value is unchanged, so subscribers
			// can receive repeats, such as Assigned on every successful load.
			get {
				return instance.currentDataState;
			}
			private set {
				instance.currentDataState = value;
				instance.dataNotifier.RaiseEvent (value);
			}
		}
		
		//-------------------------------------------------------------------------------
		public void SubscribeDataState (Action<GameDataModelControllerDataState> action)
		{
			// Instance method: callers reach it through the singleton object rather than
			// statically, and the same holds for the other three subscription methods.
			dataNotifier.Subscribe(action);
		}
		
		//-------------------------------------------------------------------------------
		public void UnsubscribeDataState (Action<GameDataModelControllerDataState> action)
		{
			dataNotifier.Unsubscribe(action);
		}

		//-------------------------------------------------------------------------------
		public static GameDataModelControllerCacheState CurrentCacheState {
			get {
				return instance.currentCacheState;
			}
			// The private setter raises the cache event on each write; during a load the sequence
			// is Assigned, then Full.
			private set {
				instance.currentCacheState = value;
				instance.cacheNotifier.RaiseEvent (value);
			}
		}
		
		//-------------------------------------------------------------------------------
		public void SubscribeCacheState (Action<GameDataModelControllerCacheState> action)
		{
			cacheNotifier.Subscribe(action);
		}
		
		//-------------------------------------------------------------------------------
		public void UnsubscribeCacheState (Action<GameDataModelControllerCacheState> action)
		{
			cacheNotifier.Unsubscribe(action);
		}
				
		//-------------------------------------------------------------------------------
		// PUBLIC METHODS

		//-------------------------------------------------------------------------------
		// Get Metdata Models Properties
		//-------------------------------------------------------------------------------
		public static int MetaModelsCount {
			// MetaModelsCount and ModulesCount can differ, because AddDataSupport keeps duplicates
			// out of each map separately. CollectionsCount counts object-valued keys in the loaded
			// tree, including unregistered ones.
			get {
				return instance.metaModels.Count;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static int ModulesCount {
			get {
				return instance.modules.Count;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static int CollectionsCount {
			get {
				return instance.collections.Count;
			}
		}
		
		//-------------------------------------------------------------------------------
		// Get Metadata
		//-------------------------------------------------------------------------------
		public static string Version {
			get {
				// Version, Date and SHA1Sum report the stored values that SaveData last wrote, not
				// the fields of the tree in memory.
				return instance.currentVersion;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static string Date {
			get {
				return instance.currentDate;
			}
		}

		//-------------------------------------------------------------------------------
		public static DateTime DateAsDate {
			get {
				// The stored date is read as milliseconds since the Unix epoch in UTC; for
				// example, "86400000" gives 1970-01-02 00:00 UTC. Non-numeric text makes
				// long.Parse throw FormatException, and an empty date gives default(DateTime),
				// 0001-01-01.
				if (string.IsNullOrEmpty(instance.currentDate) == false) {
					return new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds (long.Parse(instance.currentDate)).ToUniversalTime ();
				}
				else {
					return new DateTime();
				}
			}
		}

		//-------------------------------------------------------------------------------		
		public static string SHA1Sum {
			get {
				return instance.currentSHA1Hash;
			}
		}

		//-------------------------------------------------------------------------------		
		// Stop watches
		//-------------------------------------------------------------------------------		
		public static StopWatch WatchForLoadDefault {
			get {
				// Each WatchFor property returns the live stopwatch, so a caller's Reset or Start
				// affects the controller's own timings.
				return instance.myWatchToReadDefaultData;
			}
		}
		
		//-------------------------------------------------------------------------------		
		public static StopWatch WatchForLoad {
			get {
				return instance.myWatchToReadData;
			}
		}

		//-------------------------------------------------------------------------------
		public static StopWatch WatchForSave {
			get {
				return instance.myWatchToSaveData;
			}
		}

		//-------------------------------------------------------------------------------
		public static StopWatch WatchForSet {
			get {
				return instance.myWatchToSetData;
			}
		}

		//-------------------------------------------------------------------------------
		private static bool checkSelfConsistency (InterfaceJson rawData)
		{
			// Counts the object-valued top-level keys and how many of them have a registered meta
			// model, logging each unregistered one; the result is true in every case. For example,
			// 4 collections with 3 registered logs 3/4 => 75%. With no collections the float
			// division is 0/0, and the log shows NaN.
			bool isSupported = false;
			int totalCollections = 0;
			int supportedCollections = 0;
			
			foreach(string key in rawData.GetKeys()) {
				if(!rawData.GetObject (key).IsObject) {
					continue;
				}
				
				totalCollections++;
				isSupported = false;
				
				if(instance.metaModels.ContainsKey (key)) {
					isSupported = true;
					supportedCollections++;
				}
				
				if(!isSupported) {
					Log.WarningNoTrace (">>>GameDataModelController.checkSelfConsistency:: Collection [{0}] not supported", key);
				}
			}
			
			Log.DebugNoTrace (">>>GameDataModelController.checkSelfConsistency:: Self Consistency Check Passed!");
			Log.DebugNoTrace (">>>GameDataModelController.checkSelfConsistency:: [metadata] Collections Supported = {0}/{1} => {2}%", 
										   supportedCollections, totalCollections, supportedCollections *1f / (totalCollections *1f) *100);
			return true;
		}

		//-------------------------------------------------------------------------------
		// Checks the integrity of the structure of the collections jsons
		//-------------------------------------------------------------------------------
		private static bool checkCollectionStructure (MetaBaseDefinition metaModel, InterfaceJson dataStructure)
		{
			bool rslt = checkCollectionStructure (metaModel.CollectionName, dataStructure);
			return rslt;
		}
		
		//-------------------------------------------------------------------------------
		private static bool checkCollectionStructure (string collectionName, InterfaceJson dataStructure)
		{
			// Needs a non-null object tree that holds the collection key with a data field inside
			// it; each missing piece logs an error and returns false. An empty data field only
			// logs, so a collection with zero documents still passes.
			if(dataStructure == null) {
				Log.Error (">>>GameDataModelController.checkCollectionStructure:: Collection[{0}] JsonData is null", collectionName);
				return false;
			}
			
			if(!dataStructure.IsObject) {
				Log.Error (">>>GameDataModelController.checkCollectionStructure:: Collection[{0}] JsonData is not an Object", collectionName);
				return false;
			}
			
			if(!dataStructure.Contains (collectionName)) {
				Log.Error (">>>GameDataModelController.checkCollectionStructure:: Collection [{0}] doesn't exist", collectionName);
				return false;
			}
			
			if(!dataStructure.GetObject (collectionName).Contains (COLLECTION_DATA_FIELD_NAME)) {
				Log.Error (">>>GameDataModelController.checkCollectionStructure:: Collection [{0}] does not contain Data", collectionName);
				return false;
			}
			
			if(dataStructure.GetObject (collectionName).GetObject (COLLECTION_DATA_FIELD_NAME).Count <= 0) {
				Log.Error (">>>GameDataModelController.checkCollectionStructure:: Collection [{0}] does not contain any Document", collectionName);
			}
			
			return true;
		}
		
		//-------------------------------------------------------------------------------
		private static bool checkAllDocuments (MetaBaseDefinition metaModel, InterfaceJson collectionData)
		{
			// Checks each document whether the data is an array or an object keyed by id. The loop
			// continues after a failure so every document is examined, and the result is false if
			// any one fails. A value that is neither an array nor an object gives true.
			if(collectionData == null) {
				Log.Error (">>>GameDataModelController.checkAllDocuments:: Collection[{0}] Json is null", metaModel.CollectionName);
				return false;
			}
			
			bool rslt = true;
			if(collectionData.IsArray) {
				
				for(int i = 0; i < collectionData.Count; i++) {
					if(!checkDocument (metaModel, collectionData.GetObject (i))) {
						rslt = false;
					}
				}
			}
			
			if(collectionData.IsObject) {
				foreach(string key in collectionData.GetKeys()) {
					if(!checkDocument (metaModel, collectionData.GetObject (key))) {
						rslt = false;
					}
				}
			}
			
			return rslt;
		}
		
		//-------------------------------------------------------------------------------
		private static bool checkDocument (MetaBaseDefinition metaModel, InterfaceJson data)
		{
			// Requires every field named by the meta model to be present; the values are not
			// inspected, and a meta with no fields accepts any document.
			bool rslt = true;
			
			foreach(string field in metaModel.Fields) {
				if(!data.Contains (field)) {
					rslt = false;
				}
			}
			
			return rslt;
		}
		
		/* PRIVATE METADATA METHODS */
		//-------------------------------------------------------------------------------
		// RAW JSON METHODS
		//-------------------------------------------------------------------------------
		private static InterfaceJson metadata {
			get {
				// Static shorthand for the instance's parsed tree; ClearDatabse bypasses it and
				// nulls the field directly.
				return instance._metadata;
			}
			set {
				instance._metadata = value;
			}
		}
		//-------------------------------------------------------------------------------
		private static string metadataVersion {
			get {
				// Returns the top-level version field as text, or an empty string when no tree is
				// loaded or the field is absent; SaveData stores this value, and metadataDate
				// below works the same way for the date field.
				if(metadata != null && metadata.Contains (VERSION_FIELD_NAME)) {
					return metadata.GetObject (VERSION_FIELD_NAME).ToString ();
				}
				
				return string.Empty;
			}
		}
		
		//-------------------------------------------------------------------------------
		private static string metadataDate {
			get {
				if(metadata != null && metadata.Contains (DATE_FIELD_NAME)) {
					return metadata.GetObject (DATE_FIELD_NAME).ToString ();
				}
				
				return string.Empty;
			}
		}
		
		
		/* METADATA METHODS */
		//-------------------------------------------------------------------------------
		public static MetaBaseDefinition GetMetaModel (string collectionName)
		{
			// Returns null for an unregistered name instead of throwing.
			if(instance.metaModels.ContainsKey (collectionName)) {
				return instance.metaModels[collectionName];
			}
			
			return null;
		}
		
		//-------------------------------------------------------------------------------
		public static InterfaceJson GetCollection (string collectionName)
		{
			// Returns the collection's data field, not the collection object; for example,
			// "errors" yields the value under errors.data. The result is null when no tree is
			// loaded or the name is absent.
			if(metadata != null && metadata.Contains (collectionName)) {	
				return metadata.GetObject (collectionName).GetObject (COLLECTION_DATA_FIELD_NAME);
			}
			
			return null;
		}

		//-------------------------------------------------------------------------------
		public static int GetCollectionDataCount (string collectionName)
		{
			InterfaceJson metadataFromChefs = GetCollection (collectionName);
			if (metadataFromChefs != null) {
				// -1 marks a missing collection, so callers can tell it apart from a collection
				// that has zero documents.
				return metadataFromChefs.Count;
			}

			return -1;
		}
		
		//-------------------------------------------------------------------------------
		public static bool ExistDocument (string collectionName, string id)
		{
			// Same lookup as GetDocument but without the warning. A null or empty id, a missing
			// collection, a missing document, or a data field that is neither an array nor an
			// object all give false.
			if(string.IsNullOrEmpty (id)) {
				Log.Error (">>>GameDataModelController.ExistDocument:: Null or Empty id");
				return false;
			}
			
			InterfaceJson collection = GetCollection (collectionName);
			
			if(collection == null) {
				return false;
			}
			
			if(collection.IsArray) {
				return getDocumentInsideCollectionArray (id, collection) != null;
				
			} else if(collection.IsObject) {
				return getDocumentInsideCollectionObject (id, collection) != null;			
			
			} else {
				return false;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static InterfaceJson GetDocument (string collectionName, string id)
		{
			// An array collection is searched by the id field, an object collection by key. A miss
			// of either kind logs a warning that names the collection and id, and returns null.
			if(string.IsNullOrEmpty (id)) {
				Log.Error (">>>GameDataModelController.GetDocument:: Null or Empty id");
				return null;
			}
			
			InterfaceJson rslt = null;
			
			InterfaceJson collection = GetCollection (collectionName);
			
			if(collection == null) {
				return rslt;
			}
			
			if(collection.IsArray) {
				rslt = getDocumentInsideCollectionArray (id, collection);
			}
			
			if(collection.IsObject) {
				rslt = getDocumentInsideCollectionObject (id, collection);
			}
			
			if(rslt == null) {
				Log.Warning (">>>GameDataModelController.GetDocument:: Collection[{0}] Document with ID [{1}] could not be found", collectionName, id);
			}
			
			return rslt;
		}
		
		//-------------------------------------------------------------------------------
		private static InterfaceJson getDocumentInsideCollectionArray (string id, InterfaceJson collection)
		{
			// First tries the array position implied by a numeric id, then falls back to a linear
			// scan. For example, id "3" in a five-document array checks index 2 first and returns
			// it if its id field is 3; otherwise every document is compared.
			int integerId = 0;
			bool idIsInt = int.TryParse (id, out integerId);
			
			//First try to get it from the ID implicitely given by its position in the Collection array
			if(idIsInt && 1 <= integerId && integerId <= collection.Count) {
				InterfaceJson rslt = collection.GetObject (integerId - 1);
				if(rslt.GetObject (MetaBaseDefinition.meta_id).IsInt && 
					rslt.GetObject (MetaBaseDefinition.meta_id).GetInt == integerId) {
					return rslt;
				}
				
				if(rslt.GetObject (MetaBaseDefinition.meta_id).IsString && 
					rslt.GetObject (MetaBaseDefinition.meta_id).Equals (id)) {
					return rslt;
				}
			}
			
			//If not found, search through all documents comparing the 'id' field
			for(int i = 0; i < collection.Count; i++) {
				// When the id parses as an int and a document's id field is an int, the integers
				// are compared. Otherwise a string id field is compared by exact string equality,
				// so id "3" also matches a document whose id field is the string "3". A
				// non-numeric id never matches an int id field.
				if(idIsInt && collection.GetObject (i).GetObject (MetaBaseDefinition.meta_id).IsInt) {
					if(collection.GetObject (i).GetObject (MetaBaseDefinition.meta_id).GetInt == integerId) {
						return collection.GetObject(i);
					}
					
				} else if(collection.GetObject (i).GetObject (MetaBaseDefinition.meta_id).IsString) {
					if(string.Equals (collection.GetObject (i).GetObject (MetaBaseDefinition.meta_id).GetString, id)) {
						return collection.GetObject(i);
					}
				}
			}
			
			return null;
		}
		
		//-------------------------------------------------------------------------------
		private static InterfaceJson getDocumentInsideCollectionObject (string id, InterfaceJson collection)
		{
			// Object collections are keyed by id, so the lookup is a direct key check with no
			// scan.
			if(collection.Contains (id)) {
				return collection.GetObject(id);
			}
			
			return null;
		}

		//-------------------------------------------------------------------------------
		public static void ClearDatabse ()
		{
			// Clears the module caches first, while the tree still exists, then resets the
			// stopwatches, the states and both stored data fields. PlayerPrefs, the saved file and
			// the collection list are left as they are, so LoadSavedData can reload the saved
			// file. Subscribers see cache state Assigned from ClearAllCaches before Empty.
			ClearAllCaches ();
			WatchForLoadDefault.Reset();
			WatchForLoad.Reset();
			WatchForSave.Reset();
			WatchForSet.Reset();
			
			CurrentDataState = GameDataModelControllerDataState.None;
			CurrentCacheState = GameDataModelControllerCacheState.Empty;
			instance._metadata = null;
			instance._metadataRaw = null;
		}


		//-------------------------------------------------------------------------------
		// Modules
		//-------------------------------------------------------------------------------
		private void addModules ()
		{
			// Each module becomes a component on the controller's own object, and its field keeps
			// the reference that AddComponent returns, for the static accessors below.
			assetBundleModule = gameObject.AddComponent <AssetBundleModule> ();
			baseGachaModule = gameObject.AddComponent <BaseGachaModule> ();
			battleArenaDefenseModule = gameObject.AddComponent <BattleArenaDefenseModule> ();
			battleArenaModule = gameObject.AddComponent <BattleArenaModule> ();
			battleArenaOpponentModule = gameObject.AddComponent <BattleArenaOpponentModule> ();
			battleBotModule = gameObject.AddComponent <BattleBotModule> ();
			boostModule = gameObject.AddComponent <BoostModule> ();
			characterLevelModule = gameObject.AddComponent <CharacterLevelModule> ();
			characterModule = gameObject.AddComponent <CharacterModule> ();
			classAdvantageModule = gameObject.AddComponent <ClassAdvantageModule> ();
			constantModule = gameObject.AddComponent <ConstantModule> ();
			dailyDungeonModule = gameObject.AddComponent <DailyDungeonModule> ();
			dailyRewardModule = gameObject.AddComponent <DailyRewardModule> ();
			dungeonEventModule = gameObject.AddComponent <DungeonEventModule> ();
			dungeonModule = gameObject.AddComponent <DungeonModule> ();
			dungeonWaveModule = gameObject.AddComponent <DungeonWaveModule> ();
			enemyPartyModule = gameObject.AddComponent <EnemyPartyModule> ();
			enemyPartyPoolModule = gameObject.AddComponent <EnemyPartyPoolModule> ();
			errorsModule = gameObject.AddComponent <ErrorsModule> ();
			eventPointModule = gameObject.AddComponent <EventPointModule> ();
			evolutionRecipeModule = gameObject.AddComponent <EvolutionRecipeModule> ();
			friendsDungeonBattleModule = gameObject.AddComponent <FriendsDungeonBattleModule> ();
			gachaModule = gameObject.AddComponent <GachaModule> ();
			gachaOfferModule = gameObject.AddComponent <GachaOfferModule> ();
			gachaPoolModule = gameObject.AddComponent <GachaPoolModule> ();
			hintModule = gameObject.AddComponent <HintModule> ();
			inGameGemStoreModule = gameObject.AddComponent <InGameGemStoreModule> ();
			itemModule = gameObject.AddComponent <ItemModule> ();
			itemOfferModule = gameObject.AddComponent <ItemOfferModule> ();
			limitedGachaModule = gameObject.AddComponent <LimitedGachaModule> ();
			localizationModule = gameObject.AddComponent <LocalizationModule> ();
			mobageGemStoreModule = gameObject.AddComponent <MobageGemStoreModule> ();
			prefabModule = gameObject.AddComponent <PrefabModule> ();
			puzzleBotModule = gameObject.AddComponent <PuzzleBotModule> ();
			puzzleComboModule = gameObject.AddComponent <PuzzleComboModule> ();
			puzzleDropPatternModule = gameObject.AddComponent <PuzzleDropPatternModule> ();
			puzzlePieceModule = gameObject.AddComponent <PuzzlePieceModule> ();
			regionModule = gameObject.AddComponent <RegionModule> ();
			rewardBundleModule = gameObject.AddComponent <RewardBundleModule> ();
			rewardPoolModule = gameObject.AddComponent <RewardPoolModule> ();
			skillEffectModule = gameObject.AddComponent <SkillEffectModule> ();
			skillEffectVfxModule = gameObject.AddComponent <SkillEffectVfxModule> ();
			skillModule = gameObject.AddComponent <SkillModule> ();
			specialPiecesPatternModule = gameObject.AddComponent <SpecialPiecesPatternModule> ();
			stepGachaModule = gameObject.AddComponent <StepGachaModule> ();
			storeItemStyleModule = gameObject.AddComponent <StoreItemStyleModule> ();
			storeModule = gameObject.AddComponent <StoreModule> ();
			tutorialActionModule = gameObject.AddComponent <TutorialActionModule> ();
			tutorialStepDataModule = gameObject.AddComponent <TutorialStepDataModule> ();
			tutorialStepModule = gameObject.AddComponent <TutorialStepModule> ();
			tutorialTextModule = gameObject.AddComponent <TutorialTextModule> ();
			userLevelModule = gameObject.AddComponent <UserLevelModule> ();
			zoneModule = gameObject.AddComponent <ZoneModule> ();
		}

		//-------------------------------------------------------------------------------
		public static AssetBundleModule AssetBundle {
			// Accessors like this one return the module fields set in addModules; a field is null
			// until that has run, and no accessor checks whether a tree is loaded or the caches
			// are filled.
			get {
				return instance.assetBundleModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static BaseGachaModule BaseGacha {
			get {
				return instance.baseGachaModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static BattleArenaDefenseModule BattleArenaDefense {
			get {
				return instance.battleArenaDefenseModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static BattleArenaModule BattleArena {
			get {
				return instance.battleArenaModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static BattleArenaOpponentModule BattleArenaOpponent {
			get {
				return instance.battleArenaOpponentModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static BattleBotModule BattleBot {
			get {
				return instance.battleBotModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static BoostModule Boost {
			get {
				return instance.boostModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static CharacterLevelModule CharacterLevel {
			get {
				return instance.characterLevelModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static CharacterModule Character {
			get {
				return instance.characterModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static ClassAdvantageModule ClassAdvantage {
			get {
				return instance.classAdvantageModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static ConstantModule Constant {
			get {
				return instance.constantModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static DailyDungeonModule DailyDungeon {
			get {
				return instance.dailyDungeonModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static DailyRewardModule DailyReward {
			get {
				return instance.dailyRewardModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static DungeonEventModule DungeonEvent {
			get {
				return instance.dungeonEventModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static DungeonModule Dungeon {
			get {
				return instance.dungeonModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static DungeonWaveModule DungeonWave {
			get {
				return instance.dungeonWaveModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static EnemyPartyModule EnemyParty {
			get {
				return instance.enemyPartyModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static EnemyPartyPoolModule EnemyPartyPool {
			get {
				return instance.enemyPartyPoolModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static ErrorsModule Errors {
			get {
				return instance.errorsModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static EventPointModule EventPoint {
			get {
				return instance.eventPointModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static EvolutionRecipeModule EvolutionRecipe {
			get {
				return instance.evolutionRecipeModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static FriendsDungeonBattleModule FriendsDungeonBattle {
			get {
				return instance.friendsDungeonBattleModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static GachaModule Gacha {
			get {
				return instance.gachaModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static GachaOfferModule GachaOffer {
			get {
				return instance.gachaOfferModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static GachaPoolModule GachaPool {
			get {
				return instance.gachaPoolModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static HintModule Hint {
			get {
				return instance.hintModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static InGameGemStoreModule InGameGemStore {
			get {
				return instance.inGameGemStoreModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static ItemModule Item {
			get {
				return instance.itemModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static ItemOfferModule ItemOffer {
			get {
				return instance.itemOfferModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static LimitedGachaModule LimitedGacha {
			get {
				return instance.limitedGachaModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static LocalizationModule Localization {
			get {
				return instance.localizationModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static MobageGemStoreModule MobageGemStore {
			get {
				return instance.mobageGemStoreModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static PrefabModule Prefab {
			get {
				return instance.prefabModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static PuzzleBotModule PuzzleBot {
			get {
				return instance.puzzleBotModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static PuzzleComboModule PuzzleCombo {
			get {
				return instance.puzzleComboModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static PuzzleDropPatternModule PuzzleDropPattern {
			get {
				return instance.puzzleDropPatternModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static PuzzlePieceModule PuzzlePiece {
			get {
				return instance.puzzlePieceModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static RegionModule Region {
			get {
				return instance.regionModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static RewardBundleModule RewardBundle {
			get {
				return instance.rewardBundleModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static RewardPoolModule RewardPool {
			get {
				return instance.rewardPoolModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static SkillEffectModule SkillEffect {
			get {
				return instance.skillEffectModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static SkillEffectVfxModule SkillEffectVfx {
			get {
				return instance.skillEffectVfxModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static SkillModule Skill {
			get {
				return instance.skillModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static SpecialPiecesPatternModule SpecialPiecesPattern {
			get {
				return instance.specialPiecesPatternModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static StepGachaModule StepGacha {
			get {
				return instance.stepGachaModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static StoreItemStyleModule StoreItemStyle {
			get {
				return instance.storeItemStyleModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static StoreModule Store {
			get {
				return instance.storeModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static TutorialActionModule TutorialAction {
			get {
				return instance.tutorialActionModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static TutorialStepDataModule TutorialStepData {
			get {
				return instance.tutorialStepDataModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static TutorialStepModule TutorialStep {
			get {
				return instance.tutorialStepModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static TutorialTextModule TutorialText {
			get {
				return instance.tutorialTextModule;
			}
		}

		//-------------------------------------------------------------------------------
		public static UserLevelModule UserLevel {
			get {
				return instance.userLevelModule;
			}
		}
		
		//-------------------------------------------------------------------------------
		public static ZoneModule Zone {
			get {
				return instance.zoneModule;
			}
		}

		//-------------------------------------------------------------------------------
		// METADATA DOWNLOAD METHODS
		//-------------------------------------------------------------------------------
		private System.Action onUpdateMetadata;

		//-------------------------------------------------------------------------------
		public static void LoadMetadata() {
			// Hands doLoadLocalData to WorkQueue.Do. The caller gets no result, so progress shows
			// only through the data and cache state events.
			WorkQueue.Do (instance.doLoadLocalData);
		}

		//-------------------------------------------------------------------------------
		private void doLoadLocalData() {
			// Saved data is tried first, and on any failure the default file is requested. Both
			// flags may now be set, so LateUpdate wipes the stored keys and file before the
			// default coroutine starts.
			if (!LoadSavedData ()) {
				Log.InfoNoTrace (">>>GameDataModelController.doLoadLocalData:: Loading Default Data");
				LoadDefaultData ();
			}
		}

		//-------------------------------------------------------------------------------
		public static void UpdateMetadata(System.Action callback = null) {
			// A null callback leaves in place any callback stored by an earlier call, so that
			// older callback still runs when this update finishes.
			if(callback != null) { 
				instance.onUpdateMetadata = callback;
			}
			// Starts a two-step update: first request version, date and hash, then download the
			// full metadata only when CheckCurrentData finds a difference.
			instance.getMetadataInfo ();
		}
		
		//-------------------------------------------------------------------------------

		private void getMetadataInfo() {
			Log.Info (">>>GameDataModelController.getMetadataInfo::");
			ServerUtilities.GetMetadataInfo(onMetadataInfo);
		}

		//-------------------------------------------------------------------------------
		private void onMetadataInfo(ServerUtilities.MetadataInfoResponse response) {
			Log.Info (">>>GameDataModelController.onMetadataInfo::");
			
			// When the response carries an error, nothing further happens and the stored callback
			// is not invoked.
			if(response.error == null) {
				JsonData result = response.result;

				// The asset host is updated only when game_status exists and holds a non-null
				// asset_host, whether or not the metadata needs updating.
				if(result.Contains("game_status") && result["game_status"].ContainsAndNotNull("asset_host")) {
					AppConfig.AssetHost = (string) result["game_status"]["asset_host"];
				}

				// The response must hold SHA1, date and version fields. Their text forms feed
				// CheckCurrentData, which compares them with the stored values and sets the data
				// state.
				string sha1 = result["SHA1"].ToString();
				string date = result[DATE_FIELD_NAME].ToString();
				string version = result[VERSION_FIELD_NAME].ToString();
				
				// True means a download is needed; in that case the callback runs from
				// onReceivedMetadata instead of here.
				if(CheckCurrentData(sha1,version,date)) {
					getMetadata();
				} else {
					Log.Info (">>>GameDataModelController.onMetadataInfo:: Metadata is up to date");
					if(onUpdateMetadata != null) {
						onUpdateMetadata();
					}
				}
			}
		}
		
		//-------------------------------------------------------------------------------
		private void getMetadata() {
			Log.Info (">>>GameDataModelController.getMetadata::");
			ServerUtilities.GetMetadata(onReceivedMetadata);
		}

		//-------------------------------------------------------------------------------
		private void onReceivedMetadata (ServerUtilities.MetadataResponse response) {
			Log.Info (">>>GameDataModelController.onReceivedMetadata::");
			
			if(response.error == null) {
				// A payload is saved only after SetMetadata accepts it, which keeps the saved file
				// and stored hash in step with data that passed the structure checks. The callback
				// runs whether or not the payload was accepted, but not when the response has an
				// error.
				if(SetMetadata(response.result)) {
					SaveData();	
				}
				if(onUpdateMetadata != null) {
					onUpdateMetadata();
				}
			}
		}

	}
}
