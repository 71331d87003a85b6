/*
 * A modal that scales in on enable and shows how many friends were invited. On OK it plays the
 * scale tween backwards and destroys itself when the tween finishes.
 */
using UnityEngine;

public class InviteModalBehaviour : MonoBehaviour
{
    public UILabel lblText;

    public TweenScale tweenScale;

    // Use this for initialization
    void OnEnable()
    {
        tweenScale.PlayForward();
    }

    public void SetInfo(int friendsInvited)
    {
        // The second format argument is five times the count, so 3 friends gives 15.
        lblText.text = string.Format(Localization.Get("YouInvitedFriends"), friendsInvited, friendsInvited*5);
    }

    public void OkClick()
    {
        tweenScale.PlayReverse();
        tweenScale.AddOnFinished(new EventDelegate.Callback(closeModal));
        
    }

    void closeModal()
    {
        Destroy(gameObject);
    }
}
