// Stand-in for FingerGestures: the gesture events the game listens to. The stand-in has no touch input,
// so no gesture happens and the events never fire.
using System;
using UnityEngine;

public class FingerGestures
{
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);

    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);

    public static event Action<int, Vector2> OnFingerDown;
    public static event FingerTapEventHandler OnFingerTap;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event Action<int, Vector2, Vector2> OnFingerDragMove;
    public static event Action<int, Vector2> OnFingerDragEnd;
    public static event Action<Vector2, Vector2> OnPinchBegin;
    public static event Action<Vector2, Vector2, float> OnPinchMove;
    public static event Action<Vector2, Vector2> OnPinchEnd;
}
