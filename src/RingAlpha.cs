/*
 * Sets this renderer's material alpha to 1 when the parent's HeroesByLevel reports an active hero,
 * and to 0.2 otherwise, keeping the RGB unchanged; AlphaUp restores full opacity, while AlphaDown
 * dims again only for an inactive hero.
 */
using UnityEngine;

public class RingAlpha : MonoBehaviour
{
    public Balls ballType;
    private HeroesByLevel m_heroesByLevel;
	void Start ()
	{
	    m_heroesByLevel = transform.parent.GetComponent<HeroesByLevel>();

        if (m_heroesByLevel.ActiveHero)
            renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 1);
        else
        {
            renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g,renderer.material.color.b, 0.2f);
        }
	}
    public void AlphaUp()
    {
        renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 1);
    }

    public void AlphaDown()
    {
        // m_heroesByLevel is only assigned in Start, so this needs Start to have run first.
        if (m_heroesByLevel.ActiveHero)
            return;

        renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 0.2f);
    }
}
