using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using Lanvolio.Game.Shared;

public class PieceBehaviour : MonoBehaviour
{
    //Para bombas
    public bool IsBomb;
    public GameObject lineRender;

    //---------------------------------------------------------------FUNCTIONS---------------------------------------------------------------

    private float m_time;
    private GameObject m_destroySelection;
    private Blocks m_blocks;

    public void Start()
    {
        m_blocks = GetComponent<Blocks>();

        #region Bola Bubbles

        if(this is Ball)
        {
            if (ballType == Balls.Crystal)
            {
                m_highlightBubbleSprite = Resources.Load<GameObject>("Game/Pieces/cristal_bolha_select").GetComponent<SpriteRenderer>().sprite;
            }
            else if (ballType == Balls.Key)
            {
                m_highlightBubbleSprite = Resources.Load<GameObject>("Game/Pieces/chave_bolha_select").GetComponent<SpriteRenderer>().sprite;
            }
        }
        #endregion

        #region Seleção destroy

        var _destroySelection = transform.FindChild("Selecionado");

        if(_destroySelection)
        {
            m_destroySelection = _destroySelection.gameObject;
            m_destroySelection.SetActive(false);
        }

        #endregion

        #region Seleção com destroy!

        // Records the type set in the inspector before any ChangeBallsType call. BallToDefault
        // restores this type.
        m_defaultType = ballType;

        #endregion

        m_selectPieces = BoardManager.instance.GetCachedSelectPieces();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_collider = GetComponent<Collider2D>();

        m_particles = Resources.Load("Game/Particles/vanish") as GameObject;
        Neighbors = new List<PieceBehaviour>();
        m_animator = GetComponent<Animator>();

        m_ballModel = Resources.Load<GameObject>("Game/BallModel");

        getSelectedRsourcesSprites();

        // Registered here and removed in OnDestroy, so the board's list holds only live pieces.
        BoardManager.instance.PieceBehaviours.Add(this);
    }

    protected bool m_moving;
    #region Ball Types Fields
    [SerializeField]
    private List<BallInfo> m_ballInfo;

    #endregion

    #region Gravity Prop
    /// <summary>
    /// Flag que indica se a bola sofre ação de gravidade.
    /// </summary>
    public bool HasGravity
    {
        // Only these types fall or slide. Any other type never moves, because GetNextPiecePosition
        // returns the sentinel for it.
        get { return ballType == Balls.Animais || ballType == Balls.Talrodor || ballType == Balls.Pedaleiros
                || ballType == Balls.Meninas || ballType == Balls.Torcedores || ballType == Balls.Crystal || ballType == Balls.Conversor || ballType == Balls.Key || ballType == Balls.Tooth; }
    }
    #endregion

    #region Unity Flags
    /// <summary>
    /// Flag indicando que o objeto foi destruido.
    /// </summary>
    protected bool m_destroy;

    /// <summary>
    /// Flag indicando que a peça solta bombas quando bater num canhão.
    /// </summary>
    protected bool m_allowToDialgona;

    #endregion

    #region Unity Cache
    /// <summary>
    /// Referencia ao prefab do modelo de bola.
    /// </summary>
    protected GameObject m_ballModel;

    /// <summary>
    /// Referencia para o componente que faz a seleção de peças do jogo.
    /// </summary>
    protected SelectPieces m_selectPieces;

    /// <summary>
    /// Referencia ao prefab de particula.
    /// </summary>
    protected GameObject m_particles;

    /// <summary>
    /// Referencia ao componente de sprite da bola.
    /// </summary>
    protected SpriteRenderer m_spriteRenderer;

    /// <summary>
    /// Referencia ao controlador de animção da bola.
    /// </summary>
    protected Animator m_animator;

    /// <summary>
    /// Referencia ao componente que faz a colisão da bola.
    /// </summary>
    protected Collider2D m_collider;

    #endregion

    #region Matrix Info
    /// <summary>
    /// Coordenada X da matriz do jogo.
    /// </summary>
    public int X { get; private set; }

    /// <summary>
    /// Coordenada Y da matriz do jogo.
    /// </summary>
    public int Y { get; private set; }

    #endregion

    #region Ball Types
    public Balls m_defaultType { get; set; }
    public Balls ballType;

    #endregion

    #region Movement Prop

