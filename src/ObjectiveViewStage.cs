/*
 * Shows one objective as a count label plus one or more icon sprites side by side. SetSprites
 * spawns the icons from a prefab, centres them on zero and widens the widget when there are
 * several. SetValue shows a rise at once; an animated drop only lowers the target, and Update then
 * counts the shown value down by one per tick. The hideLabel flag given to SetValue is stored by
 * UpdateScoreText and reused on those later ticks.
 */
using UnityEngine;
using System;
using Alsanor.NumberUtils;
using Alsanor.Hex4;
using System.Collections.Generic;

public class ObjectiveViewStage : MonoBehaviour
{
    private const string OBJECTIVES_SUBFOLDER = "";
    public UILabel amountLabel;
    public UISprite checkMarkSprite;
    public UISprite objectiveFailedSprite;
    public UISprite iconSpritePrefab;
    public UISprite iconSpritePrefabMulti;
    public GameObject iconContainer;

    public float single_label_x;
    public float multi_label_x;

    public GameObject multi_bg;
    public Animation objectiveAni;

    public float iconScale = 1.0f;
    public float iconGap = 0.8f;
    public int boxPadding = 175;

    public IList<string> spriteNames { get; private set; }

    private UIWidget widget;
    private const float TICKS_PER_SECOND = 15f;
    private const int SPRITE_SIZE = 140;
    private int _value;
    private int _targetValue;
    private float nextUpdateTime;
    private bool hideLabel;
    
    private void Awake()
    {
        widget = GetComponent<UIWidget>();
        if (iconSpritePrefab == null) 
        {
            Log.Info(">>>>>>> missing icon prefab " + gameObject.name);
        } 
        nextUpdateTime = 0;
    }

    public void PlayObjectiveAnimation(int value) {
        // Compares against the previous target, so this must run before SetValue; afterwards
        // _targetValue equals value and the shake never plays. The clip is played backwards from
        // its end.
        if (_targetValue > value && _targetValue > 0 && objectiveAni != null) {
            objectiveAni["objective_shake"].speed = -1;
            objectiveAni["objective_shake"].time = objectiveAni["objective_shake"].length;
            objectiveAni.wrapMode = WrapMode.Once;
            objectiveAni.Play("objective_shake");
        }
    }

	public void SetValue(int value, bool animate, bool hideLabel)
    {
        _targetValue = value;
        // Rises and non-animated changes apply at once; an animated drop leaves _value above the
        // target for Update to step down.
        if (!animate || _value < _targetValue)
        {
            _value = _targetValue;
            UpdateScoreText(hideLabel);
        }
    }

    public void SetCheckmarkVisible(bool visible)
    {
        SetVisible(checkMarkSprite, visible);
    }

    public void SetObjectiveFailedVisible(bool visible)
    {
        SetVisible(objectiveFailedSprite, visible);
    }

    private void SetVisible(UISprite sprite, bool visible)
    {
        NGUITools.SetActive(sprite.gameObject, visible);
    }

    public void SetSprites(IList<string> spriteNames)
    {
        int spriteCount = spriteNames.Count;
        // mid is the centre index, so offsets are symmetric: three sprites give -1, 0, 1 and two
        // give -0.5, 0.5.
        float mid = (spriteCount - 1) / 2f;

        bool multiSprite = false;

        if(spriteCount > 1) {
            amountLabel.transform.localPosition = new Vector3(multi_label_x, amountLabel.transform.localPosition.y, amountLabel.transform.localPosition.z);

            if (multi_bg != null) {
                multi_bg.SetActive(true);
            }

            multiSprite = true;
        } else {
            amountLabel.transform.localPosition = new Vector3(single_label_x, amountLabel.transform.localPosition.y, amountLabel.transform.localPosition.z);

            if (multi_bg != null) {
                multi_bg.SetActive(false);
            }
        }

		for (int i = 0; i < spriteCount; i++)
        {
            string spriteName = spriteNames[i];
            CreateSprite(spriteName, (i - mid), multiSprite);
        }
        if (spriteCount > 1)
        {
            // Width is multiplied by the current width, so each call compounds: 100 with three
            // sprites becomes 210.
            widget.width = (int)(widget.width * spriteCount * 0.7f);
        }
        this.spriteNames = spriteNames;
    }

    private void CreateSprite(string spriteName, float offset, bool isMulti)
    {
        // The placeholder is destroyed on both branches; the real object is cloned from the multi
        // or single prefab under iconContainer, or under this object when no container is set.
        GameObject go = new GameObject();
        if (iconContainer != null)
        {
            Destroy(go);
            if(isMulti) {
                go = NGUITools.AddChild(iconContainer, iconSpritePrefabMulti.gameObject);
            } else {
                go = NGUITools.AddChild(iconContainer, iconSpritePrefab.gameObject);
            }
        } 
        else 
        {
            Destroy(go);
            if(isMulti) {
                go = NGUITools.AddChild(gameObject, iconSpritePrefabMulti.gameObject);
            } else {
                go = NGUITools.AddChild(gameObject, iconSpritePrefab.gameObject);
            }
        }

        go.transform.localScale = new Vector3(iconScale, iconScale, 0);
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.spriteName = OBJECTIVES_SUBFOLDER + spriteName;
        UISpriteData spritedata = sprite.atlas.GetSprite(OBJECTIVES_SUBFOLDER + spriteName);
        float h = (float)(spritedata.height + spritedata.paddingTop + spritedata.paddingBottom);
        float w = (float)(spritedata.width + spritedata.paddingLeft + spritedata.paddingRight);
        // Height over width, padding included, keeps the aspect: a 100 by 50 sprite gives 0.5, so
        // a 140 wide icon is 70 high.
        float ratio = h/w;
        Vector3 position = sprite.transform.localPosition;
        // With the defaults one offset step is 0.8 × 175 = 140 units, so offset -1 lands at x =
        // -140.
        position.x = offset * iconGap * boxPadding;

        // Names containing "boss" get a fixed width of 200 whatever iconScale is; others use
        // spriteSize, 140 × iconScale.
        if(spriteName.Contains("boss"))	{
            sprite.width = 200;
            sprite.height = (int)(200 * ratio);
        }	else {
            sprite.width = this.spriteSize;
            sprite.height = (int)(this.spriteSize * ratio);
        }

        sprite.transform.localPosition = position;
    }

    private int spriteSize
    {
        get
        {
            return (int)(SPRITE_SIZE * iconScale);
        }
    }

    private void Update()
    {
        // nextUpdateTime limits the countdown to one step per 1/15 second, about 67 ms.
        if (_value > _targetValue && Time.time > nextUpdateTime)
        {
            _value--;
            UpdateScoreText(hideLabel);
            nextUpdateTime = Time.time + (1 / TICKS_PER_SECOND);
        }
    }

    private void UpdateScoreText(bool hideLabelParam = false)
    {
        // Zero and negative values show as an empty label.
        amountLabel.text = _value <= 0 ? string.Empty : _value.ToString();
        hideLabel = hideLabelParam;
        if (hideLabel)
        {
            amountLabel.text = string.Empty;
        }
    }
}
