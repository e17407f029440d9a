/*
 * The base class for world-map event activities, held as a static singleton that must be
 * registered with setInstance before getInstance is used. refreshActivity reads the view's current
 * maps, runs updateStartLevelId, then computes event level progress and pushes it to the view.
 * Subclasses can override refreshActivity, getLevelIdByIndex and checkClearLevelReward; the base
 * versions return 0 or do nothing.
 */
using System.Collections.Generic;
using Pitaya.Services;
using UnityEngine;

public class WorldMapActivity
{
	private static WorldMapActivity _instance;

	protected List<GameObject> _currentMap = new List<GameObject> ();

	public static void setInstance(WorldMapActivity instance)
	{
		_instance = instance;
	}

	public static WorldMapActivity getInstance()
	{
		// A missing instance only logs an error, so callers still receive null.
		if (_instance == null)
		{
			Alsanor.Hex4.Log.Error ("forget call setInstance before !");
		}

		return _instance;
	}

	public virtual void refreshActivity(
		IPitayaService pitayaService,Alsanor.Hex4.IActivityConfig activityConfig,
		Alsanor.Hex4.IUser userService,
		Alsanor.Hex4.IEventWorldMapView view
	)
	{
		// The maps are read and the start level is updated before the progress is computed and
		// sent to the view.
		_currentMap = view.GetCurrentEventWorldMaps ();
		updateStartLevelId (activityConfig);
		updateLevelProgressDefault (activityConfig, userService, view);
	}

	public virtual int getLevelIdByIndex(int indexLevel, Alsanor.Hex4.IUser userService)
	{
		return 0;
	}

	public virtual void checkClearLevelReward(
		Alsanor.Hex4.ManagedViewEventSignal managedViewEvent,
		Alsanor.Hex4.IUser userService,
		IPitayaService pitayaService, Alsanor.Hex4.ILevelList levelService,
		Alsanor.Hex4.IUIState uiState)
	{
	}

	private void updateLevelProgressDefault(Alsanor.Hex4.IActivityConfig activityConfig,
		Alsanor.Hex4.IUser userService,
		Alsanor.Hex4.IEventWorldMapView view)
	{
		// clac index
		int indexStart = LevelType.EVENT_AREAR_START_LEVEL - LevelType.EVENT_BASE_LEVEL; 
		// This counts the levels reached past the area's starting index. Example: if the start
		// index is 10 and maxEventLevelIndex is 14, indexLeft is 4 and the stars at indices 10 to
		// 13 are collected.
		int indexLeft = userService.maxEventLevelIndex - indexStart;

		// clac star
		var allStars = new List<int>();

		// When the user has not passed the start index, the count is clamped to 0 and the star
		// array goes out empty.
		if (indexLeft <= 0)
		{
			// left nothing
			indexLeft = 0;
		}
		else
		{
			// The loop reads eventLevelStars up to but not including maxEventLevelIndex, so that
			// array needs at least that many entries.
			for (int i = indexStart; i < userService.maxEventLevelIndex; ++i)
			{
				allStars.Add(userService.eventLevelStars[i]);
			}	
		}

		// The view receives the count, one star value per level counted, the user's newLevelIndex
		// and the configured eventJumpLevel.
		view.UpdateLevelProgress(
			indexLeft, allStars.ToArray(),
			userService.newLevelIndex,
			activityConfig.eventJumpLevel
		);
	}

	public static void updateStartLevelId(Alsanor.Hex4.IActivityConfig activityConfig)
	{
	}


}
