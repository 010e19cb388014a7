// Stand-in for 2D Toolkit's animated sprite: Play has no frames to show, so the clip ends at once and the
// completion delegate is called.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public AnimationCompleteDelegate animationCompleteDelegate;

    private int clipId;

    public void Play()
    {
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate(this, clipId);
        }
    }
}
