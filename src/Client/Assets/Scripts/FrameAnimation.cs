/*
 * Drives a frame-animated avatar built from child UISprites, which Awake sorts once with
 * LayerCompare. SetAnimationLayer turns on each sprite whose numeric name appears in the layer
 * map, starts its UISpriteAnimation and shows the matching shadow sprite seven places further on,
 * and it hides pairs that have no data. The last sprite serves as a body shadow. GetMaterial and
 * spriteAnimation both read from the first sorted sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4
{
    public class FrameAnimation : MonoBehaviour
    {
        /// <summary>
        /// Offset from a layer's sprite to its shadow sprite in the sorted list.
        /// </summary>
        private const int DELTA_SHADOW = 7;

        private List<UISprite> animationLayers;

        void Awake()
        {
            var sprites = GetComponentsInChildren<UISprite>();
            animationLayers = new List<UISprite>(sprites);
            animationLayers.Sort(new LayerCompare());
        }

        public Material GetMaterial()
        {
            // Returns null before Awake has run or when there are no sprites.
            if (animationLayers != null && animationLayers.Count > 0)
            {
                return animationLayers[0].material;
            }
            else
            {
                return null;
            }
            
        }

        public void SetAnimationLayer(Dictionary<int, IAnimationLayer> aniData, int baseDepth =0, bool isLoop = true)
        {
            int index = 0;
            UISprite sprite,shadow;

            // With any data, the last sprite becomes shadow_body just under baseDepth and the
            // sprite at lastIndex / 2 is hidden; with 16 sprites, index 15 is shown and index 7 is
            // hidden.
            if (aniData.Count > 0)
            {
                int lastIndex = animationLayers.Count - 1;
                shadow = animationLayers[lastIndex];
                shadow.gameObject.SetActive(true);
                shadow.depth = -1+ baseDepth;
                shadow.spriteName = "shadow_body";
                shadow = animationLayers[lastIndex/2];
                shadow.gameObject.SetActive(false);
            }

            // The loop runs while i + 7 is below the last index: with 16 sprites, i goes from 0 to
            // 7 and pairs sprites 0–7 with shadows 7–14. Sprite names must parse as integers, or
            // int.Parse throws.
            for (int i = 0; i + DELTA_SHADOW < animationLayers.Count-1; i++)
            {
                sprite = animationLayers[i];
                shadow = animationLayers[i + DELTA_SHADOW];
                index = int.Parse(sprite.name.Trim());

                if (aniData.ContainsKey(index))
                {
                    var ani = aniData[index];
                    sprite.gameObject.SetActive(true);
                    // The sprite's depth is shifted by baseDepth and its shadow goes to baseDepth
                    // minus 1. The first frame name is animationName plus _01, and the same
                    // animationName serves as the animation's prefix.
                    sprite.depth = sprite.depth+baseDepth;//设置Depth
                    sprite.spriteName = ani.animationName + "_01";
                    UISpriteAnimation animation = sprite.GetComponent<UISpriteAnimation>();
                    animation.loop = isLoop;
                    animation.framesPerSecond = ani.fpaps;
                    animation.namePrefix = ani.animationName;
                    animation.RebuildSpriteList();
                    animation.Play();
                    shadow.gameObject.SetActive(true);
                    shadow.depth = -1+baseDepth;
                    shadow.spriteName = "shadow_" + ani.animationName;
                }
                else//没有数据的化，则隐藏
                {
                    sprite.gameObject.SetActive(false);
                    shadow.gameObject.SetActive(false);
                }
            }
        }


        public UISpriteAnimation spriteAnimation
        {
            get
            {
                if (animationLayers.Count > 0)
                {
                    if (animationLayers[0] != null)
                    {
                        return animationLayers[0].GetComponent<UISpriteAnimation>();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public string currentState { get; set; }
    }
}
