/*
 * Holds the continuous login bonus reward infos keyed by int, refreshed as IUpdateable.
 */
using System.Collections.Generic;

public interface IContinousLoginBonusConfig : Alsanor.Hex4.IUpdateable
{
	Dictionary<int, ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo> continousLoginBonusRewardInfos { get; set; }
}
