/*
 * Facebook contract with Login and Logout and their onLogin and onLogout events, a settable
 * FacebookState, the user's ids and name, the friends playing the game, friend scores per level
 * index, SavePersistentData, and the basic data, request, friend scores, image, MFS and companion
 * precharge sub-services.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IFacebookService
	{
		event Action onLogin;
		event Action onLogout;
		FacebookState state { get; set; }
		string userId { get; }
		string userName { get; }
		string facebookId { get; }
		List<FacebookUser> usersPlayingGame { get; }
		FacebookBasicDataSubService basicDataService { get; }
		FacebookRequestSubService requestService { get; }
		FacebookFriendScoresSubService friendScoresService { get; }
		FacebookImageService imageService { get; }
		FacebookMFSSubService mfsService { get; }
		FacebookCompanionPrechargeSubService companionPrechargeService { get; }
		void Login();
		void Logout();
		List<FacebookUser> GetUsersWithScoresForLevel(int levelIndex);
		void SavePersistentData();
	}
}
