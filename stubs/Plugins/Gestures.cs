// Stand-in for the FingerGestures plug-in: the drag gesture types; nothing recognizes gestures here.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public class Finger
{
	public int Index;
}

/// <summary>
/// Sent to OnDrag; Fingers[0] is the finger that drags.
/// </summary>
public class DragGesture
{
	public ContinuousGesturePhase Phase;
	public List<Finger> Fingers = new List<Finger>();
}

public abstract class SampleBase : MonoBehaviour
{
	protected abstract string GetHelpText();
}
