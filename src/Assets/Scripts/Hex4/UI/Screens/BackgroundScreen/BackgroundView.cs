using UnityEngine;
using Alsanor.Strange.Mediators;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    // The picture behind the board (the level's world's background), its tint, and the effect behind the
    // last hurrah.
    public class BackgroundView : MediatableView, IBackgroundView
    {
        public UITexture background;
        public GameObject lastHurrahAnimation;

        public void SetBackgroundColor(Vector4<float> color)
        {
            background.color = new Color(color.r, color.g, color.b, color.a);
        }

        public void SetBackground(string file)
        {
            background.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture2D>(file);
        }

        public void SetLastHurrahBackgroundAnimation(bool active)
        {
            lastHurrahAnimation.SetActive(active);
        }
    }
}
