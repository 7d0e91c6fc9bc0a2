// Stand-in for DALTETEC.Core.Animations (studio library): Animation helpers.
using UnityEngine;

namespace DALTETEC.Core.Animations
{
    public static class AnimationExtensions
    {
        // Back to the first frame, not playing.
        public static void Reset(this Animation animation)
        {
            animation.Rewind();
            animation.Stop();
        }
    }
}
