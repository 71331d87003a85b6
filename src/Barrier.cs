using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Barreira do jogo
/// </summary>
public class Barrier : MonoBehaviour
{
    /// <summary>
    /// Tipos de barreira 
    /// </summary>
    public List<BarrierType> barrierType;

    public int life = 1;

    public int X { get; set; }
    public int Y { get; set; }

    /// <summary>
    ///  Caso a barreira seja imutável
    /// </summary>
    public bool indestructible;

    /// <summary>
    /// Vidas de cada parte da barreira
    /// </summary>
    Dictionary<BarrierType, int> m_currentLife;

    /// <summary>
    /// Transforms filhos da barreira
    /// </summary>
    private List<GameObject> m_childs;

    /// <summary>
    /// Inicializar a barreira
    /// </summary>
    public void Start()
    {
        // Life for every part comes from the level's Comum entry, else 1. Single throws if the
        // level lists Comum more than once.
        if (Manager.Instance.CurrentLevel.Barriers != null)
        {
            if (Manager.Instance.CurrentLevel.Barriers.Any(x => x.name == BarrierName.Comum))
                life = Manager.Instance.CurrentLevel.Barriers.Single(x => x.name == BarrierName.Comum).life;
            else
                life = 1;
        }
        else
            life = 1;
        
        m_childs = new List<GameObject>();
        m_currentLife = new Dictionary<BarrierType, int>();
        // Children are captured once here, so children added later are never hidden, shown or
        // given sprites.
        for (int i = 0; i < transform.childCount; i++)
            m_childs.Add(transform.GetChild(i).gameObject);

        // All parts start with the same life. A part listed twice in barrierType makes
        // Dictionary.Add throw.
        foreach (var location in barrierType)
            m_currentLife.Add(location, life);
    }

    /// <summary>
    /// Quando for habilitado, adiciona a lista de barreiras do BoardManager
    /// </summary>
    void OnEnable()
    {
        BoardManager.instance.Barriers.Add(this);
    }

    /// <summary>
    /// Quando for desabilitado, remove da lista de barreiras do BoardManager
    /// </summary>
    void OnDisable()
    {
        BoardManager.instance.Barriers.Remove(this);
    }

    /// <summary>
    /// Verifica em qual das fases está fazendo o jogador, e retorna aquela fase
    /// </summary>
    /// <param name="id">ID da fase</param>
    /// <returns>Retrna a fase atual</returns>
    public static Stages GetStage(int id)
    {
        // ID ranges: 61 and up is Espaco, 41 to 60 Agua, 21 to 40 Praia, and anything lower,
        // including 0 or negative, Bairro. For example, ID 45 gives Agua.
        if (id >= 61)
            return Stages.Espaco;
        else if (id >= 41)
            return Stages.Agua;
        else if (id >= 21)
            return Stages.Praia;
        else
            return Stages.Bairro;
    }

    /// <summary>
    /// Verifica se a barreira ainda tem aquele pedaço da barreira
    /// </summary>
    /// <param name="location"> Pedaço da barreira</param>
    public bool HasBarrier(BarrierType location)
    {
        return barrierType.Contains(location);
    }

    /// <summary>
    /// Verifica se deve diminuir a vida da barreira de baixo
    /// </summary>
    private void DownNeighborDamage(Barrier hitSourceBarrier, int x, int y)
    {
        // A hit at (x, y) reaches the barrier below only when the hit cell has no barrier, or its
        // barrier has no Down part to shield it. The Top part is the side facing the hit.
        if (hitSourceBarrier == null || !hitSourceBarrier.HasBarrier(BarrierType.Down))
        {
            if (this.Y == y - 1)
            {
                TakeDamage(1, BarrierType.Top);
            }
        }
    }

    /// <summary>
    /// Verifica se deve diminuir a vida da barreira de cima
    /// </summary>
    private void TopNeighborDamage(Barrier hitSourceBarrier, int x, int y)
    {
        if (hitSourceBarrier == null || !hitSourceBarrier.HasBarrier(BarrierType.Top))
        {
            if (this.Y == y + 1)
            {
                TakeDamage(1, BarrierType.Down);
            }
        }
    }

