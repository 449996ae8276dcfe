/// <summary>
/// Holds the achievement and leaderboard identifier strings that the post-game screen passes to
/// Social score and progress reports.
/// </summary>
public static class GooglePlayGamesClass
{
	public const string achievement_start_the_hunt = "ACHIEVEMENT_START_THE_HUNT_ID";
	public const string achievement_way_to_go = "ACHIEVEMENT_WAY_TO_GO_ID";
	public const string achievement_shine_so_bright = "ACHIEVEMENT_SHINE_SO_BRIGHT_ID";
	public const string achievement_money_money_money = "ACHIEVEMENT_MONEY_MONEY_MONEY_ID";

	public const string leaderboard_collected_coins = "LEADERBOARD_COLLECTED_COINS_ID";
    public const string achievement_just_one_more_try = "ACHIEVEMENT_JUST_ONE_MORE_TRY_ID";
}
