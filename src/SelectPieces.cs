/*
 * Turns mouse drags over board pieces into a chain of same-type pieces and, on release, sends a
 * long enough chain to the matching hero. Update opens a selection on mouse down and closes it on
 * mouse up while the board awaits the player, and OnSelectPiece, called per touched piece, grows
 * or shrinks the chain. On release the chain is either cancelled or processed: blocks are hit,
 * bomb and dynamite neighbors are gathered, and ShootBalls sends the balls off. Pieces report back
 * through BallOnHero and MovementCompleted, whose counts against m_target start the hero's attack
 * or return the board to FallingBalls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SelectPieces : MonoBehaviour {

	/// <summary>
	/// The chain in selection order: index 0 picks the alpha ring and the damage preview type, and
	/// the last entry picks the hero. A new list replaces it on each clear.
	/// </summary>
	private List<PieceBehaviour> m_selectedPieces;

	private DamageManager m_damageManager;
	private GameHudManager m_hudManager;

	private List<Hero> m_heroes;
	/// <summary>
	/// Ball types fed to Formulas.HeroDamage, one per chained piece and one per blasted neighbor;
	/// replaced by an empty list when a round ends.
	/// </summary>
	private List<Balls> m_ballsToDamage = new List<Balls>();

	/// <summary>
	/// m_count counts MovementCompleted calls, and m_target is the number of balls expected to fly,
	/// which ShootBalls sets to the unlocked ones.
	/// </summary>
	private int m_count;
	private int m_target;
	private ObjectiveManager m_objectiveManager;
	/// <summary>
	/// Whether an enemy was alive when the chain was processed; without one, balls reaching the
	/// hero start no attack.
	/// </summary>
	private bool m_hasEnemy;
	private GameSoundManager m_gameSoundManager;
	/// <summary>
	/// Balls that have reached the hero so far this round; reset to zero once the attack starts.
	/// </summary>
	private int m_ballOnHero;

	public bool IsLastBall { get; private set; }
	public bool IsSelecting { get; set; }

	private Hero m_selectedHero;
	[SerializeField]
	private RingAlpha[] m_alphaRings;

	/// <summary>
	/// m_totalBalls is the chain plus any blasted neighbors, and m_netBalls counts the locked ones
	/// among them, so equal values mean no ball could fly.
	/// </summary>
	private int m_totalBalls;
	private int m_netBalls;

	public int BallSelected { get { return m_selectedPieces.Count; } }

	// Use this for initialization
	void Start () {
		m_heroes = new List<Hero>();
		// Only heroes flagged InGameHero take part; the empty list above is replaced at once.
		m_heroes = FindObjectsOfType<Hero>().Where(x => x.InGameHero).ToList();

		m_selectedPieces = new List<PieceBehaviour>();
		m_damageManager = FindObjectOfType<DamageManager>();
		m_hudManager = FindObjectOfType<GameHudManager>();
		m_objectiveManager = FindObjectOfType<ObjectiveManager>();
		m_gameSoundManager = FindObjectOfType<GameSoundManager>();

		m_gameSoundManager.PlayDefaultSound(GameSceneSounds.BackgroundMusic);
		m_gameSoundManager.PlayDefaultSound(GameSceneSounds.EnterScene);

		// Copies the level's move limit into the shared Controller value before play starts.
		Controller.TOTAL_MOVES = Manager.Instance.CurrentLevel.MaxMovementQtt;
	}

	void Update()
	{
		// All input is ignored while the board is in any other state, such as processing or
		// falling balls.
		if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
			return;

		if (Input.GetMouseButtonDown(0) && BoardManager.instance.BoardState == BoardState.AwaitingPlayer)
		{
			IsSelecting = true;
		}
		else if(BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
		{
			IsSelecting = false;
			clearAllSelections(false);
		}

		// Release ends the drag; the chain is validated first so clearAllSelections can tell each
		// piece whether it was consumed.
		if (Input.GetMouseButtonUp(0) && IsSelecting)
		{
			IsSelecting = false;
			bool isValid = CheckValidSelection();
			clearAllSelections(isValid);
		}
	}

	/// <summary>
	/// A chain shorter than Controller.MIN_MATCH_NUMBER is cancelled and returns false. A long
	/// enough one consumes a move, scores the round with a flag for any bomb in it, and returns the
	/// result of ProcessSelectedBalls.
	/// </summary>
	private bool CheckValidSelection()
	{
		if (m_selectedPieces.Count >= Controller.MIN_MATCH_NUMBER)
		{
			// The tutorial, when one exists, is told a valid move was made.
			if (TutorialManager.instance != null)
				TutorialManager.instance.OnPlayerAction();

			m_objectiveManager.ConsumeMoviment();
			Hero hero = m_heroes.FirstOrDefault(x => x.ballType == m_selectedPieces[0].ballType);
			bool hasBombBall = m_selectedPieces.Any(x => x.IsBomb);
			RoundScore(hasBombBall);

			var lastPiece = m_selectedPieces[m_selectedPieces.Count - 1];
			Balls ballType = m_selectedPieces[m_selectedPieces.Count - 1].ballType == Balls.Conversor ?
												lastPiece.GetComponent<ConverterBall>().converterType : m_selectedPieces[m_selectedPieces.Count - 1].ballType;

			return ProcessSelectedBalls();
		}
		else
		{
			CancelBallSelection();
			return false;
		}
	}

	/// <summary>
	/// Each chained bomb is swapped back with the piece now at the chain index it held when first
	/// selected. Then the hero matching the last piece (a converter counts as its converterType)
	/// plays its sound and Cancel animation, the first piece's ring dims, and every hero's special
	/// indicator hides.
	/// </summary>
	private void CancelBallSelection()
	{
		if (m_selectedPieces.Count > 0)
		{
			foreach (var piece in m_selectedPieces)
			{
				if(piece.IsBomb)
				{
					Debug.Log("CANCEL INITIAL: " + ((Bomb)piece).InitialIndex);
					StartCoroutine(Swap(m_selectedPieces[((Bomb)piece).InitialIndex], piece));
				}
			}

			PieceBehaviour lastPiece = m_selectedPieces[m_selectedPieces.Count - 1];
			Balls ballType = m_selectedPieces[m_selectedPieces.Count - 1].ballType == Balls.Conversor ?
									lastPiece.GetComponent<ConverterBall>().converterType  : m_selectedPieces[m_selectedPieces.Count - 1].ballType;

			if(m_heroes.Any(x => x.ballType == ballType))
			{
				Hero hero = m_heroes.FirstOrDefault(x => x.ballType == ballType);
				m_gameSoundManager.PlayHeroAttack(hero);
			}

			m_alphaRings.First(x => x.ballType == m_selectedPieces[0].ballType).AlphaDown();
			Hero cancelled = m_heroes.FirstOrDefault(x => x.ballType == ballType);
			if(cancelled)
				cancelled.ExecuteAnimation(HeroesAnimation.Cancel);
			m_heroes.ForEach(x => x.HideSpecialIndicator());
		}
	}

	/// <summary>
	/// Scores with the chain length, the hero damage for the first piece's type alone, and whether
	/// a bomb was present.
	/// </summary>
	private void RoundScore(bool hasBomb)
	{
		PieceBehaviour x = m_selectedPieces[0];

		List<Balls> ballsToDamage = new List<Balls>();
		ballsToDamage.Add(x.ballType);

		if(x == null || m_selectedPieces == null || ballsToDamage == null)
			return;

		Formulas.Instance.RoundScore(m_selectedPieces.Count, Formulas.Instance.HeroDamage(ballsToDamage), hasBomb);
	}

	/// <summary>
	/// Switching to ProcessingPlayerBalls stops Update from taking input; the hero is picked by the
	/// last piece's type, with a converter standing for its converterType.
	/// </summary>
	private bool ProcessSelectedBalls()
	{
		BoardManager.instance.BoardState = BoardState.ProcessingPlayerBalls;
		PieceBehaviour lastPiece = m_selectedPieces[m_selectedPieces.Count - 1];
		Balls ballType = m_selectedPieces[m_selectedPieces.Count - 1].ballType == Balls.Conversor ?
									lastPiece.GetComponent<ConverterBall>().converterType : m_selectedPieces[m_selectedPieces.Count - 1].ballType;

		Hero hero = m_heroes.FirstOrDefault(x => x.ballType == ballType);

		List<PieceBehaviour> heroBalls = new List<PieceBehaviour>();

		// Each chained piece hits its block and adds its type to the damage list; a bomb or
		// dynamite also pulls its unselected neighbors into heroBalls before the piece itself is
		// added.
		foreach (PieceBehaviour p in m_selectedPieces)
		{
			BoardManager.instance.HitBlock(p.X, p.Y);
			m_ballsToDamage.Add(p.ballType);

			if(p == null) 
			{
				return false;
			}

			Bomb bomb = p.GetComponent<Bomb>();
			DynamiteBall dynamite = p.GetComponent<DynamiteBall>();

			if(bomb) 
			{
				CheckSpecialNeighbors(hero, bomb, ref heroBalls);
			}
			else if(dynamite)
			{
				CheckSpecialNeighbors(hero, dynamite, ref heroBalls);
			}

			heroBalls.Add(p);
		}

		// The total goes to the damage manager, while each ball carries an even share by integer
		// division, e.g. 10 damage over 4 types gives 2 per ball.
		int damageBall = Formulas.Instance.HeroDamage(m_ballsToDamage);
		int individualDamage = damageBall / m_ballsToDamage.Count;
		m_damageManager.DamageDiff(damageBall);

		m_target = heroBalls.Count;

		// StartCoroutine runs ShootBalls up to its first yield at once. ShootBalls resets m_target
		// and counts only unlocked balls, but may yield after the first, so the combo counts them here.
		StartCoroutine(ShootBalls(hero, heroBalls, individualDamage));

		m_selectedHero = hero;

		if (m_damageManager.HasEnemeyAlive())
		{
			m_hasEnemy = true;
		}
		else
		{
			m_hasEnemy = false;
		}

		// The combo counts only unlocked balls, the same ones ShootBalls sends to the hero.
		ComboMessages.Instance.EnableCombo(heroBalls.Count(x => !x.Locked));

		return true;
	}

	/// <summary>
	/// Each unlocked ball breaks its tile, adds one to m_target and flies to the hero with its list
	/// index and the per-ball damage; when the hero is not the active one and an enemy lives, balls
	/// leave 0.05 seconds apart. A locked ball instead deals one damage to the NetLocker on its
	/// cell.
	/// </summary>
	private IEnumerator ShootBalls(Hero hero, List<PieceBehaviour> ballsToShoot, int partialDamage)
	{
		IsLastBall = false;

		m_target = 0;
		m_count = 0;
		m_totalBalls = ballsToShoot.Count;

		List<NetLocker> netLockers = FindObjectsOfType<NetLocker>().ToList();
		bool allLocked = ballsToShoot.All(x => x.Locked);

		m_netBalls = 0;

		foreach(PieceBehaviour item in ballsToShoot)
		{
			if(!item.Locked)
			{
				m_target++;
				item.BreakTile();
				item.MoveToHero(hero.transform, partialDamage, ballsToShoot.IndexOf(item), m_damageManager.HasEnemeyAlive(), hero.GetComponent<HeroesByLevel>().ActiveHero);

				if(!hero.GetComponent<HeroesByLevel>().ActiveHero && m_damageManager.HasEnemeyAlive())
					yield return new WaitForSeconds(0.05f);
			}
			else
			{
				m_netBalls++;

				if(netLockers.Count > 0)
				{
					// SingleOrDefault expects at most one net per cell and throws if two match.
					NetLocker localNet = netLockers.SingleOrDefault(x => x.X == item.X && x.Y == item.Y);
					if(localNet)
					{
						localNet.TakeDamage(1);

						// When every ball is locked none flies, so the hero cancels, the board
						// goes straight to FallingBalls and the damage list is emptied.
						if(m_netBalls == m_totalBalls)
						{
							if(allLocked)
							{
								hero.ExecuteAnimation(HeroesAnimation.Cancel);
								// locked ball cancel ball selecion by hero
								BoardManager.instance.BoardState = BoardState.FallingBalls;
								m_ballsToDamage = new List<Balls>();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays an explosion and, for a bomb, refreshes its neighbor list. Every non-null neighbor
	/// outside the chain then hits its block, breaks its tile and joins ballToMove, while the
	/// exploding piece's type, not the neighbor's, is added to m_ballsToDamage.
	/// </summary>
	private void CheckSpecialNeighbors(Hero hero, PieceBehaviour x, ref List<PieceBehaviour> ballToMove, bool lastCheck = false)
	{
		GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.Explosion);
		if(x.IsBomb) {
			((Bomb)x).ReCheckNeighbors();
		}

		for(int i=0; i<x.Neighbors.Count; i++)
		{
			if(x.Neighbors[i] == null)
				continue;

			if(!m_selectedPieces.Contains(x.Neighbors[i]))
			{
				// A dynamite neighbor blasts its own neighbors once, with lastCheck set so
				// dynamite found from there does not recurse further.
				if(x.Neighbors[i].ballType == Balls.Dynamite && !lastCheck)
				{
					CheckSpecialNeighbors(hero, x.Neighbors[i], ref ballToMove, true);
				}

				BoardManager.instance.HitBlock(x.Neighbors[i].X, x.Neighbors[i].Y);
				x.Neighbors[i].BreakTile();
				m_ballsToDamage.Add(x.ballType);
				ballToMove.Add(x.Neighbors[i]);

				// A bomb neighbor also blasts, skipping the exploding piece itself by instance id;
				// bombs keep lastCheck false, so a row of bombs keeps recursing.
				if(x.Neighbors[i].IsBomb && x.Neighbors[i].transform.GetInstanceID() != x.transform.GetInstanceID()) {
					CheckSpecialNeighbors(hero, x.Neighbors[i], ref ballToMove);
				}
			}
		}
	}

	/// <summary>
	/// Dims every alpha ring and hides every hero's special indicator.
	/// </summary>
	public void HideIndicators() 
	{
		foreach(var a in m_alphaRings) {
			a.AlphaDown();
		}

		foreach(Hero h in m_heroes) {
			h.HideSpecialIndicator();
		}
	}

	/// <summary>
	/// Hides the enemy damage preview, broadcasts EnableByType to the children, tells each chained
	/// piece whether it was consumed, and starts an empty chain.
	/// </summary>
	public void clearAllSelections(bool isValid)
	{
		if(m_damageManager.HasEnemeyAlive()) {
			m_damageManager.HideDamage();
		}

		BroadcastMessage("EnableByType", SendMessageOptions.DontRequireReceiver);

		foreach(PieceBehaviour p in m_selectedPieces)
		{
			p.DisableLineRender();
			p.UnmakeSelection(isValid);
		}

		m_selectedPieces = new List<PieceBehaviour>();
	}

	/// <summary>
	/// Returns false when a piece cannot join: a converter cannot start a chain, and a piece more
	/// than 2 units from the last one or behind a barrier is refused. Otherwise it returns true,
	/// also when not selecting. Types are compared after mapping converters to their converterType.
	/// </summary>
	public bool OnSelectPiece(PieceBehaviour p)
	{
		if(!IsSelecting)
			return true;

		Balls ballType = p.ballType == Balls.Conversor ? p.GetComponent<ConverterBall>().converterType : p.ballType;

		BroadcastMessage("HideByType", ballType, SendMessageOptions.DontRequireReceiver);

		// No have any selection on array start the match
		if(m_selectedPieces.Count == 0)
		{
			if(p is ConverterBall)
			{
				return false;
			}

			// A bomb that starts the chain records index 0 as its original place.
			if(p.IsBomb)
				((Bomb)p).InitialIndex = 0;

			if(m_heroes.Any(x => x.ballType == ballType))
			{
				m_heroes.FirstOrDefault(x => x.ballType == ballType).ExecuteAnimation(HeroesAnimation.Preparation);
			}

			m_selectedPieces.Add(p);
			p.MakeSelection();

			m_gameSoundManager.PlaySelectionSound(0);

			// The first piece raises the alpha ring for its own ballType.
			m_alphaRings.First(x => x.ballType == p.ballType).AlphaUp();
		}
		else
		{
			// if already selected
			int index = m_selectedPieces.IndexOf(p);
			p.Bounce();

			// Touching the second-to-last piece drops the last one, so dragging back one step
			// undoes it; touching any other chained piece only refreshes the hero's special count.
			if(p.IsSelected)
			{
				if(index == m_selectedPieces.Count - 2)
				{
					CheckSpecialTypesUnSelection(p);
					m_selectedPieces[index + 1].DisableLineRender();
					m_selectedPieces[index + 1].UnmakeSelection(false);
					m_selectedPieces[index].DisableLineRender();

					m_selectedPieces.RemoveAt(index + 1);

					if(m_damageManager.HasEnemeyAlive()) {
						List<Balls> bodyTypes = new List<Balls>();
						foreach(PieceBehaviour s in m_selectedPieces) {
							bodyTypes.Add(s.ballType);
						}
						// The enemy preview receives the chain length only once it is long enough
						// to count; shorter chains report 0.
						if(m_selectedPieces.Count >= Controller.MIN_MATCH_NUMBER) {
							m_damageManager.UpdateEnemyStatus(m_selectedPieces.Count, m_selectedPieces[0].ballType, bodyTypes);
						} else {
							m_damageManager.UpdateEnemyStatus(0, m_selectedPieces[0].ballType, bodyTypes);
						}
					}
				}

				if(m_heroes.Any(x => x.ballType == ballType))
				{
					m_heroes.FirstOrDefault(x => x.ballType == ballType).UpdateSpecial(m_selectedPieces.Count);
				}

				return true;
			}

			// A new piece within range and of the same type is appended and linked by a line. A
			// different type within range adds nothing, yet the hero, sounds and preview still
			// update below.
			PieceBehaviour previousFigure = m_selectedPieces[m_selectedPieces.Count - 1];

			if(previousFigure == null)
				return true;

			// Records the index the bomb takes if appended, which a cancel later uses to swap it
			// back.
			if(p.IsBomb)
				((Bomb)p).InitialIndex = m_selectedPieces.Count;

			if(	Vector3.Distance(previousFigure.transform.position, p.transform.position) <= 2f 
							&& !BoardManager.instance.HasBarriersInPath(previousFigure.X, previousFigure.Y, p.X, p.Y))
			{
				Balls previousBallType = previousFigure.ballType == Balls.Conversor ?
											previousFigure.GetComponent<ConverterBall>().converterType : previousFigure.ballType;
				if(previousBallType == ballType)
				{
					previousFigure.EnableLineRender(p.transform.position);
					m_selectedPieces.Add(p);
					p.MakeSelection();
					CheckSpecialTypesSelection(p, previousFigure);
				}
			} else {
				return false;
			}

			if(m_heroes.Any(x => x.ballType == ballType))
			{
				m_heroes.FirstOrDefault(x => x.ballType == ballType).UpdateSpecial(m_selectedPieces.Count);
			}

			// Every third piece plays Select3 and the others play a selection sound keyed by chain
			// length, e.g. length 4 plays sound 4 and length 6 plays Select3.
			if(m_selectedPieces.Count % 3 == 0) {
				m_gameSoundManager.PlayDefaultSound(GameSceneSounds.Select3);
			} else {
				m_gameSoundManager.PlaySelectionSound(m_selectedPieces.Count);
			}

			if(m_damageManager.HasEnemeyAlive())
			{
				List<Balls> bodyTypes = new List<Balls>();
				foreach(PieceBehaviour s in m_selectedPieces) {
					bodyTypes.Add(s.ballType);
				}
				if(m_selectedPieces.Count >= Controller.MIN_MATCH_NUMBER) {
					m_damageManager.UpdateEnemyStatus(m_selectedPieces.Count, m_selectedPieces[0].ballType, bodyTypes);
				} else {
					m_damageManager.UpdateEnemyStatus(0, m_selectedPieces[0].ballType, bodyTypes);
				}
			}

			foreach(PieceBehaviour s in m_selectedPieces) {
				s.SelectedAction();
			}
		}

		return true;
	}

	/// <summary>
	/// Waits one frame, plays the hero's attack, starts each MoveableBall's MoveToEnemy 0.08
	/// seconds apart, then empties the damage list.
	/// </summary>
	private IEnumerator HeroHit(Hero hero)
	{
		yield return null;
		hero.ExecuteAnimation(HeroesAnimation.Attack);

		var moveableBalls = FindObjectsOfType<MoveableBall>();

		foreach (var item in moveableBalls)
		{
			StartCoroutine(item.MoveToEnemy());
			yield return new WaitForSeconds(0.08f);
		}
		m_ballsToDamage = new List<Balls>();
	}

	/// <summary>
	/// Runs while p is second to last, before the last piece is removed. If that last piece is a
	/// bomb that fails CheckDefaultPosition for its index, it trades places with p in the list and
	/// on the board, so p is the one removed and the bomb becomes the new last piece. Otherwise the
	/// bomb is unselected when p's index is at most its InitialIndex.
	/// </summary>
	private void CheckSpecialTypesUnSelection(PieceBehaviour p) {
		int index = m_selectedPieces.IndexOf(p);

		if(m_selectedPieces[index + 1].IsBomb) {
			Bomb bomb = m_selectedPieces[index + 1].GetComponent<Bomb>();
			if(index >= 0 && !bomb.CheckDefaultPosition(index + 1))
			{
				PieceBehaviour temp = m_selectedPieces[index];

				m_selectedPieces[index] = m_selectedPieces[index + 1];
				m_selectedPieces[index + 1] = temp;

				StartCoroutine(Swap(m_selectedPieces[index], m_selectedPieces[index + 1]));

				m_selectedPieces[index + 1].EnableLineRender(m_selectedPieces[index].transform.position);
				m_selectedPieces[index].EnableLineRender(m_selectedPieces[index + 1].transform.position);
			}
			else if(index <= bomb.InitialIndex) {
				bomb.UnmakeSelection(false);
			}
		}
	}

	/// <summary>
	/// When the previous piece is a bomb, the new piece and the bomb trade places in the list and
	/// on the board, so the bomb stays at the end of the chain and travels along the drag; lines
	/// are redrawn between the two.
	/// </summary>
	private void CheckSpecialTypesSelection(PieceBehaviour p, PieceBehaviour previousSelected)
	{
		Bomb bomb = previousSelected.GetComponent<Bomb>();

		if(bomb)
		{
			bomb.SelectedAction();
			int currIndex = m_selectedPieces.IndexOf(p);
			int prevIndex = m_selectedPieces.IndexOf(previousSelected);

			PieceBehaviour temp = m_selectedPieces[currIndex];
			m_selectedPieces[currIndex] = m_selectedPieces[prevIndex];
			m_selectedPieces[prevIndex] = temp;

			StartCoroutine(Swap(p, previousSelected));

			p.EnableLineRender(previousSelected.transform.position);
			previousSelected.EnableLineRender(p.transform.position);

			bomb.SelectedAction();
		}
	}

	/// <summary>
	/// Starts both pieces moving to each other's positions, waits a frame, then exchanges their
	/// grid X and Y through OnPositionChange, saving p's coordinates first because p changes before
	/// previousSelected.
	/// </summary>
	private IEnumerator Swap(PieceBehaviour p, PieceBehaviour previousSelected)
	{
		Vector3 previous = previousSelected.transform.position;
		StartCoroutine(previousSelected.transform.Move(p.transform.position, 0f));
		StartCoroutine(p.transform.Move(previous, 0f));

		yield return null;

		int tempX = p.X;
		int tempY = p.Y;

		if(p != null && p.gameObject != null)
			p.OnPositionChange(previousSelected.X, previousSelected.Y);
		if(previousSelected != null && previousSelected.gameObject != null)
			previousSelected.OnPositionChange(tempX, tempY);
	}

	/// <summary>
	/// True when p2 is among p1's neighbors.
	/// </summary>
	public bool CheckNeighbor(PieceBehaviour p1, PieceBehaviour p2)
	{
		foreach(var x in p1.Neighbors) {
			if(x == p2)
				return true;
		}
		return false;
	}

	public bool HERO_ATTACKING { get; set; }

	/// <summary>
	/// Counts balls arriving at the hero; the one that reaches m_target starts HeroHit and resets
	/// the count. Ignored without a selected hero or a living enemy.
	/// </summary>
	public void BallOnHero() 
	{
		if(!m_selectedHero || !m_hasEnemy)
			return;

		m_ballOnHero++;

		if(m_ballOnHero >= m_target) {
			StartCoroutine(HeroHit(m_selectedHero));
			m_ballOnHero = 0;
		}
	}

	/// <summary>
	/// Each call counts one finished ball, and only the call that reaches m_target ends the round,
	/// e.g. with a target of 3 the third call does. Without an enemy, that call cancels the hero
	/// and sets FallingBalls.
	/// </summary>
	public void MovementCompleted()
	{
		m_count++;
		IsLastBall = m_count == m_target;

		if(IsLastBall)
		{
			if(!m_hasEnemy)
			{
				m_selectedHero.ExecuteAnimation(HeroesAnimation.Cancel);
				BoardManager.instance.BoardState = BoardState.FallingBalls;
			}
			m_ballsToDamage = new List<Balls>();
		}
	}

	/// <summary>
	/// Ends the round at once for the given hero, regardless of counts.
	/// </summary>
	public void MovementCompleted(Hero hero)
	{
		hero.ExecuteAnimation(HeroesAnimation.Cancel);
		BoardManager.instance.BoardState = BoardState.FallingBalls;
		m_ballsToDamage = new List<Balls>();
	}
}