    /// <summary>
    /// Flag que indica se a bola sofre ação de movimento pela gravidade.
    /// </summary>
    public bool HasMovement
    {
        get { return GetNextPiecePosition().x != 999f && !Locked; }
    }

    #endregion

    #region Block Prop

    /// <summary>
    /// Flag para identificar se a magia que travou o tabuleiro onde está a peça. Se for true, a peça é fixa, até que seja desbloqueada por outra mágica desbloqueadora.
    /// </summary>
    public bool Locked { get; set; }
    #endregion

    #region Ball Sprite Prop
    /// <summary>
    /// Atributo que aponta para o sprite que corresponde ao estado selecionado.
    /// </summary>
    public Sprite selectedSprite;

    /// <summary>
    /// Atributo que aponta para o sprite que corresponde ao estado não selecionado.
    /// </summary>
    public Sprite unselectedSprite;

    /// <summary>
    /// Flag para identificar se a peça está selecionada.
    /// </summary>
    public bool IsSelected { get; protected set; }

    #endregion

    #region Neighbors

    /// <summary>
    /// Lista de vizinhos da peça.
    /// </summary>
    public List<PieceBehaviour> Neighbors { get; set; }

    #endregion

    #region Unity Functions

    private Sprite m_highlightBubbleSprite;
    private Dictionary<SelectedCollectibleSprite, Sprite> spritesSelected;
    private void getSelectedRsourcesSprites()
    {
        spritesSelected = new Dictionary<SelectedCollectibleSprite, Sprite>();

        spritesSelected.Add(SelectedCollectibleSprite.CrystalSelected, Resources.Load<GameObject>("Game/Pieces/cristal_select").GetComponent<SpriteRenderer>().sprite);
        spritesSelected.Add(SelectedCollectibleSprite.KeySelected, Resources.Load<GameObject>("Game/Pieces/key_select").GetComponent<SpriteRenderer>().sprite);

        spritesSelected.Add(SelectedCollectibleSprite.CrystalBubbleSelected, Resources.Load<GameObject>("Game/Pieces/cristal_bolha_select").GetComponent<SpriteRenderer>().sprite);
        spritesSelected.Add(SelectedCollectibleSprite.KeyBubbleSelected, Resources.Load<GameObject>("Game/Pieces/chave_bolha_select").GetComponent<SpriteRenderer>().sprite);

        spritesSelected.Add(SelectedCollectibleSprite.CrystalBubble3, Resources.Load<GameObject>("Game/Pieces/cristal_bolha3").GetComponent<SpriteRenderer>().sprite);
        spritesSelected.Add(SelectedCollectibleSprite.CrystalBubble2, Resources.Load<GameObject>("Game/Pieces/cristal_bola_2").GetComponent<SpriteRenderer>().sprite);

        spritesSelected.Add(SelectedCollectibleSprite.KeyBubble3, Resources.Load<GameObject>("Game/Pieces/chave_bola_3").GetComponent<SpriteRenderer>().sprite);
        spritesSelected.Add(SelectedCollectibleSprite.KeyBubble2, Resources.Load<GameObject>("Game/Pieces/chave_bola_2").GetComponent<SpriteRenderer>().sprite);
    }

    private Sprite getSelectedSprite()
    {
        Blocks b = GetComponent<Blocks>();

        // No Blocks component, or life 1 or less, means the plain selected sprite. Otherwise the
        // bubble variant is used. Types other than Crystal and Key get null.
        if(b == null || b != null && b.life <= 1)
        {
            if (ballType == Balls.Crystal)
                return spritesSelected[SelectedCollectibleSprite.CrystalSelected];
            else if (ballType == Balls.Key)
                return spritesSelected[SelectedCollectibleSprite.KeySelected];
        }
        else
        {
            if (ballType == Balls.Crystal)
                return spritesSelected[SelectedCollectibleSprite.CrystalBubbleSelected];
            else if (ballType == Balls.Key)
                return spritesSelected[SelectedCollectibleSprite.KeyBubbleSelected];
        }

        return null;
    }

