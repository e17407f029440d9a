namespace Alsanor.Hex4
{
	// The HUD's fly animations; STAGE_FLY_STAR_n is the n-th star reached (GameHUDMediator casts the star's number).
	public enum UIAnimationID
	{
		STAGE_FLY_STAR_1 = 1,
		STAGE_FLY_STAR_2 = 2,
		STAGE_FLY_STAR_3 = 3,
		APP_FLY_HEART,
		STAGE_FLY_BANNER,
		STAGE_FLY_ITEM,
		STAGE_CHANGE_ALL_COLOR,
		STAGE_COMPANION_FLY_HEAD,
	}
}
