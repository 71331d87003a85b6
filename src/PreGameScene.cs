/*
 * Runs the pre-game modal for the current level: on enable it slides in, fills moves, energy cost
 * and title, reveals purchased heroes and, the first time, shows a two-step team tutorial. Play
 * debits energy and, on success, slides the panel out and loads the next scene from callback; on
 * failure it opens an energy modal whose tween callbacks first hide this panel, then refresh and
 * show it again. Cancel slides out and returns to the map. The finish event of m_tweener is the
 * shared hand-off point, so the delegate stored in call decides what runs after the slide.
 */
using UnityEngine;

public class PreGameScene : MonoBehaviour
{
    /// <summary>
    /// Holds whichever energy-modal callback is registered at the moment, so it can be removed
    /// before the next one is added.
    /// </summary>
    private EventDelegate onfinishModalEnergia;
    private GameObject m_energyModal;

    /// <summary>
    /// Each hero group list is indexed by hero type: Type1, Type2 and Type3 map to indexes 0, 1 and
    /// 2, so each list needs at least three entries.
    /// </summary>
    public System.Collections.Generic.List<GameObject> talrodor;
    public System.Collections.Generic.List<GameObject> torcedores;
    public System.Collections.Generic.List<GameObject> meninas;
    public System.Collections.Generic.List<GameObject> animais;
    public System.Collections.Generic.List<GameObject> peladeiros;

    public UILabel lbl_Jogadas;
    public UILabel lblTitle;
    public UILabel lblEnergy;
    public GameObject startGameElements;
    public GameObject pnl_PreGame;

    public AudioClip buttonClick;

    [SerializeField]
    private TweenPosition m_tweener;

    [SerializeField]
    private TweenAlpha m_tweenAlpha;

    /// <summary>
    /// Delegate added to m_tweener's finish event by Play or Cancel; backToMap removes it through
    /// this reference.
    /// </summary>
    private EventDelegate call;

    void OnEnable()
    {
        AnalyticsManager.Instance.CreateEvent("PreGameModal");
        // Adds a delegate that calls Close on the panel's CloseController to the back button list.
        BackButtonController.Instance.backButtonList.Add(new EventDelegate(pnl_PreGame.GetComponent<CloseController>(), "Close"));
        m_tweener.PlayForward();
        this.lbl_Jogadas.text = Manager.Instance.CurrentLevel.MaxMovementQtt.ToString();
        this.lblEnergy.text = Manager.Instance.CurrentLevel.EnergyCost.ToString();
        this.lblTitle.text = Manager.Instance.CurrentLevel.Title;
        LoadHeros();

        // The key's presence, not its value, marks the tutorial as seen, so an empty string is
        // stored and saved at once.
        if (!PlayerPrefs.HasKey(Controller.FIRST_TIME_PRE_GAME))
        {
            PlayerPrefs.SetString(Controller.FIRST_TIME_PRE_GAME, string.Empty);
            PlayerPrefs.Save();
            var tutorial = NGUITools.AddChild(UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>("Tutorial/pnlTutorial")).GetComponent<TutorialPanel>();
            tutorial.transform.Reset();
            // The second tutorial panel is created only from the first one's completion callback,
            // so the two parts show in order.
            tutorial.StartLocalizedTutorial("TUTORIAL_CHOOSE_TEAM_P1", () =>
            {
                tutorial = NGUITools.AddChild(UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>("Tutorial/pnlTutorial")).GetComponent<TutorialPanel>();
                tutorial.transform.Reset();
                tutorial.StartLocalizedTutorial("TUTORIAL_CHOOSE_TEAM_P2", () =>
                {
                });
            });
        }
    }

