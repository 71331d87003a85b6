using UnityEngine;

public class LoadingHUD : MonoBehaviour
{
    public UILabel lblTip;

    // Use this for initialization
    public void Start()

    {
        // The tip text is chosen once, when the HUD starts.
        lblTip.text = Controller.LoadingTips();
    }

}
