/*
 * Drives the pre-game side panel that switches between a team tab and a friends ranking tab,
 * filling the ranking from PlayFab when logged in to Facebook. OnEnable selects the team tab,
 * hooks both toggles and applies the current login state through LoginCallback. When logged in, a
 * coroutine polls once a second until PlayFab login is done, then requests up to three friend
 * entries and, if a player score label exists, the player's own entry for this level's statistic.
 * The callbacks fill three friend slots and blank any slot without an entry. The Facebook button
 * logs in or sends invites.
 */
using UnityEngine;
using System.Collections;

public class PreGameTabSelector : MonoBehaviour
{
	/// <summary>
	/// The team tab.
	/// </summary>
	[SerializeField]
	private UIToggle teamTab;
	
	/// <summary>
	/// The ranking tab.
	/// </summary>
	[SerializeField]
	private UIToggle rankingTab;
	
	/// <summary>
	/// The team tab parent.
	/// </summary>
	[SerializeField]
	private GameObject teamTabParent;
	
	/// <summary>
	/// The ranking tab parent.
	/// </summary>
	[SerializeField]
	private GameObject rankingTabParent;

    /// <summary>
    /// The ranking pivot.
    /// </summary>
    [SerializeField]
    private Transform rankingPivot;

    /// <summary>
    /// The offline text.
    /// </summary>
    [SerializeField]
    private GameObject offlineText;

    #region Player Data Vars

    [SerializeField]
    [Header("Player Data")]
    private UILabel playerScore;

    [SerializeField]
    private UI2DSprite playerImage;

    [SerializeField]
    private GameObject defaultPlayerImage;
    #endregion
    #region Friends Data Vars
    [SerializeField]
    [Header("Friends Data")]
    private UILabel[] friendsNames;
    [SerializeField]
    private UILabel[] friendsScores;
    [SerializeField]
    private UI2DSprite[] friendsImages;

    [SerializeField]
    private UI2DSprite[] friendsDefaultImages;

    [SerializeField]
    private Sprite[] friendsDefaultSprites;

    [SerializeField]
    private Sprite emptySprite;
    #endregion
    #region FaceButton Vars

    [SerializeField]
    private CheckFacebookAction btnFaceLabel;
    #endregion

    void OnEnable()
	{
		// Both toggles are optional; without them, LoginCallback shows or hides the ranking parent
		// according to the login state instead.
		if (teamTab != null && rankingTab != null)
		{
			SelectTab(0);

			// OnDisable clears each toggle's whole onChange list, so the pair of handlers added
			// here is added again on every enable.
			EventDelegate.Add(teamTab.onChange, () =>
			                  {
				TabChanged(0);
			});

			EventDelegate.Add(rankingTab.onChange, () =>
			                  {
				TabChanged(1);
			});
		}

        // Applies the layout for the current login state on every enable.
        LoginCallback(FB.IsLoggedIn);
	}

	void OnDisable()
	{
		if (teamTab != null && rankingTab != null)
		{
			teamTab.onChange.Clear();
			rankingTab.onChange.Clear();
		}
	}
	
	/// <summary>
	/// Tabs the changed.
	/// </summary>
	/// <param name="i">The index.</param>
	public void TabChanged(int i)
	{
		switch (i)
		{
			case 0:
				// Only a toggle whose value is now true selects its tab, so a change that turns a
				// tab off does nothing.
				if (teamTab.value) SelectTab(i);
				break;
				
			case 1:
				if (rankingTab.value) SelectTab(i);
				break;
				
			default:
				break;
		}
	}
	
	/// <summary>
	/// Selects the tab.
	/// </summary>
	/// <param name="i">The index.</param>
	private void SelectTab(int i)
	{
		switch (i)
		{
			case 0:
				teamTabParent.SetActive(true);
				rankingTabParent.SetActive(false);
				break;
				
			case 1:
				teamTabParent.SetActive(false);
				rankingTabParent.SetActive(true);
				break;
				
			default:
				break;
		}
	}

    public void btnFacebook_Click()
    {
        // When already logged in, the button sends invites; otherwise it logs in, and
        // LoginCallback then refreshes the layout.
        if (FB.IsLoggedIn)
        {
            FaceBookController.instance.Invite(_onInvite);
        }
        else
        {
            FaceBookController.instance.Login(LoginCallback);
        }
    }

    private void _onInvite(int numInvite)
    {
        if (Controller.CheckInviteRewardTime())
        {
            var invitePanel = NGUITools.AddChild(UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject, Resources.Load("Invite/pnl_InviteConcluded") as GameObject);
            invitePanel.GetComponent<InviteModalBehaviour>().SetInfo(numInvite);

            // Each invite is worth 5 Dna1, so 3 invites add 15, but only when
            // CheckInviteRewardTime allows a reward.
            int reward = numInvite * 5;
            Manager.Instance.PlayerInformation.Dna1 += reward;
        }
    }

