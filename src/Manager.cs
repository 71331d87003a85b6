/*
 * A persistent singleton that owns the player's save data and session-wide services. Awake sets
 * the instance and picks a default language. It then loads PlayerInformation from PlayerPrefs
 * through DataController, or builds starting data, and pads the stage list. After that it starts
 * Play Games, ads, two pack stopwatches and notifications. Update regenerates energy from the time
 * stored under LastEnergy, and debits, credits and crystal spending restamp that time. Roulette
 * timing uses its own stored timestamp. Other scripts reach the object through Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class Manager : MonoBehaviour
{
    // Singleton
    static Manager _instance;
    /// <summary>
    /// Returns the object recorded in Awake and never creates one on demand, so it is null before
    /// any Manager has woken. A later Manager's Awake replaces it.
    /// </summary>
    public static Manager Instance
    {
        get
        {

            return _instance;
        }
    }

    public static bool Everyplay_Record
    {
        set
        {
            // Stores 1 only when recording is requested and Everyplay reports support; otherwise
            // it stores 0.
            PlayerPrefs.SetInt("RecordEveryplay", (value && Everyplay.IsSupported()) ? 1 : 0);
            PlayerPrefs.Save();
        }
        get
        {
            // False when the key is absent or holds 0.
            return PlayerPrefs.HasKey("RecordEveryplay") && PlayerPrefs.GetInt("RecordEveryplay") > 0 ? true : false;
        }
    }

    public bool startTime = false;
    public int segundos;
    int sec = 0;
    UILabel drink;

    UnityEngine.GameObject pnl_TimeEnergy;
    UILabel timeEnergy;

    public bool m_fromIntro = false;
    /// <summary>
    /// Set in Awake by checkIsTest. When true, saved prefs are wiped, InitialData builds the test
    /// profile, and DebitEnergy never charges.
    /// </summary>
    public bool m_isTest = false;

    public bool isSideQuest = false;

    /// <summary>
    /// IntroController overwrites this with its inspector value at Start.
    /// </summary>
    public String version = "0";

    public StopwatchController packWatchController;
    public StopwatchController packWeekController;

    /// <summary>
    /// The save record that DataController reads and writes. Deserialize replaces it wholesale
    /// instead of merging.
    /// </summary>
    public PlayerData PlayerInformation { get; set; }
    /// <summary>
    /// Supplies the energy cost for DebitEnergy and the objectives cleared by ResetCollected, so it
    /// must be set before either is called.
    /// </summary>
    public LevelInformation CurrentLevel { get; set; }

    private void LoadEditorTestData()
    {
    }

    // Use this for initialization
    void Awake()
    {
        // Set first because DataController.Deserialize and Serialize, and CheckStagesUpdate, all
        // go through Instance rather than this.
        _instance = this;
        isSideQuest = false;

        CheckDefaultLanguage();

        Input.multiTouchEnabled = false;

        Formulas.Instance.DeserializeEvolutionPrices();
        Formulas.Instance.deserializeDamageValues();

        DontDestroyOnLoad(gameObject);

        checkIsTest();

        // Test users start from empty prefs, so the PlayerData read below comes back empty and
        // InitialData runs.
        if (m_isTest)
            PlayerPrefs.DeleteAll();

        // An empty or missing saved JSON is treated as a first run.
        string playerData = PlayerPrefs.GetString("PlayerData", string.Empty);
        if (string.IsNullOrEmpty(playerData))
            InitialData();
        else
        {
            try
            {
                // Deserialize writes straight into PlayerInformation. A null result or any
                // exception falls back to fresh starting data and discards the stored save. The
                // catch also covers CheckStagesUpdate, so an out-of-range FurtherLevelReached
                // there resets the save too.
                DataController.Deserialize(playerData);

                if (Instance.PlayerInformation == null)
                    InitialData();
                else
                    CheckStagesUpdate();
            }
            catch
            {
                InitialData();
            }

        }

        initializePlayServices();

        Controller controller = new Controller();

        AdsManager.Instance.Init();
        AdsManager.Instance.Load(AdNetwork.Heyzapp);
        AdsManager.Instance.Load(AdNetwork.Revmob);

        // Two stopwatches are built, one from the promotion duration and one from the week
        // duration. Each then gets its own LAST_DATE_KEY value.
        packWatchController = new StopwatchController(Controller.GAME_CONFIGURATION.STARTPACK_PROMOTION_TIME);
        packWatchController.LAST_DATE_KEY = "PackWatchTimer";

        packWeekController = new StopwatchController(Controller.GAME_CONFIGURATION.STARTPACK_WEEK_TIME);
        packWeekController.LAST_DATE_KEY = "PackWeekTimer";

        NotificationManager.notificationBroker = new HandlerNotifications();
        NotificationManager.Instance.Init();

    }

    /// <summary>
    /// Compares the stored UserId with Controller.TEST_USER_ID. When no UserId is stored, the
    /// comparison is made with an empty string.
    /// </summary>
    private void checkIsTest()
    {
        string playerId = string.Empty;
        if(PlayerPrefs.HasKey("UserId"))
        {
            playerId = PlayerPrefs.GetString("UserId");
        }

        m_isTest = playerId == Controller.TEST_USER_ID;
    }

    /// <summary>
    /// Brings an older save up to Controller.MAX_STAGE entries, then makes sure the furthest
    /// reached stage is not locked. Each branch saves only if it changed something.
    /// </summary>
    public void CheckStagesUpdate()
    {
        if (Instance.PlayerInformation.StageData.Count < Controller.MAX_STAGE)
        {
            // The first added stage is unlocked and the rest are locked. For example, a 100-stage
            // save with MAX_STAGE 120 gains ID 101 unlocked and IDs 102 to 120 locked.
            Instance.PlayerInformation.StageData.Add(new StageData { ID = Instance.PlayerInformation.StageData.Count + 1, Status = StageStatus.unlocked });

            // Count is read after the unlocked entry was added, so the loop starts at the ID right
            // after it.
            for (int i = Instance.PlayerInformation.StageData.Count + 1; i <= Controller.MAX_STAGE; i++)
                Instance.PlayerInformation.StageData.Add(new StageData { ID = i, Status = StageStatus.locked });

            DataController.Serialize();

        }

        // Stage ID n sits at index n - 1, so FurtherLevelReached - 1 indexes StageData and must be
        // below Count. The stage at that index is forced unlocked.
        if(Instance.PlayerInformation.StageData[Instance.PlayerInformation.FurtherLevelReached - 1].Status == StageStatus.locked)
        {
            Instance.PlayerInformation.StageData[Instance.PlayerInformation.FurtherLevelReached - 1].Status = StageStatus.unlocked;
            DataController.Serialize();
        }


    }

    /// <summary>
    /// Runs only while no DefaultLanguage key is stored. It maps Catalan and Spanish to Spanish,
    /// Portuguese to Portuguese, and any other system language to English, then stores the choice.
    /// Later launches return early and leave Localization.language untouched.
    /// </summary>
    private void CheckDefaultLanguage()
    {
        if (PlayerPrefs.HasKey("DefaultLanguage")) return;

        switch (Application.systemLanguage)
        {
            /* Espanhol e Catalão */
            case SystemLanguage.Catalan:
            case SystemLanguage.Spanish:
                Localization.language = "Spanish";
                break;

            /* Inglês */
            case SystemLanguage.English:
            // Case order does not matter in C#, so Portuguese still reaches its own case below
            // even though default comes first.
            default:
                Localization.language = "English";
                break;

            /* Português */
            case SystemLanguage.Portuguese:
                Localization.language = "Portuguese";
                break;
        }
        PlayerPrefs.SetString("DefaultLanguage", Localization.language);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Replaces PlayerInformation with a new-player profile and saves it. Both profiles start at 0
    /// of 20 energy with no Dna or Keys. Test users get 100029 Shoes, every stage unlocked and
    /// every hero marked purchased. Everyone else gets 30 Shoes and only stage 1 unlocked.
    /// </summary>
    void InitialData()
    {

        if(m_isTest)
        {
            PlayerInformation = new PlayerData
            {
                Dna1 = 0,
                Dna2 = 0,
                Keys = 0,
                CurrentEnergy = 0,
                MaxEnergy = 20,
                Shoes = 100029
            };
        }
        else
        {
            PlayerInformation = new PlayerData
            {
                Dna1 = 0,
                Dna2 = 0,
                Keys = 0,
                CurrentEnergy = 0,
                MaxEnergy = 20,
                Shoes = 30
            };
        }

        

        PlayerInformation.StageData = new List<StageData>();

        // Together with the loop below, a fresh list holds IDs 1 to 120, so CheckStagesUpdate does
        // not pad it.
        PlayerInformation.StageData.Add(new StageData { ID = 1, Status = StageStatus.unlocked });

        if(m_isTest)
        {
            // i + 1 gives IDs 2 through MAX_STAGE, because ID 1 was added above.
            for (int i = 1; i < Controller.MAX_STAGE; i++)
                PlayerInformation.StageData.Add(new StageData { ID = i+1, Status = StageStatus.unlocked });
        }
        else
        {
            for (int i = 1; i < Controller.MAX_STAGE; i++)
                PlayerInformation.StageData.Add(new StageData { ID = i + 1, Status = StageStatus.locked });
        }


        // Starting roster: TalrodorPraia is the only active hero, and it and TalrodorFantastico are
        // the only ones owned.
        PlayerInformation.Heros = new List<HeroData>
        {
            #region HerosAnimais

            new HeroData
                {
                    // Fifteen heroes in five groups of three. Within each group, Position and the
                    // TypeHero number each take the values 1, 2 and 3 once. Every hero starts at
                    // level 1, damage 200, Exp 0.05 and Evolution Primeira.
                    hero = Heroes.animais,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Coelho",
                    TypeHero = TypeHeros.Type3,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Horizontal,
                    nameEnum = HeroesName.Coelho,
                    ballType = Balls.Animais,
                    Position = 2,
                    attackAudio = "AttackCoelho"

                },
            new HeroData
                {
                    hero = Heroes.animais,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Peixe",
                    TypeHero = TypeHeros.Type2,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Vertical,
                    nameEnum = HeroesName.Peixe,
                    ballType = Balls.Animais,
                    Position = 1,
                    attackAudio = "AttackPeixe"

                },
            new HeroData
                {
                    hero = Heroes.animais,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Pinguim",
                    TypeHero = TypeHeros.Type1,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Conversor,
                    nameEnum = HeroesName.Pinguim,
                    ballType = Balls.Animais,
                    Position = 3,
                    attackAudio = "AttackPinguim"

                },

            #endregion

            #region Herosmeninas
            new HeroData
                {
                    hero = Heroes.meninas,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Erika",
                    TypeHero = TypeHeros.Type1,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Vertical,
                    nameEnum = HeroesName.Erika,
                    ballType = Balls.Meninas,
                    Position = 1,
                    attackAudio = "AttackMeninas"

                },

            new HeroData
                {
                    hero = Heroes.meninas,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Ivana",
                    TypeHero = TypeHeros.Type2,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Conversor,
                    nameEnum = HeroesName.Ivana,
                    ballType = Balls.Meninas,
                    Position = 2,
                    attackAudio = "AttackMeninas"

                },

            new HeroData
                {
                    hero = Heroes.meninas,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Malu",
                    TypeHero = TypeHeros.Type3,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Horizontal,
                    nameEnum = HeroesName.Malu,
                    ballType = Balls.Meninas,
                    Position = 3,
                    attackAudio = "AttackMeninas"

                },
            #endregion

            #region HerosTalrodor

            new HeroData
                {
                    hero = Heroes.talrodor,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "TalrodorFantastico",
                    TypeHero = TypeHeros.Type3,
                    purshased = true,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Conversor,
                    nameEnum = HeroesName.TalrodorFantasia,
                    ballType = Balls.Talrodor,
                    Position = 2,
                    attackAudio = "AttackTalrodor"

                },

            new HeroData
                {
                    hero = Heroes.talrodor,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "TalrodorPro",
                    TypeHero = TypeHeros.Type2,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Area,
                    nameEnum = HeroesName.TalrodorPro,
                    ballType = Balls.Talrodor,
                    Position = 3,
                    attackAudio = "AttackTalrodor"

                },

            new HeroData
                {
                    hero = Heroes.talrodor,
                    AtiveHero = true,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "TalrodorPraia",
                    TypeHero = TypeHeros.Type1,
                    purshased = true,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Horizontal,
                    nameEnum = HeroesName.TalrodorPraia,
                    ballType = Balls.Talrodor,
                    Position = 1,
                    attackAudio = "AttackTalrodor"

                },
            #endregion

            #region  HerosPeladeiros
            new HeroData
                {
                    hero = Heroes.peladeiros,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "BetoParedao",
                    TypeHero = TypeHeros.Type2,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Area,
                    nameEnum = HeroesName.BetoParedao,
                    ballType = Balls.Pedaleiros,
                    Position = 2,
                    attackAudio = "AttackBetoFaisca"

                },

            new HeroData
                {
                    hero = Heroes.peladeiros,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "faisca",
                    TypeHero = TypeHeros.Type3,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Horizontal,
                    nameEnum = HeroesName.Faisca,
                    ballType = Balls.Pedaleiros,
                    Position = 3,
                    attackAudio = "AttackBetoFaisca"

                },

            new HeroData
                {
                    hero = Heroes.peladeiros,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "Plic",
                    TypeHero = TypeHeros.Type1,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Conversor,
                    nameEnum = HeroesName.Plic,
                    ballType = Balls.Pedaleiros,
                    Position = 1,
                    attackAudio = "AttackPlic"

                },
            #endregion

            #region HerosTorcedores

            new HeroData
                {
                    hero = Heroes.torcedores,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "TorcedorAustraliano",
                    TypeHero = TypeHeros.Type2,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Conversor,
                    nameEnum = HeroesName.TorcedorAustraliano,
                    ballType = Balls.Torcedores,
                    Position = 1,
                    attackAudio = "AttackTorcedores"

                },

            new HeroData
                {
                    hero = Heroes.torcedores,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "TorcedorMexicano",
                    TypeHero = TypeHeros.Type3,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Horizontal,
                    nameEnum = HeroesName.TorcedorMexicano,
                    ballType = Balls.Torcedores,
                    Position = 3,
                    attackAudio = "AttackTorcedores"

                },

            new HeroData
                {
                    hero = Heroes.torcedores,
                    AtiveHero = false,
                    damage = 200,
                    Exp = 0.05f,
                    level = 1,
                    name = "TorcedorSuico",
                    TypeHero = TypeHeros.Type1,
                    purshased = false,
                    Evolution = EvolutionLevel.Primeira,
                    specialType = SpecialAbility.Vertical,
                    nameEnum = HeroesName.TorcedorSuico,
                    ballType = Balls.Torcedores,
                    Position = 2,
                    attackAudio = "AttackTorcedores"

                },
                #endregion

        };

        // Enable all characters for studying control flux
        if (m_isTest)
            foreach (var item in PlayerInformation.Heros)
                item.purshased = true;

        // Saving right away means the next launch loads this profile instead of rebuilding it.
        DataController.Serialize();
    }

    /// <summary>
    /// Replaces the save with supplied JSON, using the same fallback as Awake: empty data, a null
    /// result or a parse exception all give fresh starting data. Unlike Awake, it neither pads
    /// stages through CheckStagesUpdate nor saves the loaded data. It re-runs the Play Games setup.
    /// </summary>
    public void UpdateUserData(string data)
    {
        if (string.IsNullOrEmpty(data))
            InitialData();
        else
        {
            try
            {
                DataController.Deserialize(data);

                if (PlayerInformation == null)
                    InitialData();
            }
            catch
            {
                InitialData();
            }
            
        }

        initializePlayServices();
    }

    /// <summary>
    /// Called from Awake and again from UpdateUserData. It activates Play Games with a default
    /// client configuration.
    /// </summary>
    void initializePlayServices()
    {
        PlayGamesPlatform.InitializeInstance(default(PlayGamesClientConfiguration));
        PlayGamesPlatform.Activate();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Saves on every focus change, whether focus is gained or lost, except while the game
        // scene is loaded.
        if (!Application.loadedLevelName.Equals(SceneNames.GameScene))
        {
            DataController.Serialize();
        }
    }

    void OnDestroy()
    {
    }
    #region Energy_Method

    /// <summary>
    /// Test users pass without paying. For everyone else, the regeneration stamp is reset before
    /// the check, even when energy is short and false is returned. For example, 5 energy against a
    /// cost of 3 leaves 2 and returns true. The new balance is not saved here.
    /// </summary>
    public bool DebitEnergy()
    {
        //Priority for test...
        if(m_isTest)
        {
            return true;
        }


        saveEnergyTransaction();
        if (PlayerInformation.CurrentEnergy >= CurrentLevel.EnergyCost)
        {
            PlayerInformation.CurrentEnergy -= CurrentLevel.EnergyCost;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Spends Shoes, not energy, yet still resets the energy stamp. When the balance is below
    /// value, it returns false and leaves Shoes unchanged.
    /// </summary>
    public bool DebitCrystal(int value)
    {
        saveEnergyTransaction();
        if (PlayerInformation.Shoes >= value)
        {
            PlayerInformation.Shoes -= value;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Zero or negative amounts return before the stamp is touched, which is what stops Update from
    /// resetting the timer every frame. Otherwise it restamps the time, adds the amount capped at
    /// MaxEnergy (18 + 5 with a max of 20 gives 20) and saves. Because of the restamp, time left
    /// over past the last whole interval is dropped.
    /// </summary>
    public void CreditEnergy(int qtt)
    {
        if (qtt <= 0) return;

        saveEnergyTransaction();

        if (PlayerInformation.CurrentEnergy + qtt >= PlayerInformation.MaxEnergy)
        {
            PlayerInformation.CurrentEnergy = PlayerInformation.MaxEnergy;
        }
        else
        {
            PlayerInformation.CurrentEnergy += qtt;
        }
        DataController.Serialize();

    }
    /// <summary>
    /// In-memory copies of the stored stamps. lastEnergyLoaded makes loadEnergyTransaction parse
    /// LastEnergy only once; after that, saveEnergyTransaction keeps the field current directly.
    /// </summary>
    DateTime lastEnergyDateTime;
    DateTime lastRouletteDateTime;
    bool lastEnergyLoaded = false;
    bool lastRouletteLoaded = false;
    /// <summary>
    /// Uses local time from DateTime.Now. The text is read back with DateTime.Parse, and
    /// PlayerPrefs.Save is not called here.
    /// </summary>
    void saveEnergyTransaction()
    {
        lastEnergyDateTime = DateTime.Now;
        PlayerPrefs.SetString("LastEnergy", lastEnergyDateTime.ToString());
    }

    /// <summary>
    /// Stamps the current time as the start of the delay that GetRouletteTimeSpan measures.
    /// </summary>
    public void saveRouletteTransaction()
    {
        lastRouletteDateTime = DateTime.Now;
        PlayerPrefs.SetString("LastRouletteDate", lastRouletteDateTime.ToString());
    }

    /// <summary>
    /// Parses the stored time on every call. With no key, it stores and returns DateTime.MinValue,
    /// so GetRouletteTimeSpan comes out far negative.
    /// </summary>
    public DateTime loadRouletteTransaction()
    {
        if (PlayerPrefs.HasKey("LastRouletteDate"))
        {
            string lastRouletteDateString = PlayerPrefs.GetString("LastRouletteDate");
            lastRouletteDateTime = DateTime.Parse(lastRouletteDateString);
            return lastRouletteDateTime;
        }
        else
        {
            PlayerPrefs.SetString("LastRouletteDate", DateTime.MinValue.ToString());
            return DateTime.MinValue;
        }         
    }

    /// <summary>
    /// Returns DateTime.MinValue without storing anything when no stamp exists. Otherwise it parses
    /// once, then returns the cached field.
    /// </summary>
    DateTime loadEnergyTransaction()
    {
        if (PlayerPrefs.HasKey("LastEnergy"))
        {
            if (!lastEnergyLoaded)
            {
                string lastEnergyDateString = PlayerPrefs.GetString("LastEnergy");
                lastEnergyDateTime = DateTime.Parse(lastEnergyDateString);
                lastEnergyLoaded = true;
            }
            return lastEnergyDateTime;
        }
        else
            return DateTime.MinValue;
    }


    /// <summary>
    /// Time left until the next energy point: last stamp plus TIME_MORE_ENERGY minutes, minus now.
    /// It turns negative once a full interval has passed.
    /// </summary>
    public TimeSpan GetEnergyTimeSpan()
    {
        return loadEnergyTransaction().AddMinutes(Controller.GAME_CONFIGURATION.TIME_MORE_ENERGY) - DateTime.Now;
    }

    public TimeSpan GetRouletteTimeSpan()
    {
        return loadRouletteTransaction().AddMinutes(Controller.DELAY_ROULETTE) - DateTime.Now;
    }

    /// <summary>
    /// Counts whole regeneration intervals since the last stamp using integer tick division. For
    /// example, 11 minutes elapsed with a 5-minute interval gives 2. It returns 0 when energy is
    /// already at or above MaxEnergy.
    /// </summary>
    long checkIncrementEnergy()
    {
        if (PlayerInformation.CurrentEnergy >= PlayerInformation.MaxEnergy) return 0;


        DateTime lastEnergyDateTime = loadEnergyTransaction();

        long dif = DateTime.Now.Ticks - lastEnergyDateTime.Ticks;
        return dif / TimeSpan.FromMinutes(Controller.GAME_CONFIGURATION.TIME_MORE_ENERGY).Ticks;
    }

    /// <summary>
    /// Runs every frame, but the stamp only moves once at least one whole interval has elapsed,
    /// because CreditEnergy ignores a zero count.
    /// </summary>
    void Update()
    {
        CreditEnergy((int)checkIncrementEnergy());
    }
    #endregion

    /// <summary>
    /// Maps level IDs in blocks of 20: 1 to 20 Bairro, 21 to 40 Praia, 41 to 60 Agua, 61 to 80
    /// Espaco, and anything above 80 Pre_Historia. Zero and negative IDs fall into Bairro; for
    /// example, 45 gives Agua.
    /// </summary>
    public Stages GetStageById(int p)
    {
        if (p <= 20)
            return Stages.Bairro;
        else if (p <= 40)
            return Stages.Praia;
        else if (p <= 60)
            return Stages.Agua;
        else if (p <= 80)
            return Stages.Espaco;
        else
            return Stages.Pre_Historia;
    }

    /// <summary>
    /// Zeroes the current level's objective progress and the per-run collected counters. The banked
    /// Dna1, Dna2, Keys and Shoes totals are left as they are.
    /// </summary>
    internal void ResetCollected()
    {
        foreach (Objective item in CurrentLevel.Objectives)
            item.currentProgress = 0;

        PlayerInformation.Dna1Collected = 0;
        PlayerInformation.Dna2Collected = 0;
        PlayerInformation.KeysCollected = 0;
        PlayerInformation.ShoesCollected = 0;
    }

    /// <summary>
    ///  Open Modal Store by Crystal button 
    /// </summary>
    public void OpenCrystalModal()
    {
        // Instantiates the crystal store modal prefab under the first UIRoot found, then asks the
        // HudController found in the scene to open the crystal store. Both lookups need those
        // objects to be present.
        NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, UnityEngine.Resources.Load<UnityEngine.GameObject>("Modais/pnl_ModalLojaDiamente"));
        FindObjectOfType<HudController>().OpenStoreCrystal();
    }

    public void CheckNetwork(Action<bool> callback)
    {
        // The coroutine runs on this persistent object, so the check keeps going across scene
        // loads.
        StartCoroutine(Controller.CheckOnline(callback));

    }

}