    /// <summary>
    /// Changes from PreGame to inside the GameScene
    /// </summary>
    public void Play()
    {
        AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1f);
        // DebitEnergy's result picks the branch: true continues to the level, false opens the
        // energy modal without leaving this panel.
        if (Manager.Instance.DebitEnergy())
        {
            // The ads stage is taken from the furthest level reached, not from CurrentLevel.
            AdsManager.Instance.currentStage = Manager.Instance.GetStageById(Manager.Instance.PlayerInformation.FurtherLevelReached);

            call = new EventDelegate(this, "callback");
            m_tweener.AddOnFinished(call);
            // Playing the slide in reverse hides the panel; callback runs when that tween
            // finishes.
            m_tweener.PlayReverse();
        }
        else
        {

            this.onfinishModalEnergia = new EventDelegate(this, "modalEnergiaOpen");
            // Parenting the modal three levels up places it outside the parent.parent panel whose
            // alpha modalEnergiaOpen sets to 0.
            m_energyModal = NGUITools.AddChild(this.transform.parent.parent.parent.gameObject, Resources.Load<GameObject>("Modais/pnl_ModalEnergia"));
            // The modal's tween calls modalEnergiaOpen when its opening play finishes.
            this.m_energyModal.GetComponent<UITweener>().AddOnFinished(onfinishModalEnergia);
        }
    }

    /// <summary>
    /// Opens energy modal to recharge the player energy
    /// </summary>
    void modalEnergiaOpen()
    {
        // Once the modal is open, the pre-game panel is hidden through alpha, and the finish
        // callback is swapped so the modal's next finish, when it closes, calls modalEnergiaClose.
        this.transform.parent.parent.GetComponent<UIPanel>().alpha = 0;
        this.m_energyModal.GetComponent<UITweener>().RemoveOnFinished(onfinishModalEnergia);
        this.onfinishModalEnergia = new EventDelegate(this, "modalEnergiaClose");
        this.m_energyModal.GetComponent<UITweener>().AddOnFinished(onfinishModalEnergia);
    }

    /// <summary>
    /// Close's modal energia and update the UI
    /// </summary>
    void modalEnergiaClose()
    {
        // Labels are rewritten from CurrentLevel, as in OnEnable, before the panel is shown again.
        this.lbl_Jogadas.text = Manager.Instance.CurrentLevel.MaxMovementQtt.ToString();
        this.lblEnergy.text = Manager.Instance.CurrentLevel.EnergyCost.ToString();
        this.lblTitle.text = Manager.Instance.CurrentLevel.Title;
        this.m_energyModal.GetComponent<UITweener>().RemoveOnFinished(onfinishModalEnergia);
        this.transform.parent.parent.GetComponent<UIPanel>().alpha = 1;
        // Destroying the modal ends the energy flow; Play creates a new one on the next failed
        // debit.
        Destroy(m_energyModal);
    }

    /// <summary>
    /// callback of PreGameScene-animation, changes to inside the GameScene
    /// </summary>
    public void callback()
    {
		if (Controller.SHOW_INTRO)
		{
		    // Clearing SHOW_INTRO before loading means a later callback takes the GameScene
		    // branch.
		    Controller.SHOW_INTRO = false;
            LoadSceneAsync.LoadAsync(SceneNames.Introdution, false);
		}
		else
		{
            LoadSceneAsync.LoadAsync(SceneNames.GameScene, true);
		}
        // This pre-game object is destroyed once the scene load has been started.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Loads heros used in the PreGameScene
    /// </summary>
    public void LoadHeros()
    {
        // Only purchased heroes are shown; for each, the group list chosen by hero and the slot
        // chosen by type get their shadow sprite hidden and their evolution loaded. For example, a
        // purchased meninas hero of Type2 updates meninas[1], while none and None entries change
        // nothing.
        foreach (var h in Manager.Instance.PlayerInformation.Heros)
        {
			
            if (!h.purshased)
            {
                continue;
            }
            switch (h.hero)
            {
                case Heroes.none:
                    break;
                case Heroes.talrodor:
                    switch (h.TypeHero)
                    {
                        case TypeHeros.None:
                            break;
                        case TypeHeros.Type1:
                            // FindChild looks only at direct children, so spt_Shawdown must be an
                            // immediate child of each slot.
                            talrodor[0].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            talrodor[0].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type2:
                            talrodor[1].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            talrodor[1].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type3:
                            talrodor[2].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            talrodor[2].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                    }
                    break;
                case Heroes.meninas:
                    switch (h.TypeHero)
                    {
                        case TypeHeros.None:
                            break;
                        case TypeHeros.Type1:
                            meninas[0].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            meninas[0].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type2:
                            meninas[1].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            meninas[1].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type3:
                            meninas[2].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            meninas[2].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                    }
                    break;
                case Heroes.peladeiros:
                    switch (h.TypeHero)
                    {
                        case TypeHeros.None:
                            break;
                        case TypeHeros.Type1:
                            peladeiros[0].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            peladeiros[0].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type2:
                            peladeiros[1].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            peladeiros[1].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type3:
                            peladeiros[2].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            peladeiros[2].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                    }
                    break;
                case Heroes.torcedores:
                    switch (h.TypeHero)
                    {
                        case TypeHeros.None:
                            break;
                        case TypeHeros.Type1:
                            torcedores[0].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            torcedores[0].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type2:
                            torcedores[1].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            torcedores[1].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type3:
                            torcedores[2].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            torcedores[2].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                    }
                    break;
                case Heroes.animais:
                    switch (h.TypeHero)
                    {
                        case TypeHeros.None:
                            break;
                        case TypeHeros.Type1:
                            animais[0].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            animais[0].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type2:
                            animais[1].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            animais[1].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                        case TypeHeros.Type3:
                            animais[2].transform.FindChild("spt_Shawdown").gameObject.SetActive(false);
                            animais[2].GetComponent<PreGameEvolutionController>().LoadCurrentEvolution(h);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Cancel mirrors Play's slide-out but registers backToMap and spends no energy.
    /// </summary>
    public void Cancel()
    {
        AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1f);
        call = new EventDelegate(this, "backToMap");
        m_tweener.AddOnFinished(call);
        m_tweener.PlayReverse();
    }

    /// <summary>
    /// Back to MapScene
    /// </summary>
    void backToMap()
    {
        // The delegate is removed so later finishes of m_tweener do not call backToMap again.
        m_tweener.RemoveOnFinished(call);
        var mapController = UnityEngine.Object.FindObjectOfType<MapController>();
        // The map controller's pregameOpen flag is reset before its modals are closed, and the
        // pre-game root is found by its instantiated clone name.
        mapController.pregameOpen = false;
        mapController.CloseModals();
        Destroy(GameObject.Find("pnlModalPregame(Clone)"));
    }

    void BacktoMap()
    {
        // Loads MapScene as a scene change, unlike backToMap, which closes the modal without
        // loading a scene.
        LoadSceneAsync.LoadAsync(SceneNames.MapScene, false);
    }
}
