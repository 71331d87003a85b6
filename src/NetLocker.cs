/*
 * Holds a net's life for board cell X,Y; TakeDamage subtracts the damage and, once life is zero or
 * below, removes the net.
 */
using UnityEngine;

public class NetLocker : MonoBehaviour
{
    public int X { get; set; }

    public int Y { get; set; }

    public int Life { get; set; }

    [SerializeField]
    private AudioClip m_netDamage;

	public void Start ()
	{
	}

    /// <summary>
    /// Take a damage and remove itself
    /// </summary>
    /// <param name="damage"></param>
    public void TakeDamage(int damage)
    {
        this.Life -= damage;

        if (this.Life <= 0)
        {
            // X and Y must be set to this net's cell, since they index the board matrix directly.
            BoardManager.instance.Matrix[X,Y].HasNet = false;
            AudioController.Instance.Play(m_netDamage, AudioController.SoundType.SoundEffect2D, 1F);
            Destroy(this.gameObject);
        }
    }
}
