/*
 * Models one destructible tile on the board: crates, collectibles, mud and enemy-placed blocks.
 * While it is enabled it is kept in BoardManager's Blocks list. Start takes its starting life from
 * the current level's barrier settings, and an outside caller must report its grid cell through
 * OnPositionChange. Each ApplyDamage call takes one life. While life remains it advances the
 * damage sprite; at zero it grants rewards, objective progress or effects by type, spawns any
 * collect animation, frees the grid cell and destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Classe que verifica as propriedades da barreira
/// </summary>
public class Blocks : MonoBehaviour
{
    public BarrierType barrierType;
    public DestructibleType destructibleObject;
    public BlockFromEnemyType blockFromEnemyType;
    public int life = 1;
    public GameObject[] childs;
    private BarrierType m_initialType;
    private SpriteRenderer m_sprite;
    /// <summary>
    /// This is the key Start uses to look up this block's life in the level's barrier settings.
    /// </summary>
    [SerializeField]
    private BarrierName barrierName;
    [SerializeField]
    private Sprite[] m_sprites;
    /// <summary>
    /// This holds the life set at Start, so damage taken can be worked out as totalLife - life for
    /// sprite indices.
    /// </summary>
    private int totalLife;

    /// <summary>
    /// Each pickup prefab needs a TweenPosition component, because ApplyDamage sets its endpoints.
    /// </summary>
    public GameObject dna1Pref;
    public GameObject dna2Pref;

    /// <summary>
    /// Sprite atual da barreira
    /// </summary>
    public Sprite CurrentSprite { get; set; }

    /// <summary>
    /// Posição X da barreira
    /// </summary>
    public int X { get; private set; }

    /// <summary>
    /// Posição Y da barreira
    /// </summary>
    public int Y { get; private set; }

    /// <summary>
    /// Verifica o tipo de objeto destrutível
    /// </summary>
    private void Awake()
    {
        if (destructibleObject != DestructibleType.None)
        {
            switch (destructibleObject)
            {
                case DestructibleType.Barrier:
                    break;
                case DestructibleType.PremiumCoin:
                    break;
                case DestructibleType.Boot:
                    break;
                case DestructibleType.Bomb:
                    break;
                case DestructibleType.Key:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Seta a vida da barreira e atualiza o sprite
    /// </summary>
    public void Start()
    {
        m_sprite = GetComponent<SpriteRenderer>();

        // If the level has no barrier settings, life keeps its Inspector value. If settings exist
        // but none match barrierName, life is set to 1. Single throws if more than one entry
        // shares the name.
        if (Manager.Instance.CurrentLevel.Barriers != null)
        {
            if (Manager.Instance.CurrentLevel.Barriers.Any(x => x.name == barrierName))
                life = Manager.Instance.CurrentLevel.Barriers.Single(x => x.name == barrierName).life;
            else
                life = 1;
        }

        totalLife = life;
    }

    /// <summary>
    /// Quando a barreira é habilitada, se insere na lista de barreiras do BoardManager
    /// </summary>
    private void OnEnable()
    {
        BoardManager.instance.Blocks.Add(this);
    }

    /// <summary>
    /// Quando a barreira é desabilitada, se remove na lista de barreiras do BoardManager
    /// </summary>
    private void OnDisable()
    {
        BoardManager.instance.Blocks.Remove(this);
    }

    /// <summary>
    /// Aplicar dano a barreira
    /// </summary>
    public void ApplyDamage()
    {
        // Life drops by exactly one per call. With life 2, the first call only updates sprites and
        // the second destroys the block.
        life--;
        String action = string.Empty;
        var objectiveManager = BoardManager.instance.ObjectiveManager;
        if (life <= 0)
        {
            if (destructibleObject != DestructibleType.None)
            {
                switch (destructibleObject)
                {
                    case DestructibleType.Barrier:

                        // The drop list is read at indices 0 and 1, so GetMobDrop must return at
                        // least two entries. The amounts are added to the player's totals before
                        // any pickups are spawned.
                        var dna = Formulas.Instance.GetMobDrop(Manager.Instance.CurrentLevel.ID);
                        var dna1 = dna[0].quantity;
                        var dna2 = dna[1].quantity;
                        Debug.Log(this.transform.position);
                        Manager.Instance.PlayerInformation.Dna1Collected += dna1;
                        Manager.Instance.PlayerInformation.Dna2Collected += dna2;

                        Instantiate(Resources.Load<GameObject>("Effects/caixa"), this.transform.position, Quaternion.identity);

                        Vector3 pos = this.transform.position;

                        Debug.Log(pos);

                        objectiveManager.CompleteDestructibleObject(DestructibleType.Barrier, 1);

                        // A pickup is spawned only for a nonzero amount. The first kind tweens 2.5
                        // units up and to the right, and the second kind 2.5 units up and to the
                        // left.
                        if (dna1 != 0)
                        {
                            var g = Instantiate(dna1Pref, pos, Quaternion.identity) as GameObject;
                            g.GetComponent<TweenPosition>().from = new Vector3(pos.x, pos.y);
                            g.GetComponent<TweenPosition>().to = new Vector3(pos.x + 2.5f, pos.y + 2.5f);
                        }
                        if (dna2 != 0)
                        {
                            var g = Instantiate(dna2Pref, pos, Quaternion.identity) as GameObject;
                            g.GetComponent<TweenPosition>().from = new Vector3(pos.x, pos.y);
                            g.GetComponent<TweenPosition>().to = new Vector3(pos.x - 2.5f, pos.y + 2.5f);
                        }
                        break;
                    case DestructibleType.PremiumCoin:
                        Manager.Instance.PlayerInformation.ShoesCollected += 1;

                        BoardManager.instance.GameSoundManager.PlayDefaultSound(GameSceneSounds.CrystalDropped);

                        objectiveManager.CompleteDestructibleObject(DestructibleType.PremiumCoin, 1);
                        // SpawnAnimation later turns this name into the prefab path
                        // Game/crystalBallCollect. Cases that leave action empty spawn nothing.
                        action = "crystalBallCollect";

                        break;
                    case DestructibleType.Boot:
                        objectiveManager.CompleteDestructibleObject(DestructibleType.Boot, 1);
                        break;
                    case DestructibleType.Bomb:
                        objectiveManager.CompleteDestructibleObject(DestructibleType.Bomb, 1);
                        break;
                    case DestructibleType.Key:
                        action = "keyCollect";
                        Manager.Instance.PlayerInformation.KeysCollected += 1;
                        objectiveManager.CompleteDestructibleObject(DestructibleType.Key, 1);
                        BoardManager.instance.GameSoundManager.PlayDefaultSound(GameSceneSounds.KeyDropped);
                        break;
                    // Mud gives no objective progress here. It only plays its effect and raises
                    // BoardManager's MudTookDamage flag.
                    case DestructibleType.Lama:                    
                        Instantiate(Resources.Load<GameObject>("Effects/lama_dano"), this.transform.position, Quaternion.identity);
                        BoardManager.instance.MudTookDamage = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Blocks that are not destructible objects only play a break effect chosen by
                // blockFromEnemyType. Types not listed here play none.
                switch (blockFromEnemyType)
                {
                    case BlockFromEnemyType.Grass:
                        Instantiate(Resources.Load<GameObject>("Effects/grass"), this.transform.position, Quaternion.identity);
                        break;
                    case BlockFromEnemyType.Tooth:
                        Instantiate(Resources.Load<GameObject>("Effects/roxo_dano"), this.transform.position, Quaternion.identity);
                        break;
                    case BlockFromEnemyType.Cauldron:
                        Instantiate(Resources.Load<GameObject>("Effects/vaso_dano"), this.transform.position, Quaternion.identity);
                        break;
                    case BlockFromEnemyType.Concha:
                        Instantiate(Resources.Load<GameObject>("Effects/concha_dano"), this.transform.position, Quaternion.identity);
                        break;
                    case BlockFromEnemyType.Coral:
                        Instantiate(Resources.Load<GameObject>("Effects/coral_dano"), this.transform.position, Quaternion.identity);
                        break;
                    case BlockFromEnemyType.CrystalSpace:
                        Instantiate(Resources.Load<GameObject>("Effects/cristal_spacial_dano"), this.transform.position, Quaternion.identity);
                        break;
                    default:
                        break;
                }
            }
            SpawnAnimation(action);

            // The cell is marked free unless some non-Ball piece stands on the same X and Y, so a
            // piece that shares the cell keeps it busy.
            var pieces = BoardManager.instance.PieceBehaviours; //Busy
            var isPiece = false;
            for (int i = 0; i < pieces.Count; i++)
            {
                if (!(pieces[i] is Ball) && pieces[i].X == X && pieces[i].Y == Y)
                {
                    isPiece = true;
                    break;
                }
            }
            BoardManager.instance.Matrix[X, Y].Busy = isPiece;

            // Destroy takes effect only after the current frame's update, so the block is dropped
            // from the list now and other code this frame no longer finds it. The later OnDisable
            // removal then finds nothing, which List.Remove allows.
            BoardManager.instance.Blocks.Remove(this);
            Destroy(gameObject);
        }
        else
        {
            UpdateSprite();
            checkSpriteByLevel();
        }
    }

    private void checkSpriteByLevel()
    {
        var changeSpriteByLife = GetComponent<ChangeSpriteByLife>();
        if (changeSpriteByLife == null)
            return;
        if (blockFromEnemyType == BlockFromEnemyType.Coral || blockFromEnemyType == BlockFromEnemyType.Concha || blockFromEnemyType == BlockFromEnemyType.CrystalSpace)
        {
            // Coral, Concha and CrystalSpace blocks have their state sprites set from their type
            // before each update. Here totalLife is passed first and the current life second.
            changeSpriteByLife.SetStatesSpritesManual(blockFromEnemyType);
        }
        changeSpriteByLife.UpdateSprite(totalLife, life);
    }

    /// <summary>
    /// Atualiza o sprite da barreira
    /// </summary>
    private void UpdateSprite()
    {
        // The index is the damage taken: with totalLife 3 and life 1 it is 2, which picks
        // m_sprites[2]. Once the damage reaches the array length, the current sprite is kept.
        // m_sprite is set in Start, so this needs Start to have run first.
        if (m_sprites.Length > totalLife - life)
        {
            m_sprite.sprite = m_sprites[totalLife - life];
        }
    }

    /// <summary>
    /// Cria objetos na posição da barreira
    /// </summary>
    /// <param name="objectToCreate">Objeto que irá criar</param>
    private void SpawnAnimation(string objectToCreate)
    {
        if (!string.IsNullOrEmpty(objectToCreate))
        {
            // The prefab is placed under the block's parent, so it is not removed when the block
            // is destroyed, and it is moved to the block's position.
            GameObject b = Instantiate(Resources.Load<GameObject>("Game/" + objectToCreate)) as GameObject;
            b.transform.parent = transform.parent;
            b.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        }
    }

    /// <summary>
    /// Quando a pedra é movida
    /// </summary>
    /// <param name="i">Próxima posição X</param>
    /// <param name="j">Próxima posição Y</param>
    public void OnPositionChange(int i, int j)
    {
        // ApplyDamage uses X and Y to index BoardManager.Matrix, so this must be called before the
        // block is damaged. Until then both stay 0.
        X = i;
        Y = j;
    }
}