    /// <summary>
    /// Verifica se deve diminuir a vida da barreira da direita
    /// </summary>
    private void RightNeighborDamage(Barrier hitSourceBarrier, int x, int y)
    {
        if (hitSourceBarrier == null || !hitSourceBarrier.HasBarrier(BarrierType.Right))
        {
            if (this.X == x + 1)
            {
                TakeDamage(1, BarrierType.Left);
            }
        }
    }

    /// <summary>
    /// Verifica se deve diminuir a vida da barreira da esquerda
    /// </summary>
    private void LeftNeighborDamage(Barrier hitSourceBarrier, int x, int y)
    {
        if (hitSourceBarrier == null || !hitSourceBarrier.HasBarrier(BarrierType.Left))
        {
            if (this.X == x - 1)
            {
                TakeDamage(1, BarrierType.Right);
            }
        }
    }

    /// <summary>
    /// Verifica se deve diminuir a vida de alguma das barreiras vizinhas
    /// </summary>
    public void TakeNeighborHit(int x, int y)
    {
        // Null when the hit cell holds no barrier, which lets the hit through on every side.
        var hitSourceBarrier = BoardManager.instance.GetOwnBarrier(x, y);
        LeftNeighborDamage(hitSourceBarrier, x, y);
        RightNeighborDamage(hitSourceBarrier, x, y);
        TopNeighborDamage(hitSourceBarrier, x, y);
        DownNeighborDamage(hitSourceBarrier, x, y);
    }

    /// <summary>
    /// Verifica se deve diminuir a vida da própria barreira
    /// </summary>
    public void TakeOwnDamage()
    {
        // Hits all four sides. Sides with no life entry are skipped by TakeDamage.
        TakeDamage(1, BarrierType.Top);
        TakeDamage(1, BarrierType.Right);
        TakeDamage(1, BarrierType.Left);
        TakeDamage(1, BarrierType.Down);
    }

    /// <summary>
    /// Diminuir a vida da barreira
    /// </summary>
    /// <param name="damage">Dano</param>
    /// <param name="location">Parte da barreira</param>
    public void TakeDamage(int damage, BarrierType location)
    {
        if (indestructible)
            return;

        // Parts never listed in barrierType have no entry, and broken parts are no longer listed;
        // neither takes damage.
        if (m_currentLife.ContainsKey(location) && barrierType.Contains(location))
        {
            --m_currentLife[location];

            // Removing the part makes HasBarrier report it gone, so it stops shielding
            // neighbouring cells.
            if (m_currentLife[location] <= 0)
            {
                AudioController.Instance.Play
                    (Resources.Load<AudioClip>("Audio/breaking_barrier"), AudioController.SoundType.SoundEffect2D, 1, false, true, 0, 1);
                barrierType.Remove(location);
                UpdateBarrierStatus();
            }

            // Runs after the removal, so a broken part is updated with life 0 or less.
            UpdateBarriersSprites(m_currentLife[location], location);
        }
    }

    /// <summary>
    /// Atualiza os sprites do pedaço da barreira
    /// </summary>
    private void UpdateBarriersSprites(int currentLife, BarrierType location)
    {
        foreach (var barrier in m_childs)
        {
            var barrierState = barrier.GetComponent<BarrierState>();
            // Sprites are matched by the child's BarrierState type, not by its name.
            if (barrierState != null && barrierState.barrierType == location)
                barrierState.UpdateSprite(currentLife, life);
        }
    }

    /// <summary>
    /// Atualiza o status da barreira 
    /// </summary>
    private void UpdateBarrierStatus()
    {
        if (indestructible)
            return;

        // Every part is hidden first, then only the parts still listed are re-enabled.
        foreach (var barrier in m_childs)
        {
            barrier.SetActive(false);
        }

        if (barrierType.Count == 0)
        {
            // Destroying also triggers OnDisable, which takes this barrier out of
            // BoardManager.Barriers.
            Destroy(gameObject);
            return;
        }

        foreach (var item in barrierType)
        {
            // A child is shown again only if its name contains the part's enum name, and only the
            // first match is enabled.
            if (m_childs.Any(x => x.name.Contains(item.ToString())))
            {
                m_childs.First(x => x.name.Contains(item.ToString())).SetActive(true);
            }
        }
    }
}
