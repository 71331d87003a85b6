using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// Global constants, PlayerPrefs keys and switches. Building one loads GAME_CONFIGURATION.
/// </summary>
public class Controller
{
    public static GameConfiguration GAME_CONFIGURATION;

    // Current level, set when a stage is chosen; its map is Resources/Maps/<CURRENT_LEVEL>.
    public static int CURRENT_LEVEL = 1;
    public static bool IsVictorious = false;
    public static int LEFT_MOVES = 0;
    public static int TOTAL_MOVES = 0;
    public static int ADS_PER_LEVEL = 0;
    public static bool SHOW_INTRO = true;
    public static bool IsFacebookLogin = false;

    public const int MAX_STAGE = 120;
    public const int MIN_MATCH_NUMBER = 3;
    // 400-pixel tiles over 300 pixels per unit are 1.33 units apart, so diagonal neighbours
    // stay within the 2-unit adjacency.
    public const float DEFAULT_PIXEL_PER_UNIT = 300f;
    public const float BALL_FALL_SPEED = 0.1f;
    public const float BALL_MOVIMENT_DURATION = 0.3f;
    public const float DEFAULT_BALL_ANIM_SPEED = 0.1f;
    public const float MATCH_CHECK_DELAY = 1f;
    public const int BOUNCE_CHECK_DELAY = 3;
    public const float MONSTERS_LIFE_LABEL_DURATION = 1.5f;
    public const float TIME_LOADING_SCENE = 1f;
    public const int TRAPS_TIMES = 3;
    public const int MAX_CRYSTAL_DROPS = 2;
    public const int MAX_KEY_DROP = 1;
    public const int LUCKY_CHANCE_COST = 10;
    // Minutes between roulette spins.
    public const int DELAY_ROULETTE = 1440;
    // Hours between two invite rewards.
    public const int INVITE_REWARD_HOURS = 24;

    public const string DATA_SET_NAME = "PlayerData";
    public const string TEST_USER_ID = "TestUser";
    public const string FIRST_OBJECTIVE = "FirstObjective";
    public const string FIRST_TIME_GAME_OVER = "FirstTimeGameOver";
    public const string FIRST_TIME_PRE_GAME = "FirstTimePreGame";
    public const string MOVES_INDICATOR_KEY = "MovesIndicator";
    public const string NO_ADS_KEY = "NoAds";
    public const string NO_MORE_MOVES_KEY = "NoMoreMoves";
    public const string LAST_INVITE_REWARD_KEY = "LastInviteReward";
    public const string ONLINE_CHECK_URL = "http://www.google.com";
    public const int LOADING_TIPS = 3;

    public static readonly string[] TUTORIALS_SPRITES = { "intro_01", "intro_02", "intro_03" };

    // Bomb reach by hero level step (see Bomb.Awake).
    public static readonly Dictionary<int, int> BOMB_RANGE = new Dictionary<int, int>
    {
        {1, 4}, {5, 6}, {10, 8}, {15, 10}, {20, 12}
    };

    // Score multiplier of each combo tier.
    public static readonly Dictionary<BallModifiers, float> BALL_MODIFIERS = new Dictionary<BallModifiers, float>
    {
        {BallModifiers.none, 1f}, {BallModifiers.simple, 1.5f}, {BallModifiers.good, 2f}, {BallModifiers.great, 3f}
    };

    public Controller()
    {
        GAME_CONFIGURATION = JsonReader.Deserialize<GameConfiguration>(Resources.Load<TextAsset>("Settings/GameConfiguration").text);
    }

    /// <summary>
    /// True at most once every INVITE_REWARD_HOURS; a true answer starts the next wait.
    /// </summary>
    public static bool CheckInviteRewardTime()
    {
        if (PlayerPrefs.HasKey(LAST_INVITE_REWARD_KEY) &&
            DateTime.Now - DateTime.Parse(PlayerPrefs.GetString(LAST_INVITE_REWARD_KEY)) < TimeSpan.FromHours(INVITE_REWARD_HOURS))
            return false;

        PlayerPrefs.SetString(LAST_INVITE_REWARD_KEY, DateTime.Now.ToString());
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Requests ONLINE_CHECK_URL and tells the callback whether it answered.
    /// </summary>
    public static IEnumerator CheckOnline(Action<bool> callback)
    {
        WWW www = new WWW(ONLINE_CHECK_URL);
        yield return www;
        callback(string.IsNullOrEmpty(www.error));
    }

    public static string LoadingTips()
    {
        return Localization.Get("LoadingTip" + UnityEngine.Random.Range(1, LOADING_TIPS + 1));
    }
}
