/*
 * Shows the moves left and each objective's remaining count on the HUD, refreshing them from
 * ObjectiveManager every FixedUpdate. Start finds the manager, does a first refresh and hides
 * objective sprites beyond the manager's objective count. When an objective's remaining count
 * reaches zero or below, its label is hidden, its check is shown and a checkmark sound plays after
 * a delay. AddTutorialWindow raises the top HUD above the tutorial panel and holds the board in
 * the Tutorial state until the tutorial finishes.
 */
using UnityEngine;
using System.Collections;

public class ObjectivesHUD : MonoBehaviour
{
    public UI2DSprite sprMoves;
    public UILabel lblMoves;
    public UILabel[] lblObjectives;
    public UI2DSprite[] sprObjectives;
    public GameObject[] checks;
    public UIPanel pnlTopHud;

    public TweenScale ballObjectiveTween1;
    public TweenScale ballObjectiveTween2;

    private ObjectiveManager m_objectiveManager;

    private void Start()
    {
        m_objectiveManager = FindObjectOfType<ObjectiveManager>();
        UpdateStatus();
        // Slots from the objective count upward are hidden; for example, 2 objectives and 4
        // sprites hides slots 2 and 3.
        for (int i = m_objectiveManager.CurrentObjectives.Count; i < sprObjectives.Length; i++)
        {
            sprObjectives[i].gameObject.SetActive(false);
        }
    }

    private void UpdateStatus()
    {
        lblMoves.text = m_objectiveManager.MovementsLeft.ToString();
        for (int i = 0; i < m_objectiveManager.CurrentObjectives.Count; i++)
        {
            Objective currentObjective = m_objectiveManager.CurrentObjectives[i];
            // The activeSelf test lets the check animation start only the first time; later
            // refreshes fall into the else branch and keep writing the hidden label's text.
            if (currentObjective.neededProgress - currentObjective.currentProgress <= 0 && !checks[i].activeSelf)
            {
                checks[i].SetActive(true);
                lblObjectives[i].gameObject.SetActive(false);
                StartCoroutine(CheckMarkAnimation(i));
            }
            else
                lblObjectives[i].text = (currentObjective.neededProgress - currentObjective.currentProgress).ToString();

            sprObjectives[i].sprite2D = currentObjective.Image;
        }
    }

    /// <summary>
    /// Adds the tutorial window explaining to the player the objective informations
    /// </summary>
    public void AddTutorialWindow()
    {
        PlayerPrefs.SetString(Controller.FIRST_OBJECTIVE, string.Empty);
        var tutorial = NGUITools.AddChild(UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>("Tutorial/pnlTutorial")).GetComponent<TutorialPanel>();

        tutorial.transform.Reset();
        // A depth one above the tutorial panel keeps the HUD drawn over it; the completion
        // callback puts it one below again.
        pnlTopHud.depth = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<UIPanel>().depth + 1;
        ballObjectiveTween1.enabled = true;
        ballObjectiveTween2.enabled = true;
        BoardManager.instance.BoardState = BoardState.Tutorial;

        tutorial.StartLocalizedTutorial("TUTORIAL_FIRST_OBJECTIVE", () =>
        {
            pnlTopHud.depth = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<UIPanel>().depth - 1;
            ballObjectiveTween1.enabled = false;
            ballObjectiveTween2.enabled = false;
            BoardManager.instance.BoardState = BoardState.AwaitingPlayer;
        });
    }

    private IEnumerator CheckMarkAnimation(int id)
    {
        yield return new WaitForSeconds(0.7f);
        AudioController.Instance.Play(Resources.Load<AudioClip>("Audio/checkmark"), AudioController.SoundType.SoundEffect2D, 1F, false, true);
    }

    public void FixedUpdate()
    {
        UpdateStatus();
    }
}
