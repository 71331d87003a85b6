/*
 * Runs the match-three board of a Unity scene. It loads a Tiled map into a grid of Nodes, creates
 * piece prefabs in that grid, and drives each turn as a state machine that FixedUpdate polls.
 * Loading is asynchronous: Awake starts a delayed import, and its callback builds the grid, reads
 * every layer and ends in Initializing. Once the state reaches FallingBalls, the turn runs through
 * refills, queued specials, cauldrons, mud, queued traps, a final refill and the turn end, which
 * leads to AwaitingPlayer or GameOver. While the board waits for the player, a timer checks for
 * any available match and either bounces a hint or shuffles the board when there is none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Lanvolio.Game.Shared;

/// <summary>
/// LEGACY!! Repositorio bizarro de algunas funções do jogo. Leia com cautela!! Ta cheio de gambiarra feita a mão!!
/// </summary>
public class BoardManager : MonoBehaviour
{
	#region Properties

	/// <summary>
	/// Reset to empty lists in Awake. The wall and block-damage queries below find entries here by
	/// their X and Y grid coordinates.
	/// </summary>
	public List<Barrier> Barriers;
    public List<Blocks> Blocks;

	/// <summary>
	/// Read for MovementsLeft, CheckMoreMoves and the current objectives; _mapLoaded and
	/// SpawnRandomBall both refresh it with FindObjectOfType.
	/// </summary>
	public ObjectiveManager ObjectiveManager;

	public GameSoundManager GameSoundManager;
	public DamageManager DamageManager;

	public int defaultTileWidth = 400;
	public int defaultTileHeight = 400;

	/// <summary>
	/// Pieces on the board, reset to empty in Awake. The match check, mud, cauldron and trap steps
	/// all select from this list; CheckForFallingBalls and Reposition skip entries whose objects
	/// were destroyed.
	/// </summary>
	public List<PieceBehaviour> PieceBehaviours;

	public UITweener shuffle;

	public GameObject staticPieceModel;
	public GameObject pieceModel;
	/// <summary>
	/// Every prefab under Resources/Game/Pieces. Spawning code picks one by a substring of its
	/// name, and the first prefab whose name contains that text wins.
	/// </summary>
	public List<GameObject> pieces;

	/// <summary>
	/// Overlay that is switched on with a FadeIn trigger whenever the state is not AwaitingPlayer,
	/// faded out once when waiting resumes, and switched off at GameOver.
	/// </summary>
	public GameObject m_black;
	public UITweener m_blackTween;

    public GameplayResult GameResult { get; set; }
    public BoardState BoardState { get; set; }
    public bool HasTutorial { get; set; }
    public int MovingBalls { get; set; }

	[SerializeField] private List<Hero> m_heroes;
	/// <summary>
	/// Names queued through AddSpecialToQueue and AddTrapsToQueue; the Specials and Traps steps of
	/// the turn drain them in FIFO order.
	/// </summary>
	private Queue<String> m_specials = new Queue<String> ();
	private Queue<String> m_traps = new Queue<String> ();
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened board.
	/// </summary>
	public static BoardManager instance;
	/// <summary>
	/// Idle timer for the match check. Spawn, the shuffle swaps, EnableSuffleCheck and every
	/// FixedUpdate outside AwaitingPlayer reset it to zero, so CheckMatchs runs only after
	/// MATCH_CHECK_DELAY seconds of uninterrupted waiting.
	/// </summary>
	private float m_time;
	private EventDelegate evtShuffle;
	private float m_crystalDrop;
    /// <summary>
    /// Indexed [column, row], with row 0 at the bottom; the top row holds the spawn points that
    /// HandleFallingBalls refills.
    /// </summary>
    private Lanvolio.Game.Shared.Node[,] m_gameMatrix;

    public Lanvolio.Game.Shared.Node[,] Matrix
    {
        get { return m_gameMatrix; }
        set { m_gameMatrix = value; }
    }

	private Dictionary<string, Sprite> m_levelSprites;
	/// <summary>
	/// Maps a layer type to a sprite sorting-layer name; pieces not found here fall back to the
	/// Barrier sorting layer.
	/// </summary>
	private Dictionary<LayerType, string> m_layerToSorting;

	/// <summary>
	/// Per-level counters that cap key drops at MAX_KEY_DROP and crystal drops at MAX_CRYSTAL_DROPS
	/// inside Spawn.
	/// </summary>
	private int m_keyDropped = 0;
	private int m_crystalDroppeds;
	/// <summary>
	/// Counts CheckMatchs calls, so a hint bounce only starts once every BOUNCE_CHECK_DELAY calls.
	/// </summary>
	private int m_bounceTimes;

	private List<Vector2> tutorialAnimationPath;

    // Gametime
    public float GameplayTime { get; set; }
	/// <summary>
	/// Makes the FadeOut trigger fire only once per stretch of AwaitingPlayer; FixedUpdate clears
	/// it whenever the state changes away.
	/// </summary>
	bool m_disabled = false;
	private float m_defaultDelayTime = 0.7f;
	private SelectPieces m_selectPieces;
	private bool m_shuffleCheck;
	#endregion

	#region Behaviour

	/// <summary>
	/// Puts the board in Loading (which FixedUpdate ignores), resets the shared lists and the
	/// static instance, and starts the map import.
	/// </summary>
	void Awake()
	{
        this.BoardState = BoardState.Loading;
	    GameplayTime = 0;

		m_crystalDrop = Controller.GAME_CONFIGURATION.CRYSTAL_BALL_DROPS;
		instance = this;
		Blocks = new List<Blocks>();
		Barriers = new List<Barrier>();
		PieceBehaviours = new List<PieceBehaviour>();
		pieces = Resources.LoadAll<GameObject>("Game/Pieces").ToList();

		m_layerToSorting = new Dictionary<LayerType, string>()
		{
			{LayerType.Limit, "Limiter"},
			{LayerType.Board,"Board"},
			{LayerType.Pieces,"Pieces"},
			{LayerType.Barrier,"Barrier"},
			{LayerType.Tutorial, "Tutorial"}
		};

		// ImportMap waits one second first, so the manager lookups below finish before _mapLoaded
		// needs them.
		StartCoroutine (ImportMap ());
		GameSoundManager = FindObjectOfType<GameSoundManager> ();
		DamageManager = FindObjectOfType<DamageManager> ();
		EnableSuffleCheck ();
        Controller.ADS_PER_LEVEL = 0;
	}

	/// <summary>
	/// Sends gameplay time to analytics in whole milliseconds, labelled with the level ID and the
	/// final GameResult.
	/// </summary>
	void OnDestroy() {
	    GoogleAnalyticsV3.instance.LogTiming("GameplayTime", Mathf.RoundToInt(GameplayTime * 1000), "Level" + Manager.Instance.CurrentLevel.ID, GameResult.ToString());
	}

	/// <summary>
	/// Loads the map named after Controller.CURRENT_LEVEL and hands its layers and tile sets to
	/// _mapLoaded.
	/// </summary>
	IEnumerator ImportMap ()
	{
		yield return new WaitForSeconds (1f);
		ImportTiledJson.LoadMap ("Maps/" + Controller.CURRENT_LEVEL, _mapLoaded);
	}

	/// <summary>
	/// Map callback: builds an empty grid, fills it layer by layer, shows any intro dialog, logs
	/// the chosen heroes and sets the state to Initializing as its last step.
	/// </summary>
	void _mapLoaded(List<TiledLayers> layers, List<TiledTileSet> tilesSet)
    {
		// The grid size comes from the first layer, and every later layer is read against it.
		m_gameMatrix = new Lanvolio.Game.Shared.Node[layers [0].Width, layers [0].Height] ;

		for (int j = m_gameMatrix.GetLength(1) - 1; j >= 0; j--) {
			for (int i = m_gameMatrix.GetLength(0) - 1; i >= 0; i--) {
				// A cell's world position is the board origin plus its index times tile size in
				// units. For example, if DEFAULT_PIXEL_PER_UNIT were 100, a 400-pixel tile spans 4
				// units, so column 2 would sit 8 units to the right. Only the top row is marked as
				// a spawn point.
				m_gameMatrix[i, j] = new Lanvolio.Game.Shared.Node(){
					Busy = false,
					IsBarrier = false,
					Position = new Vector2 (transform.position.x + defaultTileWidth / Controller.DEFAULT_PIXEL_PER_UNIT*i, transform.position.y + defaultTileHeight / Controller.DEFAULT_PIXEL_PER_UNIT*j),
					SpawnPoint = j == m_gameMatrix.GetLength(1) - 1
				};
			}
		}

		// The layer's index in the map decides its LayerType, so the order of layers in the map
		// file matters.
		for(int k =0;k< layers.Count ; k++)
			ReadLayer (tilesSet,layers[k],(LayerType)k);

		ShowIntroDialog ();

		// One second after loading, every piece re-applies its grid position through Reposition.
		Invoke ("Reposition", 1f);
        
		string log = string.Empty;
		for (int j = m_gameMatrix.GetLength(1) - 1; j >= 0; j--) {
			for (int i = m_gameMatrix.GetLength(0) - 1; i >= 0; i--) {
				if (m_gameMatrix [i, j].ball != null) {
					log +=  "\t"+m_gameMatrix [i,j].ball.ballType;
				}
			}
			log += "\n";
		}

        this.ObjectiveManager = FindObjectOfType<ObjectiveManager>();

        // Logs one analytics event for each hero whose HeroesByLevel component is active.
        for (int i = 0; i < m_heroes.Count(); i++)
        {
            var heroByLevel = m_heroes[i].GetComponent<HeroesByLevel>();
            if (heroByLevel.ActiveHero)
            {
                GoogleAnalyticsV3.instance.LogEvent("Hero Chosen", "Level" + Manager.Instance.CurrentLevel.ID, heroByLevel.hero + "_" + m_heroes[i].type + "_Lvl_" + m_heroes[i].Data.level, 1);
            }
        }
       
        this.BoardState = BoardState.Initializing;
	}

	/// <summary>
	/// Creates the objects of one Tiled layer in the grid. It returns the number of tiles scanned,
	/// or -1 for a tutorial layer, which is routed to ReadTutorialLayer instead.
	/// </summary>
	int ReadLayer(List<TiledTileSet> tilesSet,TiledLayers layer,LayerType lt)
	{
		int count = 0;
		// A layer in the Limit slot whose name contains "Limitador" is read as a Pieces layer
		// instead.
		if (lt == LayerType.Limit) {
			if (layer.Name.Contains ("Limitador"))
				lt = LayerType.Pieces;
		}

		if (layer.Name.Contains ("Tutorial")) {
			ReadTutorialLayer (layer);
			return -1;
		}

		// Tiled stores rows top-down and left to right, so count walks the flat data in that order
		// while y counts down from the top row. With a width of 7, the cell x=2 on the second row
		// from the top (y = Height-2) reads Data[9].
		for (int y= layer.Height-1; y >= 0;y--) { //Row       
			for (int x=0; x < layer.Width; x++) { //Col
				// A zero tile means the cell is empty in this layer; count still advances so that
				// it stays aligned with the grid.
				if (layer.Data.Length < count || layer.Data [count] == 0) {
					count++;
					continue;
				}
				// Matches the tile's global ID to a tile-set entry, whose Image text then decides
				// what gets created.
				var image = tilesSet.FirstOrDefault(tiled => tiled.ID == layer.Data[count]);

				// Allows at most one barrier object per cell: AddBarrier sets IsBarrier, and any
				// later barrier tile for that cell is skipped.
				if(image.Image.ToLower().Contains("barreira") && m_gameMatrix[x,y].IsBarrier)
				{
					count++;
					continue;
				}

				if(image.Image.Contains("Limitador"))
					m_gameMatrix[x,y].INVALID = true;

				GameObject objToCreate = null;
				GameObject go=null;

				// Board-layer tiles create no object; every other layer type creates a piece
				// through SpawnSelectedBall.
				switch (lt) {
				case LayerType.Board:
					count++;
					continue;
				case LayerType.Limit:
				case LayerType.Pieces:
				case LayerType.Barrier:
				default:
					SpawnSelectedBall(y, x, image, ref objToCreate, ref go);
					go.transform.parent = this.transform;
					go.transform.position = m_gameMatrix[x, y].Position;
					// Limit-layer pieces and barrier images leave the cell free, so pieces can
					// still fall into it.
					if(lt != LayerType.Limit && !image.Image.Contains("barreira"))
						m_gameMatrix[x, y].Busy = true;
					
					if(go.GetComponent<PieceBehaviour> ())
						go.GetComponent<PieceBehaviour> ().OnPositionChange (x, y);
					var layerComponent = go.GetComponent<SpriteRenderer> ();

					// Images with "bloqueador" in their name always go to the Barrier sorting
					// layer, whatever layer they came from.
					if (m_layerToSorting.ContainsKey (lt) && !image.Image.Contains("bloqueador")) {
						layerComponent.sortingLayerName = m_layerToSorting [lt];
					} else {
						layerComponent.sortingLayerName = m_layerToSorting [LayerType.Barrier];
					}		
					count++;
					break;
				}
			}
		}
		return count;
	}

    /// <summary>
    /// Takes (row, column) in that order. It picks and instantiates the prefab for a tile, marks
    /// net cells, then registers the object as a block, a barrier or the cell's ball, in that order
    /// of precedence.
    /// </summary>
    void SpawnSelectedBall(int j , int i, TiledTileSet image, ref GameObject selectedBall, ref GameObject go)
   {
        // Any exception inside this block is swallowed, and go keeps whatever value it had when
        // the throw happened.
        try
        {
			Matrix[i,j].ImageName = image.Image;
            // Tiles whose image names contain "random" are filled by SpawnRandomBall; any other
            // image is matched by name against the prefab list.
            if (image.Image.ToLower().Contains("random"))
            {
				selectedBall = SpawnRandomBall();
            }
            else
            {
				selectedBall = pieces.FirstOrDefault(x => x.name.Contains(image.Image));
            }
			go = (GameObject)Instantiate(selectedBall);
			if (image.Image.ToLower().Contains("bloqueador")) {
				Matrix [i, j].HasNet = true;
				go.GetComponent<NetLocker> ().X = i;
				go.GetComponent<NetLocker> ().Y = j;
			}
		} 
		catch{
		}

        // Short-circuit evaluation means AddBarrier runs only for objects that are not blocks, and
        // only an object that is neither gets stored as the cell's ball.
        if(!AddBlock(j, i, go) && !AddBarrier(j, i, go))
		    m_gameMatrix[i,j].ball = go.GetComponent<PieceBehaviour>();
    }

    /// <summary>
    /// Returns true when the object has a Barrier component, after flagging the cell and giving the
    /// barrier its grid coordinates.
    /// </summary>
    bool AddBarrier(int j, int i, GameObject go)
    {
        Barrier barrier = go.GetComponent<Barrier>();
        if(barrier)
        {
            m_gameMatrix[i,j].IsBarrier = true;
            barrier.X = i;
            barrier.Y = j;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the object has a Blocks component, after passing it its grid coordinates
    /// through OnPositionChange.
    /// </summary>
    bool AddBlock(int j, int i, GameObject go)
    {
        Blocks block = go.GetComponent<Blocks>();
        if(block)
        {
            block.OnPositionChange(i, j);
            return true;
        }

        return false;
    }

	/// <summary>
	/// Runs only when the level has intro text. The level is started from the dialog's completion
	/// callback; when there is no intro text, nothing here starts it.
	/// </summary>
	void ShowIntroDialog()
	{
		if (!string.IsNullOrEmpty (Manager.Instance.CurrentLevel.IntroText)) {
			var tutorial = NGUITools.AddChild (FindObjectOfType<UIRoot> ().gameObject, Resources.Load<GameObject> ("Tutorial/pnlTutorial")).GetComponent<TutorialPanel> ();
			tutorial.transform.Reset ();
			// Slashes are removed and double quotes become spaces before the text is passed as a
			// localized tutorial key.
			tutorial.StartLocalizedTutorial (Manager.Instance.CurrentLevel.IntroText.Replace ("/", string.Empty).Replace ('"', ' ').Trim (), () => {
				FindObjectOfType<LevelManager> ().StartLevel ();
			});
			HasTutorial = true;
		} 
	}

	/// <summary>
	/// Converts a tutorial layer into a mask and an ordered path for the hand animation. Empty
	/// tiles become mask cells set to 1, and each non-zero tile value becomes that cell's position
	/// in the path.
	/// </summary>
	void ReadTutorialLayer(TiledLayers layer)
	{
		int[,] mask = new int[layer.Width, layer.Height];

		Dictionary<int, Vector2> path = new Dictionary<int, Vector2> ();

		// array separated for mask and path
		int count = 0;
		// Unlike ReadLayer, columns are walked from right to left here, so Data[count] maps to a
		// mirrored column index.
		for (int i = layer.Height - 1; i >= 0; i--) {
			for (int j = layer.Width - 1; j >= 0; j--) {
				if (layer.Data.Length < count || layer.Data [count] == 0) {
					mask [j, i] = 1;
					count++;
					continue;
				}

				// Each non-zero tile value must be unique, because Dictionary.Add throws when a
				// key repeats.
				path.Add (layer.Data [count], new Vector2 (transform.position.x + defaultTileWidth / Controller.DEFAULT_PIXEL_PER_UNIT * j, transform.position.y + defaultTileHeight / Controller.DEFAULT_PIXEL_PER_UNIT * i));
				count++;
			}
		}

		// The path is ordered by tile value. For example, tiles holding 5, 3 and 9 are visited in
		// the order 3, 5, 9.
		var keysOnOrder = path.Keys.ToList ();
		keysOnOrder.Sort ();

		tutorialAnimationPath = new List<Vector2> ();

		foreach (var item in keysOnOrder) {
			tutorialAnimationPath.Add (path [item]);
		}

		GameObject pathReference = ((GameObject)Instantiate (Resources.Load<GameObject> ("Game/Tutorial/hand"), this.transform.position, Quaternion.identity));

		pathReference.GetComponent<TutorialManager> ().StartPathAnimation (tutorialAnimationPath, mask);

		pathReference.transform.parent = this.transform;
	}
    /// <summary>
    /// Counts per-frame time, which OnDestroy reports.
    /// </summary>
    void Update()
    {
        GameplayTime += Time.deltaTime;
    }
	/// <summary>
	/// Drives the turn state machine. States that start a coroutine first switch to a Processing
	/// state, and those states fall through to the default case, so each coroutine starts only
	/// once.
	/// </summary>
	void FixedUpdate()
	{
	    // Any state other than AwaitingPlayer re-arms the fade-out and restarts the idle timer.
	    if (this.BoardState != BoardState.AwaitingPlayer)
	    {
	        m_disabled = false;
	        m_time = 0;
	        if (!m_black.activeSelf)
	        {
	            m_black.SetActive(true);
	            m_black.GetComponent<Animator>().SetTrigger("FadeIn");
	        }
	    }
		

	    switch (this.BoardState)
		{
		// Nothing runs until _mapLoaded has filled the grid.
		case BoardState.Loading:
			return;
		case BoardState.Initializing:
			HandleInitializing();
			break;
		case BoardState.AwaitingPlayer:
			HandleAwaitingPlayer();
			break;
		case BoardState.ProcessingPlayerBalls:
		    break;
		case BoardState.FallingBalls:
			HandleFallingBalls();
			break;
		case BoardState.Specials:
			HandleSpecials();
			break;
		case BoardState.Cauldrons:
			HandleCauldrons();
			break;
		case BoardState.Mud:
			HandleMud();
			break;
		case BoardState.Traps:
            HandleTraps();
			break;
		// FinalFallingBalls uses the same handler as FallingBalls; HandleFallingBalls chooses the
		// next state by checking which of the two is current.
		case BoardState.FinalFallingBalls:
			HandleFallingBalls();
			break;
		case BoardState.EndingTurn:
			HandleEndingTurn();
			break;
		case BoardState.Shuffling:
			break;
		case BoardState.Tutorial:
			break;
		case BoardState.GameOver:
			HandleGameOver();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only clears the victory flag; it does not change BoardState itself.
	/// </summary>
	void HandleInitializing() {
        Controller.IsVictorious = false;
    }

    /// <summary>
    /// Ends the turn. When no moves remain, it opens the more-moves modal and sets GameOver;
    /// otherwise it returns to AwaitingPlayer or goes to GameOver after a victory.
    /// </summary>
    void HandleEndingTurn()
    {
        GetCachedSelectPieces().HideIndicators();

        if (!this.ObjectiveManager.CheckMoreMoves())
        {
            var userInterface = FindObjectOfType<GameHudManager>();
            userInterface.OpenMoreMovesModal();

            this.BoardState = BoardState.GameOver;
            return;
        }

        if (!Controller.IsVictorious)
        {
            // Until the FIRST_OBJECTIVE preference exists, completing one of several objectives
            // opens a tutorial window and returns. The state stays EndingTurn, so this branch is
            // checked again on the next tick.
            if (!PlayerPrefs.HasKey(Controller.FIRST_OBJECTIVE))
            {
                if (ObjectiveManager.CurrentObjectives.Any(x => x.IsComplete) && ObjectiveManager.CurrentObjectives.Count > 1)
                {
                    FindObjectOfType<ObjectivesHUD>().AddTutorialWindow();
                    return;
                }
            }

            // Clears the mud flag so that ProcessLivingMud can spread mud again on a later turn.
            MudTookDamage = false;
            this.BoardState = BoardState.AwaitingPlayer;
        }
        else
        {
            this.BoardState = BoardState.GameOver;
        }
        
    }

	/// <summary>
	/// Drains queued traps, or skips straight to the final refill when the queue is empty.
	/// </summary>
	void HandleTraps() {
		this.BoardState = BoardState.ProcessingTraps;
		if(m_traps.Count > 0)
			StartCoroutine (ProcessTrapsQueue ());
		else
			this.BoardState = BoardState.FinalFallingBalls;
	}

    /// <summary>
    /// Always starts the mud coroutine, which itself moves the state on to Traps.
    /// </summary>
    void HandleMud() {
        this.BoardState = BoardState.ProcessingMud;
        StartCoroutine(ProcessLivingMud());
    }

    /// <summary>
    /// Always starts the cauldron coroutine, which moves the state on to Mud.
    /// </summary>
    void HandleCauldrons() {
        this.BoardState = BoardState.ProcessingCauldrons;
        StartCoroutine(ProcessLivingCaldrons());
    }

	/// <summary>
	/// Drains queued specials, or skips to Cauldrons when the queue is empty.
	/// </summary>
	void HandleSpecials()
	{
		this.BoardState = BoardState.ProcessingSpecials;
		if (m_specials.Count > 0) {
			StartCoroutine (ProcessSpecialsQueue ());
		} else {
			this.BoardState = BoardState.Cauldrons;
		}
	}

	void HandleGameOver()
	{
		if(m_black.activeSelf)
			m_black.SetActive(false);
	}

	/// <summary>
	/// Fades the overlay out once, then advances the idle match-check timer.
	/// </summary>
	void HandleAwaitingPlayer()
	{
		if (m_black.activeSelf && !m_disabled) {
			m_disabled = true;
			m_black.GetComponent<Animator>().SetTrigger("FadeOut");
		}
		CheckMatchsForShuffle ();
	}

    /// <summary>
    /// True while any live piece reports pending or active movement; the refill steps wait on this.
    /// </summary>
    bool CheckForFallingBalls()
    {
        for (var i = 0; i < PieceBehaviours.Count; i++)
        {
            if (PieceBehaviours[i])
            {
                if (PieceBehaviours[i].HasMovement || PieceBehaviours[i].IsMoving)
                {
                    return true;
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Refills the top row and moves the turn on once the board has settled.
	/// </summary>
	void HandleFallingBalls()
	{
		bool hasEmptyPosition = false;
		int maxY = m_gameMatrix.GetLength(1) - 1;
		for (int i = 0; i < m_gameMatrix.GetLength(0); i++) {
			if (m_gameMatrix [i, maxY].Busy)
				continue;
			
			// A top cell that is not Busy gets a new piece when it has no ball or its ball has
			// stopped moving.
			if (m_gameMatrix [i, maxY].ball == null ||
				(m_gameMatrix [i, maxY].ball != null && !m_gameMatrix[i,maxY].ball.IsMoving)) {
				Spawn (new Vector2 (i, maxY));
				hasEmptyPosition = true;
			}
		}

	    // While anything is still moving, the state is held, and the next tick scans the top row
	    // again.
	    if (CheckForFallingBalls())
	    {
	        return;
	    }
        
        // The state only advances on a tick that spawned nothing and had no moving pieces. From
        // FallingBalls it goes to Specials; from FinalFallingBalls it goes to EndingTurn.
        if (!hasEmptyPosition)
	    {
	        if (this.BoardState == BoardState.FallingBalls)
                this.BoardState = BoardState.Specials;
	        else
	            this.BoardState = BoardState.EndingTurn;
        }
	}

	/// <summary>
	/// Puts each queued trap over a random regular ball. The trap flies in from a fixed start
	/// point, takes over the ball's cell, and the ball is destroyed; afterwards the state goes to
	/// FinalFallingBalls.
	/// </summary>
	IEnumerator ProcessTrapsQueue(){
		yield return new WaitForSeconds(m_defaultDelayTime + Time.deltaTime);
		GetCachedSelectPieces().clearAllSelections(false);
		// Fixed world position that every trap flies from.
		Vector2 enemyPosition = new Vector2 (104, 113);
		//TRAP
		while (m_traps.Count > 0) {
			// Regular balls are those whose type value is at most 6 and not None; traps only land
			// on these.
			IEnumerable<PieceBehaviour> inGameBalls = PieceBehaviours.Where (x => (int)x.ballType <= 6 && x.ballType != Balls.None);
			string trap = m_traps.Dequeue ();
			// Trap names are matched case-insensitively against prefab names.
			GameObject trapPrefab = pieces.First (x => x.name.ToLower ().Contains (trap.ToLower ()));
			AudioController.Instance.Play (Resources.Load<AudioClip> ("Audio/48 - Inimigo Cospe 1"), AudioController.SoundType.SoundEffect2D);

			Ball spawedTrap = ((GameObject)Instantiate (trapPrefab, enemyPosition, Quaternion.identity)).GetComponent<Ball> ();

			// Ordering by fresh GUIDs shuffles the list, so First picks a uniformly random ball.
			// It expects at least one regular ball, because First throws on an empty sequence.
			var random = inGameBalls.OrderBy (x => Guid.NewGuid ()).First();
			
			spawedTrap.transform.parent = random.transform.parent;
			// por conta do movimento da bola veneno, o sorting deve ser alterado para overlay, e depois de
			// completado o movimento voltar pro default
			spawedTrap.GetComponent<SpriteRenderer>().sortingLayerName = "foreground";
			
			// The grid cell points at the trap before the animation starts, so the cell is already
			// taken while the trap is in flight.
			m_gameMatrix[random.X, random.Y].ball = spawedTrap;
			
			m_gameMatrix [random.X, random.Y].Busy = true;
			
			spawedTrap.OnPositionChange(random.X, random.Y);

			spawedTrap.transform.localScale = new Vector3 (.4f, .4f, 1f);
			StartCoroutine (spawedTrap.transform.AnimScale (Vector3.one, .3f));
			yield return StartCoroutine (spawedTrap.transform.MoveWithEasing (random.transform.position, .3f));

			spawedTrap.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			// The replaced ball is destroyed only after the move finishes, so it stays visible
			// underneath until then.
			Destroy (random.gameObject);
		}
		this.BoardState = BoardState.FinalFallingBalls;
	}

    /// <summary>
    /// Spreads mud from one randomly chosen Lama piece, at most once per turn, then moves on to
    /// Traps.
    /// </summary>
    public IEnumerator ProcessLivingMud() {
        var trapsInScene = PieceBehaviours.Where(x => x.ballType == Balls.Lama).ToList();
        if (trapsInScene.Any()) {
            GetCachedSelectPieces().clearAllSelections(false);

            int mudIndex = UnityEngine.Random.Range(0, trapsInScene.Count);
            //MUD
            if (!MudTookDamage) {
                yield return StartCoroutine(NewLama(trapsInScene, mudIndex));
                MudTookDamage = false;
            }
        }

        this.BoardState = BoardState.Traps;
    }

    /// <summary>
    /// Set to false after mud spreads and at each turn end; any other writer is outside this class.
    /// </summary>
    public bool MudTookDamage { get; set; }

    /// <summary>
    /// Moves every LivingCaldron onto a random regular ball, one after another, then sets Mud.
    /// </summary>
    public IEnumerator ProcessLivingCaldrons() {
        var trapsInScene = PieceBehaviours.Where(x => x.ballType == Balls.LivingCaldron).ToList();
        if (trapsInScene.Any()) {
            GetCachedSelectPieces().clearAllSelections(false);

            for (int i = 0; i < trapsInScene.Count; i++) {
                yield return StartCoroutine(MoveCaldrons(trapsInScene, i));
            }
        }

        this.BoardState = BoardState.Mud;
    }

    /// <summary>
    /// Grows a copy of the chosen mud onto the first regular ball orthogonally next to it. The
    /// original mud stays in its own cell, and the new copy takes the neighbour's cell.
    /// </summary>
    private IEnumerator NewLama(List<PieceBehaviour> trapsInScene, int i)
    {
        IEnumerable<PieceBehaviour> inGameBalls = PieceBehaviours.Where(x => (int)x.ballType <= 6 && x.ballType != Balls.None);
        AudioController.Instance.Play(Resources.Load<AudioClip>("Audio/48 - Inimigo Cospe 1"), AudioController.SoundType.SoundEffect2D);
        if (inGameBalls.Count() > 0)
        {
            // Only the four orthogonal neighbours count, and the first match in list order is
            // used.
            PieceBehaviour moreLama = inGameBalls.FirstOrDefault(ballselect => (ballselect.X == trapsInScene[i].X + 1 && ballselect.Y == trapsInScene[i].Y) ||
                                                        (ballselect.X == trapsInScene[i].X - 1 && ballselect.Y == trapsInScene[i].Y) ||
                                                        (ballselect.X == trapsInScene[i].X && ballselect.Y == trapsInScene[i].Y + 1) ||
                                                        (ballselect.X == trapsInScene[i].X && ballselect.Y == trapsInScene[i].Y - 1));
            if (moreLama != null)
            {
                if (moreLama.ballType != Balls.Lama)
                {
                    // Setting the type to None removes the ball from every regular-ball filter
                    // while its replacement animates.
                    moreLama.ballType = Balls.None;
                    trapsInScene[i].GetComponent<SpriteRenderer>().sortingLayerName = "foreground";

                    var previousX = trapsInScene[i].X;
                    var previousY = trapsInScene[i].Y;

                    GameObject trapPrefab = pieces.First(x => x.name.ToLower().Contains("lama"));

                    // The new mud starts at the source mud's position and slides onto the
                    // neighbour.
                    Ball spawedTrap = ((GameObject)Instantiate(trapPrefab, trapsInScene[i].transform.position, Quaternion.identity)).GetComponent<Ball>();


                    spawedTrap.transform.parent = moreLama.transform.parent;

                    m_gameMatrix[moreLama.X, moreLama.Y].ball = spawedTrap;

                    m_gameMatrix[moreLama.X, moreLama.Y].Busy = true;

                    spawedTrap.OnPositionChange(moreLama.X, moreLama.Y);

                    spawedTrap.transform.localScale = new Vector3(.4f, .4f, 1f);
                    StartCoroutine(spawedTrap.transform.AnimScale(Vector3.one, .3f));
                    GetCachedSelectPieces().clearAllSelections(false);
                    yield return StartCoroutine(spawedTrap.transform.MoveWithEasing(moreLama.transform.position, .3f));

                    // The source mud's cell stays marked Busy, since the original mud remains
                    // there.
                    m_gameMatrix[previousX, previousY].Busy = true;
                    trapsInScene[i].GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                    GetCachedSelectPieces().clearAllSelections(false);
                    Destroy(moreLama.gameObject);
                }
            }
        }
    }
    /// <summary>
    /// Moves one cauldron onto a random regular ball and destroys that ball. Its old cell is marked
    /// not Busy, so the final refill fills it.
    /// </summary>
    private IEnumerator MoveCaldrons(List<PieceBehaviour> trapsInScene, int i) {
        IEnumerable<PieceBehaviour> inGameBalls = PieceBehaviours.Where(x => (int)x.ballType <= 6 && x.ballType != Balls.None);
        AudioController.Instance.Play(Resources.Load<AudioClip>("Audio/48 - Inimigo Cospe 1"), AudioController.SoundType.SoundEffect2D);
        var random = inGameBalls.OrderBy(x => Guid.NewGuid()).First();

        // Marking the ball as None keeps later selections in the same pass from picking it again.
        random.ballType = Balls.None;
       
        trapsInScene[i].GetComponent<SpriteRenderer>().sortingLayerName = "foreground";

        var previousX = trapsInScene[i].X;
        var previousY = trapsInScene[i].Y;

        // por conta do movimento da bola veneno, o sorting deve ser alterado para overlay, e depois de
        // completado o movimento voltar pro default

        m_gameMatrix[random.X, random.Y].ball = trapsInScene[i];

        m_gameMatrix[random.X, random.Y].Busy = true;

        trapsInScene[i].OnPositionChange(random.X, random.Y);

        trapsInScene[i].transform.localScale = new Vector3(.4f, .4f, 1f);
        StartCoroutine(trapsInScene[i].transform.AnimScale(Vector3.one, .3f));
        GetCachedSelectPieces().clearAllSelections(false);
        yield return StartCoroutine(trapsInScene[i].transform.MoveWithEasing(random.transform.position, .3f));

        // Freeing the old cell lets the next refill place a piece there.
        m_gameMatrix[previousX, previousY].Busy = false;

        trapsInScene[i].GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        GetCachedSelectPieces().clearAllSelections(false);
        Destroy(random.gameObject);
    }

    /// <summary>
    /// Drops each queued special over a top-row ball. The special flies from its hero's special
    /// position, prefers a ball of its own type and replaces it; afterwards the state goes to
    /// Cauldrons.
    /// </summary>
    IEnumerator ProcessSpecialsQueue(){
		GetCachedSelectPieces().clearAllSelections(false);
		while (m_specials.Count > 0) {
			string spec = m_specials.Dequeue ();
			// The special name is compared with lower-cased prefab names, so only lower-case names
			// can match.
			GameObject specialResource = pieces.First (x => x.name.ToLower ().Contains (spec));
			GameObject go = (GameObject)Instantiate (specialResource);
			AudioController.Instance.Play (Resources.Load<AudioClip> ("Audio/special_drop"), AudioController.SoundType.SoundEffect2D);
			var pieceBehaviour = go.GetComponent<PieceBehaviour> ();
			Balls heroTeam = Balls.None;
			// A converter belongs to the team of its converterType; any other special belongs to
			// the team of its own ballType.
			if(pieceBehaviour is ConverterBall){
				heroTeam = ((ConverterBall)pieceBehaviour).converterType;
			}else{
				heroTeam = pieceBehaviour.ballType;
			}
			// A special is only placed when one of the heroes belongs to its team.
			if(m_heroes.Any(x => x.ballType == heroTeam)){
				var heroPos = m_heroes.First(x => x.ballType == heroTeam);
				go.transform.position = new Vector3 (heroPos.specialPosition.position.x, heroPos.specialPosition.position.y, heroPos.specialPosition.position.z);
				var balls = new List<PieceBehaviour>();
				for (int j = 0; j < m_gameMatrix.GetLength(0); j++){
					int maxY = m_gameMatrix.GetLength(1)-1;
					// Candidates are top-row balls that are not converters or bombs and whose enum
					// value, which an enum's GetHashCode returns, is at most 6.
					if(m_gameMatrix[j,maxY].ball != null 
					   && !(m_gameMatrix[j,maxY].ball is ConverterBall) 
					   && !m_gameMatrix[j,maxY].ball.IsBomb
					   && m_gameMatrix[j,maxY].ball.ballType.GetHashCode() <= 6){
						balls.Add(m_gameMatrix[j,maxY].ball);
					}
				}

				PieceBehaviour selectedBall;
				// A ball of the special's own type is preferred; otherwise one candidate is chosen
				// at random.
				if(balls.Any(x => x.ballType == pieceBehaviour.ballType)){
					selectedBall = balls.First(x => x.ballType == pieceBehaviour.ballType);
				}else{
					int rand = UnityEngine.Random.Range(0, balls.Count);
					selectedBall = balls[rand];
				}

				go.transform.parent = selectedBall.transform.parent;

				// por conta do movimento do specail, o sorting deve ser alterado para overlay, e depois de
				// completado o movimento voltar pro default
				pieceBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "foreground";

				m_gameMatrix[selectedBall.X, selectedBall.Y].ball = pieceBehaviour;

				m_gameMatrix[selectedBall.X, selectedBall.Y].Busy = true;
			
				pieceBehaviour.OnPositionChange(selectedBall.X, selectedBall.Y);
				if(pieceBehaviour is Bomb) {
					((Bomb)pieceBehaviour).OnPositionChange(selectedBall.X, selectedBall.Y);
				}

				go.transform.localScale = new Vector3(.4f, .4f, 1f);
				StartCoroutine(go.transform.AnimScale(Vector3.one, .3f));
				yield return StartCoroutine (go.transform.MoveWithEasing (selectedBall.transform.position, .3f));

				pieceBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Default";

				// After landing, a bomb immediately evaluates its neighbours.
				if(pieceBehaviour is Bomb) {
					((Bomb)pieceBehaviour).CheckNeighbors();
				}

				Destroy(selectedBall.gameObject);
			}
		}
		this.BoardState = BoardState.Cauldrons;
	}

	/// <summary>
	/// Re-arms the idle match check and restarts its timer.
	/// </summary>
	public void EnableSuffleCheck()
	{
		m_shuffleCheck = true;
		m_time = 0;
	}

	/// <summary>
	/// Finds the SelectPieces instance on first use and reuses it afterwards.
	/// </summary>
	public SelectPieces GetCachedSelectPieces()
	{
		if (m_selectPieces == null)
			m_selectPieces = FindObjectOfType<SelectPieces> ();
		return m_selectPieces;
	}

	/// <summary>
	/// Calls CheckMatchs once MATCH_CHECK_DELAY seconds have accumulated, then starts counting
	/// again from zero.
	/// </summary>
	void CheckMatchsForShuffle()
	{
		m_time += Time.deltaTime;
		if (m_time >= Controller.MATCH_CHECK_DELAY)
		{
			m_shuffleCheck = false;
			m_time = 0;
			CheckMatchs();
		}
	}

	/// <summary>
	/// Re-applies each live piece's current grid coordinates.
	/// </summary>
	void Reposition()
	{
		var balls = PieceBehaviours;
		for (int i = 0; i < balls.Count; i++) {
			if (balls [i] != null && balls [i].gameObject != null)
				balls [i].OnPositionChange (balls [i].X, balls [i].Y);
		}
	}

	/// <summary>
	/// Picks a random normal ball prefab. Unfinished collect objectives bias the choice, and
	/// excluded balls are rolled again.
	/// </summary>
	GameObject SpawnRandomBall()
	{
        Balls randomBall = Balls.None;
        List<Objective> controlBall;
        // The loop repeats until a type that is not None and not excluded comes up;
        // Random.Range(1, 6) with integers yields 1 to 5.
        do
        {
            ObjectiveManager = FindObjectOfType<ObjectiveManager>();
            controlBall = ObjectiveManager.CurrentObjectives.Where(x => x.objectiveType == ObjectiveType.CollectBalls && !x.IsComplete).ToList();
		    if (controlBall.Count > 0)
            {
                randomBall = GetControlledBall(controlBall);
			}
            else
			    randomBall = (Balls)UnityEngine.Random.Range(1, 6);

            if (Manager.Instance.CurrentLevel.ExcludedBalls != null && Manager.Instance.CurrentLevel.ExcludedBalls.Count > 0 && Manager.Instance.CurrentLevel.ExcludedBalls.Contains(randomBall))
            {
                randomBall = Balls.None;
            }
        } while (randomBall == Balls.None);

		// Maps the chosen type to its prefab by name, with the talrodor prefab as the fallback.
		switch (randomBall) {
		case Balls.Talrodor: return pieces.First(x => x.name.Contains("talrodor"));
		case Balls.Animais: return pieces.First(x => x.name.Contains("animais"));
		case Balls.Meninas: return pieces.First(x => x.name.Contains("meninas"));
		case Balls.Torcedores: return pieces.First(x => x.name.Contains("torcedores"));
		case Balls.Pedaleiros: return pieces.First(x => x.name.Contains("peladeiros"));
		}
		return pieces.First(x => x.name.Contains("talrodor"));
	}

    /// <summary>
    /// Gives each unfinished objective, in order, a percentage chance of supplying its type. If
    /// none hits, it returns a random type that no objective asks for.
    /// </summary>
    Balls GetControlledBall(List<Objective> objs)
    {
        foreach (var o in objs)
        {
            var random = UnityEngine.Random.Range(0, 100);
            // The chance shrinks by 2 points for each extra objective. For example, with
            // DEFAULT_BALL_DROP at 30 and three objectives, each roll needs to land below 26.
            if (random < Controller.GAME_CONFIGURATION.DEFAULT_BALL_DROP - (objs.Count - 1) * 2)
                return o.ballType;
        }

        Balls ball = Balls.None;

        do
        {
            ball = (Balls)UnityEngine.Random.Range(1, 6);
        } while (objs.Any(x => x.ballType == ball));

        return ball;
    }

	/// <summary>
	/// Creates a new piece in the given grid cell (column, row). It resets the idle timer and marks
	/// the cell Busy.
	/// </summary>
	public void Spawn(Vector2 id)
	{
		m_time =0;
        GameObject go = null;
		// Bumping the seed changes the random state before every spawn.
		UnityEngine.Random.seed++;
		GameObject selectedBall = null;

		float probabilitys = UnityEngine.Random.Range (0f, 100f);
		// Keys or crystals can drop only once at most half of the level's moves are left. For
		// example, with a maximum of 20 moves, that starts at 10 moves left. The drop also needs a
		// roll under CRYSTAL_BALL_DROPS and fewer than MAX_CRYSTAL_DROPS crystals so far.
		if (ObjectiveManager.MovementsLeft <= Manager.Instance.CurrentLevel.MaxMovementQtt / 2f && probabilitys < Controller.GAME_CONFIGURATION.CRYSTAL_BALL_DROPS && m_crystalDroppeds < Controller.MAX_CRYSTAL_DROPS) {
			
			m_crystalDrop -= 5f;
			if (m_crystalDrop <= 0)
				m_crystalDrop = 1f;
			
			// A key replaces the crystal while fewer than MAX_KEY_DROP keys have dropped and the
			// stage is not owned; key drops do not add to the crystal count.
			if(m_keyDropped < Controller.MAX_KEY_DROP && Manager.Instance.PlayerInformation.StageData.First(x => x.ID == Manager.Instance.CurrentLevel.ID).Status != StageStatus.owned)
            {
                m_keyDropped++;
                GameSoundManager.PlayDefaultSound(GameSceneSounds.KeyDropped);
                selectedBall = pieces.First(x => x.name.Contains("key"));
            }
            else
            {
                m_crystalDroppeds++;
                GameSoundManager.PlayDefaultSound(GameSceneSounds.CrystalDropped);
                selectedBall = pieces.First(x => x.name.Contains("crystal"));
            }
		} 
		else
			selectedBall = SpawnRandomBall();

		go = (GameObject)Instantiate(selectedBall);

		m_gameMatrix[(int)id.x, (int)id.y].Busy = true;
		go.transform.parent = this.transform;
		go.transform.position = m_gameMatrix [(int)id.x, (int)id.y].Position;
		go.GetComponent<PieceBehaviour> ().OnPositionChange ((int)id.x, (int)id.y);
		// The piece gets its grid coordinates and is then initialised with its cell and target
		// position.
		go.GetComponent<PieceBehaviour> ().Initial ((int)id.x, (int)id.y, m_gameMatrix [(int)id.x, (int)id.y].Position);
	}

    /// <summary>
    /// Looks for any move the player can make. When it finds one, it may bounce the pieces involved
    /// as a hint and returns. When it finds none, it shuffles the board.
    /// </summary>
    public void CheckMatchs()
    {
        if (this.BoardState != BoardState.AwaitingPlayer)
            return;

        // The counter goes up on every check, and a hint bounce resets it to zero.
        m_bounceTimes++;

		//Converter check:
		for (int i = 0; i < PieceBehaviours.Count; i++) {
			// A converter with a neighbour of its converterType counts as an available move.
			if(PieceBehaviours[i] is ConverterBall && PieceBehaviours[i].Neighbors.Count > 0)
			{
			    for (int j = 0; j < PieceBehaviours[i].Neighbors.Count; j++)
			    {
                    if (PieceBehaviours[i].Neighbors[j].ballType == 
					    ((ConverterBall)PieceBehaviours[i]).converterType)
				    {
					    var balls = new List<PieceBehaviour>(){PieceBehaviours[i], PieceBehaviours[i].Neighbors[j]};
					    if (m_bounceTimes >= Controller.BOUNCE_CHECK_DELAY)
					    {
					        m_bounceTimes = 0;
					        StartCoroutine(BounceBalls(balls));
					    }

					    return;
				    }
                }
			}
		}

        // Only regular balls are scanned, and ConverterBall, DynamiteBall and Ball instances are
        // skipped.
        IEnumerable<PieceBehaviour> ballsInGame = PieceBehaviours.Where(x => (int)x.ballType <= 6 && x.ballType != Balls.None);
        for (int i = 0; i < ballsInGame.Count(); i++)
	    {
	        var ball = ballsInGame.ElementAt(i);

	        if (ball is ConverterBall || ball is DynamiteBall || ball is Ball)
	            continue;

	        ball.CheckNeighbors();

            // A bomb counts as a move when it has at least two close neighbours; any other ball
            // needs at least two neighbours.
            if (ball is Bomb) { 
                ((Bomb)ball).CheckCloseNeiboards();
                var qttNeigh = ((Bomb)ball).CloseNeighbors.Count;
                if(qttNeigh >= 2) {
                    if (m_bounceTimes >= Controller.BOUNCE_CHECK_DELAY) {
                        m_bounceTimes = 0;
                        StartCoroutine(BounceBalls(((Bomb)ball).CloseNeighbors));
                    }
                    return;
	        }
	        } else { 
	        if (ball.Neighbors.Count >= 2)
	        {
	            if (m_bounceTimes >= Controller.BOUNCE_CHECK_DELAY)
	            {
	                m_bounceTimes = 0;
	                StartCoroutine(BounceBalls(ball.Neighbors));
	            }

	            return;
	        }
	    }
		}

        // Reached only when no move was found: the board shows the shuffle label, and the regular
        // balls are shuffled.
        this.BoardState = BoardState.Shuffling;
        NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>("Game/lblShuffle"));
		ShuffleMatrix (ballsInGame.ToList());
	}

	/// <summary>
	/// True when some ball type has three or more pieces in the list.
	/// </summary>
	bool CheckPairOfBalls(List<PieceBehaviour> balls)
	{
		return balls.GroupBy(x => x.ballType).Any(x => x.Count() > 2);
	}

	void ShuffleMatrix(List<PieceBehaviour> balls)
	{
        m_time = 0;

        StartCoroutine(ChangeBallsPosition(balls));
	}

    /// <summary>
    /// Plays each ball's break effect, then swaps every ball with a randomly chosen one, which may
    /// be itself, both on screen and in grid coordinates. It then returns to AwaitingPlayer.
    /// </summary>
    IEnumerator ChangeBallsPosition(List<PieceBehaviour> balls)
    {
        foreach (var item in balls)
        {
            item.BreakEffect();
        }
        yield return new WaitForSeconds(0.2f);

        foreach (var pieceA in balls)
        {
            var pieceB = balls[UnityEngine.Random.Range(0, balls.Count)];

            Vector3 a = pieceA.transform.position, b = pieceB.transform.position;
            StartCoroutine(pieceA.transform.Move(b, 0.2f));
            StartCoroutine(pieceB.transform.Move(a, 0.2f));

            // The swap of grid coordinates happens immediately, while the on-screen moves are
            // still animating.
            ChangePosition(pieceB, pieceA);
          
        }

        this.BoardState = BoardState.AwaitingPlayer;
        m_time = 0;
        yield return new WaitForSeconds(1.1f);
	}

    /// <summary>
    /// Exchanges the grid coordinates of two pieces and restarts the idle timer.
    /// </summary>
    void ChangePosition(PieceBehaviour randomBall, PieceBehaviour otherBall)
    {
        var x = randomBall.X;
        var y = randomBall.Y;

        randomBall.OnPositionChange(otherBall.X, otherBall.Y);
        otherBall.OnPositionChange(x, y);

        m_time = 0;
    }

	/// <summary>
	/// Bounces each listed piece in turn, half a second apart.
	/// </summary>
	IEnumerator BounceBalls(List<PieceBehaviour> list)
	{
		for (int i = 0; i < list.Count; i++) {
			list[i].Bounce();
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Barriers in the four orthogonal neighbour cells; &amp;&amp; binds tighter than ||, so each
	/// clause tests one cell.
	/// </summary>
	public List<Barrier> GetNeighborBarriers(int x, int y)
	{
		return Barriers.Where(b => b.X == x - 1 && b.Y == y || b.X == x + 1 && b.Y == y || b.X == x && b.Y == y - 1 || b.X == x && b.Y == y + 1).ToList();
	}

	/// <summary>
	/// The barrier in exactly this cell, or null when there is none.
	/// </summary>
	public Barrier GetOwnBarrier(int x, int y)
	{
		return Barriers.FirstOrDefault (b => b.X == x && b.Y == y);
	}

	/// <summary>
	/// For a straight step, the move is blocked by a wall on the leaving side of the source cell or
	/// on the entering side of the target cell.
	/// </summary>
	public bool HasBarriersInPath(int fromPieceX, int fromPieceY, int toPieceX, int toPieceY)
	{
		Barrier fromBarrier = instance.GetOwnBarrier (fromPieceX, fromPieceY);
		Barrier toBarrier = instance.GetOwnBarrier (toPieceX, toPieceY);

		//Right/Left
		if (toPieceX > fromPieceX && toPieceY == fromPieceY) {
			if (fromBarrier && fromBarrier.HasBarrier (BarrierType.Right))
				return true;
			if (toBarrier && toBarrier.HasBarrier (BarrierType.Left))
				return true;
			return false;
		} else if (toPieceX < fromPieceX && toPieceY == fromPieceY) {
			if (fromBarrier && fromBarrier.HasBarrier (BarrierType.Left))
				return true;
			if (toBarrier && toBarrier.HasBarrier (BarrierType.Right))
				return true;
			return false;
		} 
		//Top/down
		if (toPieceY < fromPieceY && toPieceX == fromPieceX) {
			if (fromBarrier && fromBarrier.HasBarrier (BarrierType.Down))
				return true;
			if (toBarrier && toBarrier.HasBarrier (BarrierType.Top))
				return true;
			return false;
		} else if (toPieceY > fromPieceY && toPieceX == fromPieceX) {
			if (fromBarrier && fromBarrier.HasBarrier (BarrierType.Top))
				return true;
			if (toBarrier && toBarrier.HasBarrier (BarrierType.Down))
				return true;
			return false;
		}

		// A diagonal step is split into its two L-shaped routes. The vertical legs run at the
		// source and target columns, and the horizontal legs run at the source and target rows.
		List<bool> verticalBarriers = new List<bool> ();
		List<bool> horizontalBarriers = new List<bool> ();
		verticalBarriers.Add (HasBarriersInPath (fromPieceX, fromPieceY, fromPieceX, toPieceY));
		verticalBarriers.Add (HasBarriersInPath (toPieceX, fromPieceY, toPieceX, toPieceY));
		horizontalBarriers.Add (HasBarriersInPath (fromPieceX, fromPieceY, toPieceX, fromPieceY));
		horizontalBarriers.Add (HasBarriersInPath (fromPieceX, toPieceY, toPieceX, toPieceY));
		// Both legs of the same kind blocked cuts both routes, so the move is blocked. Fewer than
		// two blocked legs leaves a route open, so it is not.
		if (verticalBarriers.Count (o => o == true) > 1 || horizontalBarriers.Count (o => o == true) > 1) {
			return true;
		} else if (verticalBarriers.Count (o => o == true) + horizontalBarriers.Count (o => o == true) < 2) { 
			return false;
		}
		// With exactly one blocked vertical leg and one blocked horizontal leg, the step is
		// blocked only if both walls are at the source or both are at the target. A split pair
		// leaves one route open.
		if (fromPieceX < toPieceX) {
			if (HasBarriersInPath (fromPieceX, fromPieceY, fromPieceX, toPieceY) && HasBarriersInPath (fromPieceX, fromPieceY, toPieceX, fromPieceY))
				return true;
			if (HasBarriersInPath (toPieceX, fromPieceY, toPieceX, toPieceY) && HasBarriersInPath (fromPieceX, toPieceY, toPieceX, toPieceY))
				return true;
		} 
		if (fromPieceX > toPieceX) {
			if (HasBarriersInPath (fromPieceX, fromPieceY, toPieceX, fromPieceY) && HasBarriersInPath (fromPieceX, fromPieceY, fromPieceX, toPieceY))
				return true;
			if (HasBarriersInPath (toPieceX, fromPieceY, toPieceX, toPieceY) && HasBarriersInPath (fromPieceX, toPieceY, toPieceX, toPieceY))
				return true;
		} 
		return false;
	}

	/// <summary>
	/// A hit on a cell damages the adjacent blocks that no wall shields, hits the neighbouring
	/// barriers, and then damages the barrier in the cell itself.
	/// </summary>
	public void HitBlock(int x, int y)
	{
		var neighbors = GetNeighborBlocks(x, y);

		var neighborBarriers = GetNeighborBarriers(x, y);

		var hitSourceBarrier = GetOwnBarrier(x,y);

		foreach (var neighbor in neighbors) {
			HitNeighborBlocks (neighbor, neighborBarriers, hitSourceBarrier, x, y);
		}

		foreach (var item in neighborBarriers) {
			item.TakeNeighborHit (x, y);
		}

		if(hitSourceBarrier)
			hitSourceBarrier.TakeOwnDamage ();
	}

	void HitNeighborBlocks(Blocks blockToHit, List<Barrier> neighborBarriers, Barrier hitSourceBarrier, int x, int y)
	{
		// With no walls around at all, every adjacent block takes damage directly.
		if (!neighborBarriers.Any () && !hitSourceBarrier) {
			blockToHit.ApplyDamage ();
			return;
		}

		LeftBlockDamage (blockToHit, neighborBarriers, hitSourceBarrier, x, y);
		RightBlockDamage (blockToHit, neighborBarriers, hitSourceBarrier, x, y);
		TopNeighborBlockDamage (blockToHit, neighborBarriers, hitSourceBarrier, x, y);
		DownBlockDamage (blockToHit, neighborBarriers, hitSourceBarrier, x, y);
	}

	/// <summary>
	/// Damages the block above unless the source cell has a Top wall or the barrier above has a
	/// Down wall; the other three direction methods mirror this rule.
	/// </summary>
	void TopNeighborBlockDamage(Blocks blockToHit, List<Barrier> neighborBarriers, Barrier hitSourceBarrier, int x, int y)
	{
		if (hitSourceBarrier && hitSourceBarrier.HasBarrier (BarrierType.Top))
			return;

		if (blockToHit.Y == y + 1 && !neighborBarriers.Any(c => c.HasBarrier(BarrierType.Down) && c.Y == y + 1))
			blockToHit.ApplyDamage();
	}

	void DownBlockDamage(Blocks blockToHit, List<Barrier> neighborBarriers, Barrier hitSourceBarrier, int x, int y)
	{
		if (hitSourceBarrier && hitSourceBarrier.HasBarrier (BarrierType.Down))
			return;

		if (blockToHit.Y == y - 1 && !neighborBarriers.Any(c => c.HasBarrier(BarrierType.Top) && c.Y == y - 1))
			blockToHit.ApplyDamage();
	}

	void RightBlockDamage(Blocks blockToHit, List<Barrier> neighborBarriers, Barrier hitSourceBarrier, int x, int y)
	{
		if (hitSourceBarrier && hitSourceBarrier.HasBarrier (BarrierType.Right))
			return;

		if (blockToHit.X == x + 1 && !neighborBarriers.Any(c => c.HasBarrier(BarrierType.Left) && c.X == x + 1))
			blockToHit.ApplyDamage();
	}

	void LeftBlockDamage(Blocks blockToHit, List<Barrier> neighborBarriers, Barrier hitSourceBarrier, int x, int y)
	{
		if (hitSourceBarrier && hitSourceBarrier.HasBarrier (BarrierType.Left))
			return;

		if (blockToHit.X == x - 1 && !neighborBarriers.Any(c => c.HasBarrier(BarrierType.Right) && c.X == x - 1))
			blockToHit.ApplyDamage();
	}

	/// <summary>
	/// Blocks in the four orthogonal neighbour cells.
	/// </summary>
	List<Blocks> GetNeighborBlocks(int x, int y)
	{
		return Blocks.Where(b => b.X == x - 1 && b.Y == y || b.X == x + 1 && b.Y == y || 
				b.X == x && b.Y == y - 1 || b.X == x && b.Y == y + 1).ToList();
	}

	/// <summary>
	/// Queued specials are placed during the next Specials step of the turn.
	/// </summary>
	public void AddSpecialToQueue (String name)
	{
		m_specials.Enqueue (name);
	}

	/// <summary>
	/// Returns true only when no piece of type Lama is on the board.
	/// </summary>
	public bool checkContainsTrap()
	{
		return !PieceBehaviours.Any (x => x.ballType == Balls.Lama);
	}

	/// <summary>
	/// Queued traps are placed during the next Traps step, matched against prefab names
	/// case-insensitively.
	/// </summary>
	public void AddTrapsToQueue (String name)
	{
		m_traps.Enqueue (name);
	}

	/// <summary>
	/// In test mode, shows the current BoardState in a box at the top-left corner.
	/// </summary>
	void OnGUI()
	{
		if (Manager.Instance.m_isTest)
		{
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.Box (new Rect(0, 0, 200, 100), string.Empty);
			GUI.color = Color.white;
			GUI.Label (new Rect (0, 0, 200, 100), "BoardState: " + BoardState);
			GUI.color = Color.white;
		}
	}

	#endregion
}
