/*
 * Injected command that rebuilds the injected user's avatar data from their gacha data and the
 * avatar item dictionary.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class UpdateGachaDataCommand : Command
	{		
		public UpdateGachaDataCommand ()
		{
		}

		[Inject]
		public IAvatarItemDic avatarItemdic{get;set;}

		[Inject]
		public IUser user {get;set;}
		
		public override void Execute ()
		{				
			user.avatarData.UpdateAvatarData(user.gachaData, avatarItemdic);
		}		
	}
}
