using Alsanor.Strange.Mediators;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    public interface IBackgroundView : IMediatableView
    {
        // tints the background (greyed while a companion's target is chosen)
        void SetBackgroundColor(Vector4<float> color);
        // the background picture, by its path under Resources
        void SetBackground(string file);
        void SetLastHurrahBackgroundAnimation(bool active);
    }
}
