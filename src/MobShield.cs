using UnityEngine;

/// <summary>
/// The shield drawn on an enemy, in the colour the enemy resists. It sits on a direct child of the
/// enemy and shows the sprite Resources "Enemies/Shields/&lt;colour&gt;"; an enemy resisting Balls.None
/// has no shield.
/// </summary>
public class MobShield : MonoBehaviour
{
    public void UpdateShield()
    {
        Balls resisted = transform.parent.GetComponent<Enemy>().resistence;
        gameObject.SetActive(resisted != Balls.None);
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Enemies/Shields/" + resisted);
    }
}
