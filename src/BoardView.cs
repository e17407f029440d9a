/*
 * A board view that spawns item views, places touch colliders tagged with indices, and turns tap
 * and drag gestures into index events. CreateViewComponent keys prefabs by the last segment of
 * their path. It spawns from the Gems pool when that pool knows the name; otherwise it registers
 * the prefab with GamePool and spawns it there. Either way it resets the item's view component and
 * returns it. Gestures are forwarded only while acceptingInput is true. ClearBoard empties
 * GamePool's temporary pool, removes child ComponentViews and destroys every remaining child.
 */
using System;
using Alsanor.Strange.Mediators;
using Alsanor.Hex4;
using UnityEngine;
using PathologicalGames;
using shaco;

public class BoardView : MediatableView, IBoardView
{
    public event Action<int> onDragStarted;
    /// <summary>
    /// Raised on each drag callback with the start index and the index currently under the drag.
    /// </summary>
    public event Action<int,int> onDragged;
    public event Action<int> onTapped;
    public event Action onApplicationQuit;
	public bool acceptingInput{ get; set;}

    public Alsanor.Hex4.IComponentView CreateViewComponent(string prefabPath_str, string id = null)
    {
        GameObject viewObject = null;

		// Only the final path segment is used as the pool key: " Prefabs/Game/Gem " trims to
		// "Prefabs/Game/Gem" and is keyed as "Gem".
		var strs = prefabPath_str.Trim().Split('/');
		string lastPrefabPath = strs[strs.Length - 1];

        if (PoolManager.Pools["Gems"].prefabs.ContainsKey(lastPrefabPath))
		{
            viewObject = PoolManager.Pools["Gems"].Spawn(lastPrefabPath, transform).gameObject;
			viewObject.SetLayerRecursively(viewObject.layer);
		}
		else
		{
			// Loads the full path only the first time a prefab name is seen, then spawns from
			// GamePool and parents the result under this view.
			if(!GamePool.instance.HasPrefabPool(lastPrefabPath)){
				var prefabTransform = shaco.ResourcesEx.LoadResourcesOrLocal<GameObject>(prefabPath_str);
				GamePool.instance.AddPrefab(prefabTransform.transform);
			}
			viewObject = GamePool.instance.Spawn(lastPrefabPath).gameObject;
			viewObject.AttachGameObjectAsChild(gameObject);
		}

		viewObject.name = lastPrefabPath + id ?? viewObject.name;

        var itemView = viewObject.GetComponent<Alsanor.Hex4.ComponentView>();
        var spiderView = viewObject.GetComponent<Alsanor.Hex4.SpiderComponentView>();
        // An object with neither view component gets a ComponentView added. A ComponentView takes
        // priority when both are present.
        if (itemView == null && spiderView == null)
        {
            itemView = viewObject.AddComponent<Alsanor.Hex4.ComponentView>();
        }
        if (itemView != null)
        {
			itemView.SetToInitalState();

            return itemView;
        }
        else if (spiderView != null)
        {
			spiderView.SetToInitalState();
            return spiderView;
        }
    
        Debug.LogError("BoardView CreateViewComponent null "+prefabPath_str);

        return null;
    }

    protected override void Awake(){
           
    }

    void Update()
    {
        if (gameObject.activeInHierarchy && Input.GetKey(KeyCode.Escape))
        {
            // Raised every frame that Escape is held while the view is active.
            onApplicationQuit();
        }
    }

	/// <summary>
	/// Creates a collider child at local x,y, appends "_" plus the index to its name (index 5 gives
	/// "_5"), and stores the index in TouchIndex for OnDrag and OnTap to read back.
	/// </summary>
	public void AddTouchCollider(float x, float y, int index)
    {
        GameObject go = ViewUtilitites.CreateChildObjectFromPrefab("Prefabs/Game/TouchCollider", gameObject);
        go.name += "_" + index;
        Vector3 localPos = go.transform.localPosition;
        localPos.x = x;
        localPos.y = y;
        go.transform.localPosition = localPos;
        var itc = go.GetComponent<TouchIndex>();
        itc.index = index;
	}

	private void OnDrag(DragGesture gesture) 
    {
		// Ignores the gesture while input is off or when there is no start object.
		if (!acceptingInput || gesture == null || gesture.StartSelection == null)
			return;

		GameObject startSelection = gesture.StartSelection;
		var whatIndex = GetIndex(startSelection);

		// onDragStarted fires only in the Started state. onDragged fires on every callback that
		// has a current selection, including the first one.
		if(gesture.State == GestureRecognitionState.Started && onDragStarted != null)
		{
			onDragStarted (whatIndex);
		}

		GameObject currentSelection = gesture.Selection;		
		if (startSelection != null && currentSelection != null)
		{
			if (onDragged != null)
			{
				int otherIndex = GetIndex(currentSelection);
                
				onDragged(whatIndex, otherIndex);
			}
		}
	}

	private void OnTap(TapGesture gesture)
	{
		if (!acceptingInput || gesture == null)
			return;

		if (gesture.Selection != null)
		{
			if (onTapped != null)
				onTapped(GetIndex(gesture.Selection));
		}
	}

	private int GetIndex(GameObject selection)
	{
		// Looks up TouchIndex by its type name, so every selectable object must carry one.
		var itc = selection.GetComponent("TouchIndex") as TouchIndex;
		return itc.index;
	}

    public void ClearBoard()
    {
        // Any exception during clearing is logged as an error instead of being propagated.
        try
        {
            GamePool.instance.ClearTmpPool();
            if (transform != null)
            {
                // ComponentViews are handed back to their pools before the remaining children are
                // destroyed.
                var milestoneEffectComps = transform.GetComponentsInChildren<Alsanor.Hex4.ComponentView>(true);
                for (int i = 0; milestoneEffectComps != null && i < milestoneEffectComps.Length; i++)
                {
                    milestoneEffectComps[i].Remove();
                }
                NGUITools.DestroyChildren(transform);
            }
        }
        catch (Exception)
        {
            Alsanor.Hex4.Log.Error("BoardView Clear null " + transform, string.Empty);
        }
    }

    public override void Remove()
    {

    }

    public void ResetBoard()
    {
        // Only the scale is reset; position and children are left as they are.
        transform.localScale = new Vector3(1, 1, 1);
    }
}
