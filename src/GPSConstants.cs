/*
 * Holds the string IDs for Google Play Games Services achievements and one leaderboard as public
 * constants, so game code can refer to each entry by a descriptive name instead of repeating the
 * raw ID. The class has no state and no methods. Callers read a field and pass its value wherever
 * an achievement or leaderboard ID string is expected. Because the fields are const, their values
 * are copied into calling code at compile time, so an edited value takes effect only after every
 * reader is rebuilt. Entries follow no grouping or sort order, so look them up by name.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Google Play Games Services
/// </summary>
public static class GPSConstants
{
    /// <summary>
    /// Values are opaque IDs that are compared as exact, case-sensitive strings. They share the
    /// same leading characters and differ only at the end, so a one-character slip there points at
    /// another entry instead of failing to compile.
    /// </summary>
    public const string achievement_jump_between_palms_5_times_in_one_surf = "CgkIi7_0k9kfEAIQHw";
    /// <summary>
    /// Per-run goals are spelled in_one_surf in some names and in_1_surf in others, as in
    /// score_400_in_1_surf, so a search for one spelling misses the other.
    /// </summary>
    public const string achievement_score_5000_in_one_surf = "CgkIi7_0k9kfEAIQFw";
    public const string achievement_play_in_close_camera_mode = "CgkIi7_0k9kfEAIQCA";
    public const string achievement_collect_30_2x = "CgkIi7_0k9kfEAIQSA";
    public const string achievement_collect_3_magnets_and_3_helmets_in_one_surf = "CgkIi7_0k9kfEAIQIw";
    public const string achievement_score_6000_in_tilt_control_and_close_camera_mode = "CgkIi7_0k9kfEAIQHQ";
    public const string achievement_collect_10_helmets_in_one_surf = "CgkIi7_0k9kfEAIQaA";
    public const string achievement_connect_with_facebook = "CgkIi7_0k9kfEAIQCg";
    /// <summary>
    /// This name differs from achievement_collect_1000_coins only by the in_1_surf suffix. The two
    /// hold different values, so picking the wrong one reports to a different entry.
    /// </summary>
    public const string achievement_collect_1000_coins_in_1_surf = "CgkIi7_0k9kfEAIQdg";
    public const string achievement_score_250_without_collecting_coins = "CgkIi7_0k9kfEAIQDg";
    public const string achievement_jump_and_slide_quickly_20_times = "CgkIi7_0k9kfEAIQQg";
    public const string achievement_collect_100_coins_while_flying = "CgkIi7_0k9kfEAIQcQ";
    /// <summary>
    /// Score goals form a ladder of separate fields: 100, 400 and 900, then 5000, 12000, 35000,
    /// 50000, 65000, 80000, 100000, 120000 and 150000, each with its own ID.
    /// </summary>
    public const string achievement_score_400_in_1_surf = "CgkIi7_0k9kfEAIQBg";
    public const string achievement_score_12000_in_one_surf = "CgkIi7_0k9kfEAIQJA";
    public const string achievement_invite_your_friends_to_play_kite_surfer = "CgkIi7_0k9kfEAIQFg";
    public const string achievement_fly_5_times = "CgkIi7_0k9kfEAIQRQ";
    /// <summary>
    /// This field and turn_sideways_50_times_in_one_surf share a count but not an ID; the suffix is
    /// the only thing that tells them apart.
    /// </summary>
    public const string achievement_turn_sideways_50_times = "CgkIi7_0k9kfEAIQLQ";
    public const string achievement_score_10000_without_power_ups = "CgkIi7_0k9kfEAIQLA";
    public const string achievement_collect_30_coins_while_flying_in_one_surf = "CgkIi7_0k9kfEAIQMQ";
    public const string achievement_turn_sideways_50_times_in_one_surf = "CgkIi7_0k9kfEAIQVg";
    public const string achievement_jump_between_palms_10_times = "CgkIi7_0k9kfEAIQCQ";
    public const string achievement_jump_and_slide_quickly_15_times_in_one_surf = "CgkIi7_0k9kfEAIQXQ";
    public const string achievement_slide_under_the_arch_10_times_in_one_surf = "CgkIi7_0k9kfEAIQTA";
    public const string achievement_score_35000_in_one_surf = "CgkIi7_0k9kfEAIQRA";
    public const string achievement_score_8000_holding_your_device_upside_down = "CgkIi7_0k9kfEAIQOw";
    public const string achievement_collect_1500_coins = "CgkIi7_0k9kfEAIQJQ";
    public const string achievement_collect_1000_coins = "CgkIi7_0k9kfEAIQFQ";
    public const string achievement_play_in_tilt_control_mode = "CgkIi7_0k9kfEAIQCw";
    public const string achievement_collect_30_magnets = "CgkIi7_0k9kfEAIQcw";
    public const string achievement_destroy_20_palms_with_helmet = "CgkIi7_0k9kfEAIQPQ";
    public const string achievement_collect_30_coins_in_1_surf = "CgkIi7_0k9kfEAIQAw";
    public const string achievement_collect_5_magnets_in_one_surf = "CgkIi7_0k9kfEAIQKg";
    public const string achievement_jump_over_the_bridge_5_times_in_one_surf = "CgkIi7_0k9kfEAIQFA";
    /// <summary>
    /// The without_missing_coins goals exist in a plain form and a tilt_control_mode form
    /// (score_2000_without_missing_coins_in_tilt_control_mode), and each variant is its own field.
    /// </summary>
    public const string achievement_score_1600_without_missing_coins = "CgkIi7_0k9kfEAIQLw";
    public const string achievement_use_rewind_10_times = "CgkIi7_0k9kfEAIQJg";
    /// <summary>
    /// Collecting rewinds, using rewinds and rewinding after a fail are separate families of
    /// fields, as in collect_5_rewinds, use_1_rewind and rewind_5_times_after_fail_in_one_surf.
    /// </summary>
    public const string achievement_collect_5_rewinds = "CgkIi7_0k9kfEAIQZA";
    public const string achievement_collect_30_helmets = "CgkIi7_0k9kfEAIQcA";
    public const string achievement_jump_over_the_bridge_20_times_in_one_surf = "CgkIi7_0k9kfEAIQcg";
    public const string achievement_jump_over_the_boat_15_times_in_one_surf = "CgkIi7_0k9kfEAIQZw";
    public const string achievement_score_4500_without_power_ups = "CgkIi7_0k9kfEAIQHA";
    public const string achievement_rewind_10_times_after_fail_in_one_surf = "CgkIi7_0k9kfEAIQXw";
    public const string achievement_score_5000_holding_your_device_vertically = "CgkIi7_0k9kfEAIQOA";
    public const string achievement_collect_1000_coins_in_tilt_control_mode = "CgkIi7_0k9kfEAIQGA";
    public const string achievement_jump_over_the_bridge_15_times_in_one_surf = "CgkIi7_0k9kfEAIQWg";
    public const string achievement_score_20000_in_one_surf_without_power_ups = "CgkIi7_0k9kfEAIQSw";
    public const string achievement_slide_under_the_arch_20_times_in_one_surf = "CgkIi7_0k9kfEAIQYw";
    public const string achievement_score_65000_in_one_surf = "CgkIi7_0k9kfEAIQWA";
    public const string achievement_collect_100_coins_in_one_surf = "CgkIi7_0k9kfEAIQEg";
    public const string achievement_collect_300_coins_in_one_surf = "CgkIi7_0k9kfEAIQKQ";
    public const string achievement_collect_20_helmets = "CgkIi7_0k9kfEAIQKw";
    public const string achievement_slide_under_5_bridge_in_one_surf = "CgkIi7_0k9kfEAIQHg";
    public const string achievement_score_100000_in_one_surf = "CgkIi7_0k9kfEAIQZQ";
    /// <summary>
    /// Tilt-control goals appear as plain scores at 8000 and 25000, at 6000 combined with close
    /// camera mode, and as play_in_tilt_control_mode with no score.
    /// </summary>
    public const string achievement_score_25000_in_tilt_control_mode = "CgkIi7_0k9kfEAIQUg";
    public const string achievement_collect_2_magnets_in_1_surf = "CgkIi7_0k9kfEAIQBQ";
    public const string achievement_use_1_rewind = "CgkIi7_0k9kfEAIQBA";
    public const string achievement_like_surfer_on_fb = "CgkIi7_0k9kfEAIQEA";
    public const string achievement_score_80000_in_one_surf = "CgkIi7_0k9kfEAIQXA";
    public const string achievement_score_3000_without_jumping = "CgkIi7_0k9kfEAIQNQ";
    public const string achievement_collect_10_magnets_in_one_surf = "CgkIi7_0k9kfEAIQbw";
    public const string achievement_score_1500_without_power_ups = "CgkIi7_0k9kfEAIQEQ";
    public const string achievement_jump_between_palms_15_times_in_one_surf = "CgkIi7_0k9kfEAIQYA";
    public const string achievement_slide_under_the_bridge_15_times_in_one_surf = "CgkIi7_0k9kfEAIQYg";
    public const string achievement_jump_over_the_boat_5_times_in_one_surf = "CgkIi7_0k9kfEAIQKA";
    public const string achievement_fly_2_times_in_one_surf = "CgkIi7_0k9kfEAIQPA";
    public const string achievement_score_2500_without_sliding = "CgkIi7_0k9kfEAIQMg";
    public const string achievement_jump_and_slide_quickly_30_times = "CgkIi7_0k9kfEAIQUA";
    public const string achievement_score_2000_without_missing_coins_in_tilt_control_mode = "CgkIi7_0k9kfEAIQPw";
    public const string achievement_slide_under_the_arch_15_times_in_one_surf = "CgkIi7_0k9kfEAIQXg";
    public const string achievement_collect_5_helmets = "CgkIi7_0k9kfEAIQGQ";
    public const string achievement_slide_under_the_arch_30_times = "CgkIi7_0k9kfEAIQTg";
    public const string achievement_jump_between_palms_20_times_in_one_surf = "CgkIi7_0k9kfEAIQdQ";
    public const string achievement_destroy_10_rocks_with_helmet = "CgkIi7_0k9kfEAIQMA";
    /// <summary>
    /// This is the only field with the leaderboard_ prefix, though it sits among the achievement
    /// IDs; pass it where a leaderboard ID is expected.
    /// </summary>
    public const string leaderboard_kite_surfer_scores = "CgkIi7_0k9kfEAIQAQ";
    public const string achievement_jump_over_the_bridge_30_times = "CgkIi7_0k9kfEAIQSg";
    public const string achievement_score_100_in_1_surf = "CgkIi7_0k9kfEAIQAg";
    public const string achievement_collect_2_rewinds_in_one_surf = "CgkIi7_0k9kfEAIQWQ";
    public const string achievement_jump_between_palms_30_times = "CgkIi7_0k9kfEAIQUw";
    /// <summary>
    /// jump_and_slide_quickly has per-surf steps at 10, 15 and 20, plus counts of 20 and 30 without
    /// the suffix. The two 20-count fields differ only by that suffix.
    /// </summary>
    public const string achievement_jump_and_slide_quickly_10_times_in_one_surf = "CgkIi7_0k9kfEAIQRg";
    public const string achievement_fly_3_times = "CgkIi7_0k9kfEAIQIQ";
    public const string achievement_collect_20_2x = "CgkIi7_0k9kfEAIQPg";
    /// <summary>
    /// Per-surf coin goals run 30, 50, 100, 250, 300, 500, 600, 700, 800, 900 and 1000, switching
    /// between the in_1_surf and in_one_surf spellings along the way.
    /// </summary>
    public const string achievement_collect_900_coins_in_1_surf = "CgkIi7_0k9kfEAIQaw";
    public const string achievement_jump_over_the_boat_10_times_in_one_surf = "CgkIi7_0k9kfEAIQVA";
    public const string achievement_score_50000_in_one_surf = "CgkIi7_0k9kfEAIQTw";
    public const string achievement_slide_under_the_arch_20_times = "CgkIi7_0k9kfEAIQLg";
    public const string achievement_collect_600_coins_in_1_surf = "CgkIi7_0k9kfEAIQQA";
    public const string achievement_turn_sideways_30_times_in_one_surf = "CgkIi7_0k9kfEAIQOg";
    public const string achievement_jump_over_the_bridge_10_times_in_one_surf = "CgkIi7_0k9kfEAIQVQ";
    public const string achievement_collect_3_rewinds = "CgkIi7_0k9kfEAIQUQ";
    public const string achievement_collect_50_coins_in_1_surf = "CgkIi7_0k9kfEAIQBw";
    public const string achievement_turn_sideways_40_times_in_one_surf = "CgkIi7_0k9kfEAIQRw";
    public const string achievement_slide_under_the_bridge_30_times = "CgkIi7_0k9kfEAIQQQ";
    public const string achievement_collect_250_coins_in_one_surf = "CgkIi7_0k9kfEAIQIg";
    public const string achievement_skip_this_mission = "CgkIi7_0k9kfEAIQNA";
    public const string achievement_score_120000_in_one_surf = "CgkIi7_0k9kfEAIQbg";
    public const string achievement_rate_surfer_on_appstore = "CgkIi7_0k9kfEAIQDQ";
    public const string achievement_collect_7_magnets_in_one_surf = "CgkIi7_0k9kfEAIQOQ";
    public const string achievement_jump_between_palms_10_times_in_one_surf = "CgkIi7_0k9kfEAIQSQ";
    public const string achievement_score_900_in_one_surf = "CgkIi7_0k9kfEAIQDA";
    public const string achievement_use_3_rewinds_after_fail_in_one_surf = "CgkIi7_0k9kfEAIQGg";
    public const string achievement_jump_and_slide_quickly_20_times_in_one_surf = "CgkIi7_0k9kfEAIQaQ";
    public const string achievement_fly_3_times_in_one_surf = "CgkIi7_0k9kfEAIQbQ";
    public const string achievement_collect_50_coins_while_flying = "CgkIi7_0k9kfEAIQWw";
    /// <summary>
    /// Each combination of power-ups is its own field. For example, this one names helmets, magnets
    /// and 2x, while collect_3_magnets_and_3_helmets_in_one_surf names only two kinds.
    /// </summary>
    public const string achievement_collect_3_helmets_3_magnets_and_3_2x_in_one_surf = "CgkIi7_0k9kfEAIQbA";
    public const string achievement_score_8000_in_tilt_control_mode = "CgkIi7_0k9kfEAIQJw";
    public const string achievement_jump_over_the_boat_20_times_in_one_surf = "CgkIi7_0k9kfEAIQag";
    /// <summary>
    /// The spelling fly_1_times must be used exactly as it stands. The fly goals also include
    /// fly_3_times, fly_5_times and fly_10_times, plus fly_2_times_in_one_surf and
    /// fly_3_times_in_one_surf.
    /// </summary>
    public const string achievement_fly_1_times = "CgkIi7_0k9kfEAIQDw";
    public const string achievement_score_150000_in_one_surf = "CgkIi7_0k9kfEAIQdA";
    public const string achievement_collect_800_coins_in_1_surf = "CgkIi7_0k9kfEAIQVw";
    public const string achievement_rewind_5_times_after_fail_in_one_surf = "CgkIi7_0k9kfEAIQQw";
    public const string achievement_share_your_score_on_fb = "CgkIi7_0k9kfEAIQEw";
    /// <summary>
    /// The word order here differs from the slide_under_the_arch_N_times_in_one_surf entries, so a
    /// name pattern built from those will not match this field.
    /// </summary>
    public const string achievement_slide_5_times_under_the_arch_in_one_surf = "CgkIi7_0k9kfEAIQGw";
    public const string achievement_collect_20_power_ups_in_one_surf = "CgkIi7_0k9kfEAIQNw";
    public const string achievement_fly_10_times = "CgkIi7_0k9kfEAIQZg";
    public const string achievement_collect_20_magnets = "CgkIi7_0k9kfEAIQMw";
    public const string achievement_turn_sideways_10_times_in_one_surf = "CgkIi7_0k9kfEAIQIA";
    public const string achievement_collect_500_coins_in_one_surf = "CgkIi7_0k9kfEAIQNg";
    public const string achievement_collect_700_coins_in_1_surf = "CgkIi7_0k9kfEAIQTQ";
    /// <summary>
    /// slide_under_the_bridge appears with 15 in_one_surf and with 20 and 30 unsuffixed, while the
    /// 5-count entry is spelled slide_under_5_bridge_in_one_surf.
    /// </summary>
    public const string achievement_slide_under_the_bridge_20_times = "CgkIi7_0k9kfEAIQYQ";
}
