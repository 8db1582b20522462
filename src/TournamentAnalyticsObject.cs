/*
 * Static fields that hold one tournament level's details and the day, week and month scores,
 * ranks, winners, groups and rewards for analytics. The suffixes _d, _w and _m mark day, week and
 * month. Most string fields start as "none" rather than null.
 */
using UnityEngine;
using Match3Engine;

public class TournamentAnalyticsObject{
    public static string ABGroupName = "none";
    public static int bundleVersion;
    public static int levelVersion;
    public static Match2Type type;
    public static int levelId;
    public static int levelMatId;
    public static bool isTutorial;
    public static bool completed;
    public static int total_score;
    ///pre_level
    public static int score_pre;
    ///rec_level
    public static int score_rec;
    ///day_score
    public static int score_d;
    ///week_score
    public static int score_w;
    ///month_score
    public static int score_m;
    ///day_rank
    public static int ranking_d;
    ///week_rank
    public static int ranking_w;
    ///month_rank
    public static int ranking_m;
    public static bool winner_d;
    public static bool winner_w;
    public static bool winner_m;
    public static int winner_d_rank;
    public static int winner_w_rank;
    public static int winner_m_rank;
    public static bool isDepositor;
    public static string key = "none";
    public static string group_id_d = "none";
    public static string group_id_w = "none";
    public static string group_id_m = "none";
    public static int group_rank_d;
    public static int group_rank_w;
    public static int group_rank_m;
    public static bool tour_fin_d;
    public static bool tour_fin_w;
    public static bool tour_fin_m;
    public static string player_id = "none"; 
    public static string reward_id_d = "none";
    public static string reward_id_w = "none";
    public static string reward_id_m = "none";
    public static bool tour_leaderb;
    public static string username = "none";
    public static bool hint;
    
    /// <summary>
    /// Adds only the day, week and month scores. Example: 10, 40 and 120 give 170. total_score,
    /// score_pre and score_rec are not included.
    /// </summary>
    public static int TotalScores { get  {return score_d + score_m + score_w;}}

}
