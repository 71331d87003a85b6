/*
 * Swaps a renderer's sprite to show how damaged a block is. SetStatesSpritesManual can append
 * block-type sprites loaded from Resources to damageStates, most damaged first. UpdateSprite maps
 * the remaining life to an index in that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeSpriteByLife : MonoBehaviour
{
    public List<Sprite> damageStates;

    private SpriteRenderer m_renderer;

    private void Start()
    {
        // UpdateSprite relies on this renderer, so it must not be called before Start has run.
        m_renderer = GetComponent<SpriteRenderer>();
    }

    public void SetStatesSpritesManual(BlockFromEnemyType blockType)
    {
        Sprite mainSprite;
        Sprite sprite2;
        Sprite sprite3;

        // Sprites are appended after any inspector entries: Coral and Concha add two, CrystalSpace
        // adds three, other types add none. Resources.Load returns null for a missing prefab, and
        // the GetComponent call on it then throws.
        switch (blockType)
        {
            case BlockFromEnemyType.Coral:
                sprite3 = Resources.Load<GameObject>("Game/coral_hit").GetComponent<SpriteRenderer>().sprite;
                sprite2 = Resources.Load<GameObject>("Game/coral").GetComponent<SpriteRenderer>().sprite;
                damageStates.Add(sprite3);
                damageStates.Add(sprite2);
                break;
            case BlockFromEnemyType.Concha:
                sprite3 = Resources.Load<GameObject>("Game/concha_hit").GetComponent<SpriteRenderer>().sprite;
                sprite2 = Resources.Load<GameObject>("Game/concha").GetComponent<SpriteRenderer>().sprite;
                damageStates.Add(sprite3);
                damageStates.Add(sprite2);
                break;

            case BlockFromEnemyType.CrystalSpace:
                sprite3 = Resources.Load<GameObject>("Game/cristal_spacial_hit2").GetComponent<SpriteRenderer>().sprite;
                sprite2 = Resources.Load<GameObject>("Game/cristal_spacial_hit1").GetComponent<SpriteRenderer>().sprite;
                mainSprite = Resources.Load<GameObject>("Game/crystal").GetComponent<SpriteRenderer>().sprite;
                damageStates.Add(sprite3);
                damageStates.Add(sprite2);
                damageStates.Add(mainSprite);
                break;
        }
    }

    public void UpdateSprite(int totalLife, int life)
    {
        // The index rises with life: for totalLife 3, life 3, 2 and 1 map to 2, 1 and 0; for
        // totalLife 2, life 2 and 1 map to 2 and 1. Any other total or life value leaves the
        // sprite unchanged.
        if (totalLife == 3)
        {
            if (life == 3)
            {
                m_renderer.sprite = damageStates[2];
            }
            else if (life == 2)
            {
                m_renderer.sprite = damageStates[1];
            }
            else if (life == 1)
            {
                m_renderer.sprite = damageStates[0];
            }
        }
        else if (totalLife == 2)
        {
            if (life == 2)
            {
                m_renderer.sprite = damageStates[2];
            }
            else if (life == 1)
            {
                m_renderer.sprite = damageStates[1];
            }
        }
    }
}