    private Sprite getUnselectedSprite()
    {
        Blocks b = GetComponent<Blocks>();
        
        // Life 1 or no Blocks uses the piece's own unselected sprite, while life 3 and 2 use the
        // bubble stages. Any other life value, or a type other than Crystal or Key, gets null.
        if(b == null || (b != null && b.life == 1))
            return this.unselectedSprite;
        else if(b.life == 3)
        {
            if (ballType == Balls.Crystal)
                return spritesSelected[SelectedCollectibleSprite.CrystalBubble3];
            else if (ballType == Balls.Key)
                return spritesSelected[SelectedCollectibleSprite.KeyBubble3];
        }
        else if(b.life == 2)
        {
            if (ballType == Balls.Crystal)
                return spritesSelected[SelectedCollectibleSprite.CrystalBubble2];
            else if (ballType == Balls.Key)
                return spritesSelected[SelectedCollectibleSprite.KeyBubble2];
        }

        return null;
    }
    
    //Checa se a peça é do tipo que sofre gravidade e verifica se não está na linha de baixo do tabuleiro + aplica a lógica de gravidade na bola
    protected virtual void Update()
    {
        if (this is Ball)
        {
            // Crystal and Key pieces switch between plain and bubble sprites depending on whether
            // a selected piece touches them.
            if(ballType == Balls.Crystal || ballType == Balls.Key)
            {
                if(checkHighlightSprite())
                    m_spriteRenderer.sprite = getSelectedSprite();
                else
                    m_spriteRenderer.sprite = getUnselectedSprite();
            }
        }

        // Movement only runs while the board is in a falling state, and never while this piece is
        // already moving.
        if (BoardManager.instance.BoardState != BoardState.FallingBalls && BoardManager.instance.BoardState != BoardState.FinalFallingBalls)
            return;

        if (IsMoving)
            return;

        // Locked is refreshed every frame from the node's net flag before moving, so clearing a
        // net frees the piece on the next frame.
        Locked = BoardManager.instance.Matrix[X, Y].HasNet;
        if (Locked)
            return;

        BallMovement();
    }

