/*
 * Board view: it reports drag start, drag and tap by index and app quit, toggles input, creates
 * component views from prefab paths, adds touch colliders and clears.
 */
using System;
using Alsanor.Strange.Mediators;

public interface IBoardView : IMediatableView
{
	event Action<int> onDragStarted;
	event Action<int,int> onDragged;
	event Action<int> onTapped;
	event Action onApplicationQuit;
	bool acceptingInput { get; set; }
	Alsanor.Hex4.IComponentView CreateViewComponent(string prefabPath_str, string id = null);
	void AddTouchCollider(float x, float y, int index);
	void ClearBoard();
}
