/*
 * Fills the intro cartoon's sprite renderers from Resources/Intro using Controller's tutorial
 * sprite names, then sets each caption from a localization key built from the panel number and the
 * current level ID.
 */
using UnityEngine;

public class IntroductionBehaviour : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] m_sprites;
    [SerializeField] private UILabel[] lblTexts;

    // Use this for initialization
    private void Start()
    {
        string[] sprites = Controller.TUTORIALS_SPRITES;

        // The loop runs over the names array, so m_sprites needs at least as many entries as
        // TUTORIALS_SPRITES.
        for (int i = 0; i < sprites.Length; i++)
        {
            m_sprites[i].sprite = Resources.Load<Sprite>("Intro/" + sprites[i]);
        }

        for(int i = 0; i < lblTexts.Length; ++i)
        {
            // For example, caption i = 0 on level 3 looks up intro_cartoon_01_3.
            string _text = Localization.Get("intro_cartoon_0" + (i + 1)  + "_" + Manager.Instance.CurrentLevel.ID);

            // A result that still contains intro_cartoon is skipped, which leaves the label as
            // authored.
            if (_text.Contains("intro_cartoon"))
                continue;

            // An empty translation hides the label's parent object.
            if (string.IsNullOrEmpty(_text))
                lblTexts[i].parent.gameObject.SetActive(false);
            else
                lblTexts[i].text = _text;

        }
        

    }

}
