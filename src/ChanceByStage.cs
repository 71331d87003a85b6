/*
 * Maps the current level ID to a stage and applies it to this object: the SpriteRenderer gets that
 * stage's sprite, and a Blocks component, if present, gets the matching destroy effect.
 * ChanceGOByStage also calls the static GetStage.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ChanceByStage : MonoBehaviour
{
    public List<SpriteByStage> sprites;
    private SpriteRenderer m_sprite;

    public void Start()
    {
        Stages currentStage = GetStage(Manager.Instance.CurrentLevel.ID);
        m_sprite = GetComponent<SpriteRenderer>();
        setDestroyEffect(currentStage);

		// Any exception, including First finding no entry for the stage, is caught; only the
		// object's name is logged and the sprite stays as it was.
		try
        {
            m_sprite.sprite = sprites.First(x => x.stage == currentStage).sprite;   
        }
        catch
        {
            Debug.Log(gameObject.name);
        }
    }

    public static Stages GetStage(int id)
    {
        // Bands of 20 IDs: below 21 is Bairro (zero and negatives included), 21–40 Praia, 41–60
        // Agua, 61–80 Espaco, 81 and up Pre_Historia; ID 45 gives Agua.
        if (id >= 81)
        {
            return Stages.Pre_Historia;
        }
        else if (id >= 61)
        {
            return Stages.Espaco;
        }
        else if (id >= 41)
        {
            return Stages.Agua;
        }
        else if (id >= 21)
        {
            return Stages.Praia;
        }
        else
        {
            return Stages.Bairro;
        }
    }

    private void setDestroyEffect(Stages currentStage)
    {
        Blocks block = GetComponent<Blocks>();

        if( block != null)
        {
            // Pre_Historia has no case, so the block keeps its current type.
            switch(currentStage)
            {
                case Stages.Bairro:
                    block.blockFromEnemyType = BlockFromEnemyType.Grass;
                break;

                case Stages.Praia:
                    block.blockFromEnemyType = BlockFromEnemyType.Coral;
                break;

                case Stages.Agua:
                    block.blockFromEnemyType = BlockFromEnemyType.Concha;
                break;

                case Stages.Espaco:
                    block.blockFromEnemyType = BlockFromEnemyType.CrystalSpace;
                break;
            }
        }
    }
}

[System.Serializable]
public class SpriteByStage
{
    public Sprite sprite;
    public Stages stage;
}