    /// <summary>
    /// True only once at least 3 pieces are selected and one of the four orthogonal neighbours is
    /// selected with no barrier in between. Diagonals do not count here.
    /// </summary>
    private bool checkHighlightSprite()
    {
        if (m_selectPieces.BallSelected < Controller.MIN_MATCH_NUMBER)
            return false;

        List<PieceBehaviour> neighbors = new List<PieceBehaviour>();
        Node[,] gameMatrix = BoardManager.instance.Matrix;

        if (X + 1 < gameMatrix.GetLength(0) && gameMatrix[X + 1 , Y].ball != null && gameMatrix[X + 1, Y].ball.IsSelected)
        {
            if (!BoardManager.instance.HasBarriersInPath(X, Y, X + 1, Y))
                neighbors.Add(gameMatrix[X + 1, Y].ball);
        }

        if (X - 1 >= 0 && gameMatrix[X - 1, Y].ball != null && gameMatrix[X - 1, Y].ball.IsSelected)
        {
            if (!BoardManager.instance.HasBarriersInPath(X, Y, X - 1, Y))
                neighbors.Add(gameMatrix[X - 1, Y].ball);
        }

        if (Y + 1 < gameMatrix.GetLength(1) && gameMatrix[X, Y + 1].ball != null && gameMatrix[X, Y + 1].ball.IsSelected)
        {
            if(!BoardManager.instance.HasBarriersInPath(X, Y, X, Y + 1))
                neighbors.Add(gameMatrix[X, Y + 1].ball);
        }

        if (Y - 1 >= 0 && gameMatrix[X, Y - 1].ball != null && gameMatrix[X, Y - 1].ball.IsSelected)
        {
            if(!BoardManager.instance.HasBarriersInPath(X, Y, X, Y - 1))
                neighbors.Add(gameMatrix[X, Y - 1].ball);
        }

        if (neighbors.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Move a bola para baixo se a linha de baixo estiver vazia.
    /// Se não estiver vazia, verifica movimento diagonal
    /// </summary>
    private void BallMovement()
    {
        Vector2 nextPosition = GetNextPiecePosition();
        if (nextPosition.x == 999f)
            return;
        StartCoroutine(MoveTo(X, Y, (int)nextPosition.x, (int)nextPosition.y));
    }

    #endregion
    /// <summary>
    /// Retorna a proxima posição da matriz onde essa peça deve ser posicionada.
    /// </summary>
    /// <returns></returns>
    private Vector2 GetNextPiecePosition()
    {
        if (!HasGravity)
            return new Vector2(999f, 0);

        Node[,] gameMatrix = BoardManager.instance.Matrix;
        int downY = Y - 1;

        // Falling straight down takes priority. If the cell below is free but a barrier blocks it,
        // the piece stays put and does not try a diagonal. Only a busy cell below, or row 0, leads
        // to the diagonal check.
        if(downY >= 0 && !gameMatrix[X, downY].Busy)
        {
            if (!BoardManager.instance.HasBarriersInPath(X, Y, X, downY))
                return new Vector2(X, downY);
        }
        else
            return CheckDiagonalMovement();

        return new Vector2(999f, 0);
    }

    /// <summary>
    /// Retorna uma barreira com a mesma coordenada X,Y passadas como parametros.
    /// </summary>
    /// <param name="barriers"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private Barrier GetSamePlaceBarriers(List<Barrier> barriers, int x, int y)
    {
        if(barriers.Any(b => b.X == x && b.Y == y))
            return barriers.First(b => b.X == x && b.Y == y);

        return null;
    }

    /// <summary>
    /// Verifica a possibilidade de movimentação diagonal.
    /// </summary>
    /// <returns></returns>
    private Vector2 CheckDiagonalMovement()
    {
        Node[,] gameMatrix = BoardManager.instance.Matrix;

        int downY = Y - 1;
        if (downY >= 0)
        {
            if(X + 1 <= gameMatrix.GetLength(0) - 1 && !gameMatrix[X + 1, downY].Busy)
            {
                int destPositionX = X + 1;

                //Verificando se tem bloco em cima, caso ele seja o da linha que ira cair, a bola cai.
                for(int i = Y; i < gameMatrix.GetLength(1); i++)
                {
                    Barrier ownBarrier = BoardManager.instance.GetOwnBarrier(destPositionX, i);

                    if (gameMatrix[destPositionX, i].INVALID || (ownBarrier && (ownBarrier.HasBarrier(BarrierType.Down) || ownBarrier.HasBarrier(BarrierType.Top))) || BoardManager.instance.Blocks.Any(x => x.X == destPositionX && x.Y == i))
                        break;

                    if (gameMatrix[destPositionX, i].ball != null)
                        return new Vector2(999f, 0);
                }

                if (!BoardManager.instance.HasBarriersInPath(X, Y, destPositionX, downY))
                    return new Vector2(destPositionX, downY); 
            }

            if(X - 1 >= 0 && !gameMatrix[X - 1, downY].Busy)
            {
                int destPositionX = X - 1;

                //Verificando se tem bloco em cima, caso ele seja o da linha que ira cair, a bola cai.
                for (int i = Y; i < gameMatrix.GetLength(1); i++)
                {
                    Barrier ownBarrier = BoardManager.instance.GetOwnBarrier(destPositionX, i);

                    if (gameMatrix[destPositionX, i].INVALID || (ownBarrier && (ownBarrier.HasBarrier(BarrierType.Down) || ownBarrier.HasBarrier(BarrierType.Top))) || BoardManager.instance.Blocks.Any(x => x.X == destPositionX && x.Y == i))
                        break;

                    if (gameMatrix[destPositionX, i].ball != null)
                        return new Vector2(999f, 0);
                }

                if(!BoardManager.instance.HasBarriersInPath(X, Y, destPositionX, downY))
                    return new Vector2(X - 1, downY); 
            }
        }

        return new Vector2(999f, 0);
    }

    /// <summary>
    /// Responsável pelo movimento da bola e move a bola de acordo com a coordenadas passadas como parametro.
    /// </summary>
    /// <param name="x">Coordenada da peça atual.</param>
    /// <param name="y">Coordenada da peça atual.</param>
    /// <param name="nextX">Coordenada da próxima peça.</param>
    /// <param name="nextY">Coordenada da próxima peça.</param>
    private IEnumerator MoveTo(int x, int y, int nextX, int nextY)
    {
        // Raised before the first yield so Update skips this piece and no second MoveTo starts
        // while it travels.
        m_moving = true;
        // The board counts moving pieces. The increment here and the decrement at the end must
        // stay paired, or the count drifts.
        BoardManager.instance.MovingBalls++;

        Vector2 destination = BoardManager.instance.Matrix[nextX, nextY].Position;

        // Busy flags are swapped before the animation so other pieces in the same frame see the
        // destination as taken and do not pick it too.
        BoardManager.instance.Matrix[x, y].Busy = false;
        BoardManager.instance.Matrix[nextX, nextY].Busy = true;

        yield return StartCoroutine(transform.Move(destination, Controller.BALL_FALL_SPEED));

        // Matrix coordinates and neighbours update only after arrival, so during the move X and Y
        // still point to the old cell.
        OnPositionChange(nextX, nextY);
        
        //Bounce in direction of falling
        Bounce();

        m_moving = false;
        BoardManager.instance.MovingBalls--;
    }

    /// <summary>
    /// Esse método faz o instancia de uma esfera usando a imagem do asset atual e a movimenta em direção até o heroi.
    /// </summary>
    /// <param name="heroPosition">Posição do Heroi para qual a bola irá se mover.</param>
    /// <param name="damage">Quantidade de dano que será somado para o heroi.</param>
    public virtual void MoveToHero(Transform heroPosition, int damage, int id, bool toEnemy, bool heroActive)
    {
        GameObject go = Instantiate(m_ballModel, transform.position, Quaternion.identity) as GameObject;
        go.transform.parent = transform.parent;

        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        sprite.sprite = selectedSprite;
        go.layer = LayerMask.NameToLayer("GamePlay");

        Transform to;

        Hero heroScript = heroPosition.GetComponent<Hero>();

        // A hero receiving its own piece type gets special value 1, and any other type gets 0.
        if (heroScript.ballType == this.ballType)
        {
            heroScript.SetSpecial(1);
        }
        else
        {
            heroScript.SetSpecial(0);
        }

        // Flies to the hero's AttackPivot when a GameHero child exists, otherwise to its ring.
        if (heroPosition.FindChild("GameHero") != null)
            to = heroPosition.FindChild("GameHero").FindChild("AttackPivot");
        else
            to = heroPosition.transform.FindChild("ring");

        // Delay grows with id, so pieces of one chain leave one after another, for example id 3
        // starts three steps after id 0.
        go.GetComponent<MoveableBall>().MoveTo(to, to, damage, id * Controller.DEFAULT_BALL_ANIM_SPEED, toEnemy, heroActive, ballType);
        // The board piece is destroyed at once and only the spawned model keeps flying.
        Destroy(gameObject);
    }

    //Animation function in game ball.
    /// <summary>
    /// Executa a animação de bounce na bola.
    /// </summary>
    public void Bounce()
    {
        if (m_animator == null)
            return;

        m_animator.SetTrigger("Bounce");
    }

    /// <summary>
    /// Muda a visibilidade da linha que voa em direção de onde bater o mouse.
    /// </summary>
    /// <param name="target">Alvo da mira da linha.</param>
    public void EnableLineRender(Vector3 target)
    {
        lineRender.SetActive(true);

        Vector3 diff = (target - this.transform.position).normalized;
       	// Atan2 gives radians, which are converted for Euler. For example, a target straight above
       	// gives diff (0,1) and 90 degrees.
       	float rotZ = Mathf.Atan2(diff.y, diff.x);

        lineRender.transform.localRotation = Quaternion.Euler(0f, 0f, rotZ * Mathf.Rad2Deg);
    }

    public void DisableLineRender()
    {
        if (lineRender != null && gameObject != null)
        {
            lineRender.SetActive(false);
        }
    }

    /// <summary>
    /// Verifica se not tabuleiro, o mouse entrou dentro do espaço que deveria ocupar.
    /// </summary>
    public virtual void OnMouseEnter()
    {
        if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
            return;

        if (m_selectPieces == null)
            return;

        m_selectPieces.OnSelectPiece(this);
    }

    public virtual void OnMouseDown()
    {
        if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
            return;

        if (m_selectPieces == null)
            return;

        // Pressing starts a chain, and OnMouseEnter then extends it while the board awaits the
        // player.
        m_selectPieces.IsSelecting = true;

        m_selectPieces.OnSelectPiece(this);
        Bounce();

        SelectedAction();
    }

    /// <summary>
    /// Quebra peça.
    /// </summary>
    public void BreakTile()
    {
        // The cell is freed first so pieces above can fall into it on the next falling pass.
        BoardManager.instance.Matrix[X, Y].Busy = false;
        GameObject go = Instantiate(m_particles, transform.position, Quaternion.identity) as GameObject;

        DestroyAction();
    }

    /// <summary>
    /// Terminou a Partida
    /// </summary>
    public void GameOver()
    {
        GameObject go = Instantiate(m_particles, transform.position, Quaternion.identity) as GameObject;

        GetComponent<SpriteRenderer>().enabled = false;
    }

    //Particle for destroy post select
    public void BreakEffect()
    {
        GameObject go = Instantiate(m_particles, transform.position, Quaternion.identity) as GameObject;
    }

    public void DestroySelection(bool enable)
    {
        if (m_destroySelection != null)
            m_destroySelection.SetActive(enable);
    }

    public virtual void HideByType(Balls type)
    {
        // Half alpha plus a disabled collider keeps other types from receiving mouse selection.
        // Destroyed pieces are left unchanged.
        if (ballType != type && !m_destroy)
        {
            m_spriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
            m_collider.enabled = false;
        }
    }

    public virtual void EnableByType()
    {
        if (m_spriteRenderer == null)
            return;

        if (m_destroy)
            return;

        m_spriteRenderer.color = new Color(1f, 1f, 1f, 1.0f);
        m_collider.enabled = true;
    }

    public virtual void ChangeBallsType(Balls newType)
    {
        // A change to the default type is ignored. Use BallToDefault to restore it.
        if (newType == m_defaultType)
            return;

        //Pegando minha informação que estou querendo mudar.
        BallInfo desireBall = m_ballInfo.FirstOrDefault(x => x.type == newType);

        // A type with no BallInfo entry leaves the piece unchanged.
        if (desireBall == null)
            return;

        selectedSprite = desireBall.selectedSprite;
        unselectedSprite = desireBall.unSelectedSprite;
        ballType = desireBall.type;
        m_spriteRenderer.sprite = unselectedSprite;

        EnableByType();
    }

    public virtual void BallToDefault()
    {
        //Não é pra ter um sprite nulo aqui.
        if (selectedSprite == null || unselectedSprite == null)
            return;

        // Restores sprites and type from the BallInfo entry of the default type, but does not
        // restore alpha or the collider.
        BallInfo desireBall = m_ballInfo.FirstOrDefault(x => x.type == m_defaultType);

        if (desireBall == null)
            return;

        selectedSprite = desireBall.selectedSprite;
        unselectedSprite = desireBall.unSelectedSprite;
        ballType = desireBall.type;
        m_spriteRenderer.sprite = unselectedSprite;
    }

    public virtual void MakeSelection()
    {
        if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
            return;

        // Selection is only shown while the board awaits the player.
        m_spriteRenderer.sprite = selectedSprite;
        IsSelected = true;
    }

    public virtual void UnmakeSelection(bool isValid)
    {
        // Exceptions here are discarded, so deselecting never interrupts the caller.
        try
        {
            if (gameObject == null || m_spriteRenderer == null)
                return;

            m_spriteRenderer.sprite = unselectedSprite;
            IsSelected = false;
        }
        catch (Exception e)
        {
        }
    }

    public virtual void CheckNeighbors()
    {
        StartCoroutine(CheckNeighborsCoRoutine());
    }

    private IEnumerator CheckNeighborsCoRoutine()
    {
        // Waits one frame so neighbouring pieces that moved in the same frame have updated their
        // coordinates first.
        yield return null;

        // Rebuilt from scratch each time. It holds same-type pieces in all eight surrounding cells
        // that have no barrier in between.
        Neighbors = new List<PieceBehaviour>();

        Node[,] gameMatrix = BoardManager.instance.Matrix;

        var m_range = 1;

        if (X - m_range >= 0) //CHECK LEFT
        {
            if (gameMatrix[X - m_range, Y].ball != null && gameMatrix[X - m_range, Y].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X - m_range, Y))
            {
                Neighbors.Add(gameMatrix[X - m_range, Y].ball);
            }
        }

        if (X + m_range <= gameMatrix.GetLength(0) - 1) //CHECK RIGHT
        {
            if (gameMatrix[X + m_range, Y].ball != null && gameMatrix[X + m_range, Y].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X + m_range, Y))
            {
                Neighbors.Add(gameMatrix[X + m_range, Y].ball);
            }
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1) // CHECK ABOVE
        {
            if (gameMatrix[X, Y + m_range].ball != null && gameMatrix[X, Y + m_range].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X, Y + m_range))
            {
                Neighbors.Add(gameMatrix[X, Y + m_range].ball);
            }
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1 && X - m_range >= 0) // CHECK UP LEFT 1 BLOCK DISTANCE
        {
            if (gameMatrix[X - m_range, Y + m_range].ball != null && gameMatrix[X - m_range, Y + m_range].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X - m_range, Y + m_range))
            {
                Neighbors.Add(gameMatrix[X - m_range, Y + m_range].ball);
            }
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1 && X + m_range <= gameMatrix.GetLength(0) - 1) // CHECK UP RIGHT 1 BLOCK DISTANCE
        {
            if (gameMatrix[X + m_range, Y + m_range].ball != null && gameMatrix[X + m_range, Y + m_range].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X + m_range, Y + m_range))
            {
                Neighbors.Add(gameMatrix[X + m_range, Y + m_range].ball);
            }
        }

        if (Y - m_range >= 0) // CHECK BELOW
        {
            if (gameMatrix[X, Y - m_range].ball != null && gameMatrix[X, Y - m_range].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X, Y - m_range))
            {
                Neighbors.Add(gameMatrix[X, Y - m_range].ball);
            }
        }

        if (Y - m_range >= 0 && X - m_range >= 0) // CHECK BELOW LEFT 1 BLOCK DISTANCE
        {
            if (gameMatrix[X - m_range, Y - m_range].ball != null && gameMatrix[X - m_range, Y - m_range].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X - m_range, Y - m_range))
            {
                Neighbors.Add(gameMatrix[X - m_range, Y - m_range].ball);
            }
        }

        if (Y - m_range >= 0 && X + m_range <= gameMatrix.GetLength(0) - 1) // CHECK BELOW RIGHT 1 BLOCK DISTANCE
        {
            if (gameMatrix[X + m_range, Y - m_range].ball != null && gameMatrix[X + m_range, Y - m_range].ball.ballType == ballType && !BoardManager.instance.HasBarriersInPath(X, Y, X + m_range, Y - m_range))
            {
                Neighbors.Add(gameMatrix[X + m_range, Y - m_range].ball);
            }
        }
    }

    public virtual void DestroyAction()
    {
    }
    public virtual void SelectedAction()
    {
    }

    #region IsMoving Prop

    /// <summary>
    /// Utilizado para obter as propriedades de bola desliza sobre o tabuleiro.
    /// </summary>
    public bool IsMoving
    {
        get { return m_moving; }
    }

    #endregion

    public virtual void OnPositionChange(int x, int y)
    {
        UpdateMatrix(x, y);
        CheckNeighbors();
    }

    private void UpdateMatrix(int x, int y)
    {

        if (this.gameObject != null)
        {
            // The old cell stops pointing at this piece, unless another piece has taken it.
            if (BoardManager.instance.Matrix[X, Y].ball == this)
                BoardManager.instance.Matrix[X, Y].ball = null;
            X = x;
            Y = y;

            name = string.Format("[{0},{1}]", x, y);
            // Marks the new cell busy and points it at this piece. The old cell's Busy flag is
            // cleared in MoveTo.
            BoardManager.instance.Matrix[X, Y].Busy = true;
            BoardManager.instance.Matrix[x, y].ball = this;
        }
    }

    private void OnDestroy()
    {
        BoardManager.instance.PieceBehaviours.Remove(this);
    }

    /// <summary>
    /// Places the piece in the matrix without moving its transform.
    /// </summary>
    public void Initial(int x, int y, Vector2 targetPosition)
    {
        X = x;
        Y = y;

        name = string.Format("[{0},{1}]", x, y);
        BoardManager.instance.Matrix[X, Y].Busy = true;
        BoardManager.instance.Matrix[x, y].ball = this;
    }

    internal void HideByTutorial()
    {
        m_spriteRenderer.color = new Color(1f, 1f, 1f, 0.2f);
        m_collider.enabled = false;
    }
}