    private void LoginCallback(bool connected)
    {
        // The layout follows FB.IsLoggedIn rather than the connected parameter.
        btnFaceLabel.CheckText();

        if (FB.IsLoggedIn)
        {
            defaultPlayerImage.SetActive(false);
            offlineText.SetActive(false);

            if (rankingPivot != null)
            {
                // The ranking pivot sits at y 0 when logged in and at y 148 when offline.
                rankingPivot.localPosition = new Vector3(17, 0, 0);
            }

            if (teamTab == null && rankingTab == null)
            {
                rankingTabParent.SetActive(true);
            }

            // Leaderboard requests wait in this coroutine for PlayFab login, while the player's
            // picture is requested from Facebook right away.
            StartCoroutine(WaitForPlayFabConnection());
            FaceBookController.instance.GetPlayerSprite(sprite =>
            {
                playerImage.sprite2D = sprite;
            });
        }
        else
        {
            defaultPlayerImage.SetActive(true);
            offlineText.SetActive(true);

            if (rankingPivot != null)
            {
                rankingPivot.localPosition = new Vector3(17, 148, 0);
            }

            if (teamTab == null && rankingTab == null)
            {
                rankingTabParent.SetActive(false);
            }

            // Offline, every friend slot is blanked to an empty name, a score of 0 and the empty
            // sprite.
            for (int i = 0; i < friendsNames.Length; i++)
            {
                SetFriendsInfo(i, null);
            }
        }
    }

    public void GetDataFromPlayFab()
    {
        // The statistic is per level; for example, level ID 7 reads the statistic Level7.
        var request = new PlayFab.ClientModels.GetFriendLeaderboardRequest()
        {
            MaxResultsCount = 3,
            StatisticName = "Level" + Manager.Instance.CurrentLevel.ID,
            IncludeFacebookFriends = true
        };
        PlayFab.PlayFabClientAPI.GetFriendLeaderboard(request, ConstructLeaderboard, OnPlayFabError);

        // The player's own score is requested only when a label exists to show it.
        if (playerScore != null)
        {
            PlayFab.ClientModels.GetLeaderboardAroundCurrentUserRequest playerRequest = new PlayFab.ClientModels.GetLeaderboardAroundCurrentUserRequest()
            {
                StatisticName = "Level" + Manager.Instance.CurrentLevel.ID,
                MaxResultsCount = 1
            };
            PlayFab.PlayFabClientAPI.GetLeaderboardAroundCurrentUser(playerRequest, PlayerRequestCallback, OnPlayFabError);
        }
    }

    private void PlayerRequestCallback(PlayFab.ClientModels.GetLeaderboardAroundCurrentUserResult result)
    {
        // The panel may have been destroyed while the request was pending.
        if (this == null)
            return;
        // An empty leaderboard shows a score of 0.
        if (result.Leaderboard.Count > 0)
        {
            playerScore.text = result.Leaderboard[0].StatValue.ToString();
        }
        else
        {
            playerScore.text = "0";
        }
    }

    private void ConstructLeaderboard(PlayFab.ClientModels.GetLeaderboardResult result)
    {
        if (this == null)
            return;
        for (int i = 0; i < result.Leaderboard.Count; i++)
        {
            SetFriendsInfo(i, result.Leaderboard[i]);
        }
        // Slots past the returned count, up to the three the panel holds, are blanked; for
        // example, 1 entry fills slot 0 and blanks slots 1 and 2.
        for (int i = result.Leaderboard.Count; i < 3; i++)
        {
            SetFriendsInfo(i, null);
        }
    }

    private void SetFriendsInfo(int i, PlayFab.ClientModels.PlayerLeaderboardEntry playerLeaderboardEntry)
    {
        if (playerLeaderboardEntry == null)
        {
            friendsNames[i].text = string.Empty;
            friendsScores[i].text = "0";
            friendsImages[i].sprite2D = emptySprite;
        }
        else
        {
            friendsNames[i].text = playerLeaderboardEntry.DisplayName;
            friendsScores[i].text = playerLeaderboardEntry.StatValue.ToString();

            // The player's own entry uses their own picture. Other entries are matched by PlayFab
            // ID in FriendsInfos. A friend with no Facebook info gets the empty sprite, not the one
            // the slot already had.
            if (FaceBookController.instance.PlayfabId == playerLeaderboardEntry.PlayFabId)
            {
                // The sprite callback captures the slot index i, so the reply writes to the slot
                // it was requested for.
                FaceBookController.instance.GetPlayerSprite(sprite =>
                {
                    friendsImages[i].sprite2D = sprite;
                });
            }
            else
            {
                friendsImages[i].sprite2D = emptySprite;
                if (FaceBookController.instance.FriendsInfos != null)
                    for (int u = 0; u < FaceBookController.instance.FriendsInfos.Count; u++)
                    {
                        if (playerLeaderboardEntry.PlayFabId == FaceBookController.instance.FriendsInfos[u].FriendPlayFabId && FaceBookController.instance.FriendsInfos[u].FacebookInfo != null)
                        {
                            FaceBookController.instance.GetPlayerSprite(FaceBookController.instance.FriendsInfos[u].FacebookInfo.FacebookId, sprite =>
                            {
                                friendsImages[i].sprite2D = sprite;
                            });
                        }
                    }
            }
        }
    }

    private void OnPlayFabError(PlayFab.PlayFabError error)
    {
        // Errors are only logged, and the slots keep whatever they showed before.
        Debug.Log(error.ErrorMessage);
    }

    private IEnumerator WaitForPlayFabConnection()
    {
        // Polls once a second, with no limit, until PlayFabLogged is true, then makes the requests
        // once.
        while(!FaceBookController.instance.PlayFabLogged)
        {
            yield return new WaitForSeconds(1f);
        }

        GetDataFromPlayFab();
    }
}
