/*
 * Swaps the sprite of one barrier part as that part loses life, using damage art chosen by the
 * current level's stage and the part's orientation. Start reads the stage once from the current
 * level ID and fills only the sprite list that matches barrierOrientation. UpdateSprite is called
 * by the owning Barrier after a hit and indexes that list by the damage taken. A stage with no art
 * loaded, such as Bairro, leaves both lists empty, so the sprite set in the scene never changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Classe responsável por atualizar as barreiras
/// </summary>
public class BarrierState : MonoBehaviour
{
    /// <summary>
    /// Orientação da barreira (horizontal ou vertical)
    /// </summary>
    public BarrierOrientation barrierOrientation;

    /// <summary>
    /// Tipo da barreira 
    /// </summary>
    public BarrierType barrierType;

    /// <summary>
    /// Os sprites horizontais da barreira
    /// </summary>
    private List<Sprite> m_horizontalSprites;

    /// <summary>
    /// Os sprites verticais da barreira
    /// </summary>
    private List<Sprite> m_verticalSprites;

    /// <summary>
    /// O sprite renderer da barreira
    /// </summary>
    private SpriteRenderer m_renderer;

    /// <summary>
    /// O estágio atual da barreira
    /// </summary>
    private Stages m_currentStage;
    
    /// <summary>
    /// Atualiza a barreira
    /// </summary>
    void Start()
    {
        // Both lists are created even though only one is filled, so UpdateSprite can read Count
        // for either orientation. UpdateSprite also needs m_renderer from here, so it relies on
        // Start having run first.
        m_horizontalSprites = new List<Sprite>();
        m_verticalSprites = new List<Sprite>();
        m_renderer = GetComponent<SpriteRenderer>();
        // The stage is read once, at Start, so this part loads its art only once.
        m_currentStage = ChanceByStage.GetStage(Manager.Instance.CurrentLevel.ID);
        setBarriersImages();
    }

    /// <summary>
    /// Seta as imagens das barreiras
    /// </summary>
    private void setBarriersImages()
    {
        switch (m_currentStage)
        {
            // No sprites are loaded for this stage, so UpdateSprite's Count checks always fail and
            // the renderer keeps its scene sprite.
            case Stages.Bairro:

                break;
            case Stages.Praia:
                if (barrierOrientation == BarrierOrientation.Horizontal)
                {
                    // Each sprite comes from the SpriteRenderer of a prefab under Resources, not
                    // from a Sprite asset. They are added highest suffix first, so index 0 matches
                    // zero damage taken and later indices match more damage.
                    var sprite2 = Resources.Load<GameObject>("Game/BarriersSprites/praia_horizontal_2").GetComponent<SpriteRenderer>().sprite;
                    var sprite1 = Resources.Load<GameObject>("Game/BarriersSprites/praia_horizontal_1").GetComponent<SpriteRenderer>().sprite;
                    m_horizontalSprites.Add(sprite2);
                    m_horizontalSprites.Add(sprite1);

                }
                else if (barrierOrientation == BarrierOrientation.Vertical)
                {
                    var sprite2 = Resources.Load<GameObject>("Game/BarriersSprites/praia_vertical_2").GetComponent<SpriteRenderer>().sprite;
                    var sprite1 = Resources.Load<GameObject>("Game/BarriersSprites/praia_vertical_1").GetComponent<SpriteRenderer>().sprite;
                    m_verticalSprites.Add(sprite2);
                    m_verticalSprites.Add(sprite1);
                }
                break;
            case Stages.Agua:
                if (barrierOrientation == BarrierOrientation.Horizontal)
                {
                    var sprite2 = Resources.Load<GameObject>("Game/BarriersSprites/fundomar_horizontal_2").GetComponent<SpriteRenderer>().sprite;
                    var sprite1 = Resources.Load<GameObject>("Game/BarriersSprites/fundomar_horizontal_1").GetComponent<SpriteRenderer>().sprite;
                    m_horizontalSprites.Add(sprite2);
                    m_horizontalSprites.Add(sprite1);
                }
                else if (barrierOrientation == BarrierOrientation.Vertical)
                {
                    var sprite2 = Resources.Load<GameObject>("Game/BarriersSprites/fundomar_vertical_2").GetComponent<SpriteRenderer>().sprite;
                    var sprite1 = Resources.Load<GameObject>("Game/BarriersSprites/fundomar_vertical_1").GetComponent<SpriteRenderer>().sprite;
                    m_verticalSprites.Add(sprite2);
                    m_verticalSprites.Add(sprite1);
                }
                break;
            case Stages.Espaco:
                if (barrierOrientation == BarrierOrientation.Horizontal)
                {
                    // This stage has three damage steps instead of two, so a part with more life
                    // can show one more state before the art runs out.
                    var sprite3 = Resources.Load<GameObject>("Game/BarriersSprites/espaco_horizontal_3").GetComponent<SpriteRenderer>().sprite;
                    var sprite2 = Resources.Load<GameObject>("Game/BarriersSprites/espaco_horizontal_2").GetComponent<SpriteRenderer>().sprite;
                    var sprite1 = Resources.Load<GameObject>("Game/BarriersSprites/espaco_horizontal_1").GetComponent<SpriteRenderer>().sprite;

                    m_horizontalSprites.Add(sprite3);
                    m_horizontalSprites.Add(sprite2);
                    m_horizontalSprites.Add(sprite1);

                }
                else if (barrierOrientation == BarrierOrientation.Vertical)
                {
                    var sprite3 = Resources.Load<GameObject>("Game/BarriersSprites/espaco_vertical_3").GetComponent<SpriteRenderer>().sprite;
                    var sprite2 = Resources.Load<GameObject>("Game/BarriersSprites/espaco_vertical_2").GetComponent<SpriteRenderer>().sprite;
                    var sprite1 = Resources.Load<GameObject>("Game/BarriersSprites/espaco_vertical_1").GetComponent<SpriteRenderer>().sprite;
                    m_verticalSprites.Add(sprite3);
                    m_verticalSprites.Add(sprite2);
                    m_verticalSprites.Add(sprite1);
                }
                break;
        }
    }

    /// <summary>
    /// Atualiza o sprite da barreira
    /// </summary>
    /// <param name="currentLife">Vida atual</param>
    /// <param name="totalLife">Vida total</param>
    public void UpdateSprite(int currentLife, int totalLife)
    {
        switch (barrierOrientation)
        {
            case BarrierOrientation.Horizontal:
                // The index is the damage taken so far. Example with the list [_3, _2, _1] and
                // totalLife 3: currentLife 2 gives index 1, the _2 art. currentLife 0 gives index
                // 3, which fails the Count check, so the last art shown stays on screen when the
                // part breaks.
                if (m_horizontalSprites.Count > totalLife - currentLife)
                {
                    m_renderer.sprite = m_horizontalSprites[totalLife - currentLife];
                }
                break;
            case BarrierOrientation.Vertical:
                // This is the same rule as the horizontal case, applied to the vertical list.
                if (m_verticalSprites.Count > totalLife - currentLife)
                {
                    m_renderer.sprite = m_verticalSprites[totalLife - currentLife];
                }
                break;
        }
    }
}
