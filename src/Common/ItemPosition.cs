namespace Alsanor.Hex4
{
	public enum ItemPosition
	{
		// the skill_type of an avatar item or mini character that gives a passive skill
		// (AvatarItemDic.SKILL_TYPE.NEGATIVE; 1 is an active skill)
		SKILL = 2
	}
}
