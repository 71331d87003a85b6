/*
 * Shows a localized combo message whose tier comes from Formulas.GetCombo, plays its tweens and
 * hides it again from an NGUI finish callback. Instance holds the most recently awakened
 * component.
 */
using UnityEngine;

public class ComboMessages : MonoBehaviour
{
    public UITweener messageTween;
    public TweenScale scaleTween;
    public GameObject messageGO;
    public UILabel lblMessage;

    private EventDelegate m_comboAnimation;
    public static ComboMessages Instance;

    void Awake ()
    {
        Instance = this;
    }

    public void EnableCombo (int numPieces) 
    { 
        string message = string.Empty;

        // Tier none leaves the message empty, so nothing is shown.
        switch(Formulas.Instance.GetCombo(numPieces))
        {
            case BallModifiers.none:
            break;

            case BallModifiers.simple:
                message = Localization.Get("SimpleCombo");
            break;

            case BallModifiers.good:
                message = Localization.Get("GoodCombo");
            break;

            case BallModifiers.great:
                message = Localization.Get("GreatCombo");
            break;
        }

        if(string.IsNullOrEmpty(message))
        {
            return;
        }

        lblMessage.text = message;
        
        m_comboAnimation = new EventDelegate();
        // NGUI resolves this callback by method name, so renaming _comboAnimCompleted breaks the
        // hide step.
        m_comboAnimation.methodName = "_comboAnimCompleted";
        m_comboAnimation.target = this;

        scaleTween.enabled = true;
        scaleTween.ResetToBeginning();

        messageGO.SetActive(true);
        messageTween.AddOnFinished(m_comboAnimation);
        messageTween.PlayForward();
    }

	public void _comboAnimCompleted ()
    {  
        // Removes the delegate added in EnableCombo so it does not fire again on the next play.
        messageTween.RemoveOnFinished(m_comboAnimation);
        messageTween.ResetToBeginning();
        
        messageGO.SetActive(false);
    }
}
