/*
 * When the player is logged in through FB and the summed score is above zero, posts that score as
 * a PlayFab user statistic named after the current level, then prints a success or error message
 * from the callbacks.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

public class PlayfabPostScore : MonoBehaviour
{
    public void PostScore()
    {
        if (FB.IsLoggedIn)
        {
            var score = Convert.ToInt32(Formulas.Instance.SumScore);
            if (score > 0)
            {
                var stats = new Dictionary<string, int>();
                // The key joins "Level" with the level ID, so ID 7 gives "Level7"; SumScore is
                // converted again here rather than reusing score.
                stats.Add("Level" + Manager.Instance.CurrentLevel.ID, Convert.ToInt32(Formulas.Instance.SumScore));
                storeStats(stats);
            }
        }
    }

    void storeStats(Dictionary<string, int> stats)
    {
        var request = new UpdateUserStatisticsRequest();
        request.UserStatistics = stats;
        PlayFabClientAPI.UpdateUserStatistics(request, StatsUpdated, OnPlayFabError, null);
    }

    void StatsUpdated(UpdateUserStatisticsResult result)
    {
        print("POST PlayFab score! " + result.CustomData);
    }

    void OnPlayFabError(PlayFabError error)
    {
        print("Error on POST PlayFab score!!! " + error.ErrorMessage);
    }
}
