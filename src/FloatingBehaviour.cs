/*
 * Makes the object bob up and down with HOTween. StartFloat records the current local position and
 * plays a short sequence that moves the object down by distance over half the duration. When that
 * sequence completes, doFloat plays a second sequence that moves between the up and down positions
 * forever. OnDestroy kills that looping sequence.
 */
using Holoville.HOTween;

using UnityEngine;

using EaseType = Holoville.HOTween.EaseType;

public class FloatingBehaviour : MonoBehaviour
{
    private float duration = 0.0f;
    private float distance = 0.0f;
    private Sequence floating;

    public void SetParams(float time, float dist)
    {
        duration = time;
        distance = dist;
    }

    public void Start()
    {
        // Start runs after the first SetParams call made before it and overwrites those values
        // with 3 seconds and 80 units, so SetParams values only survive when set after Start.
        duration = 3.0f;
        distance = 80.0f;
    }

    public void StartFloat()
    {
        Vector3 localPosition = gameObject.transform.localPosition;
        Vector3 upPosition = new Vector3(localPosition.x, localPosition.y + distance, localPosition.z);
        Vector3 downPosition = new Vector3(localPosition.x, localPosition.y - distance, localPosition.z);
        Sequence sequence = new Sequence(new SequenceParms().OnComplete(doFloat));
        sequence.Append(HOTween.To(gameObject.transform, duration * 0.5f, new TweenParms().Prop("localPosition", downPosition).Ease(EaseType.Linear)));
        // A loop count of -1 repeats without end, and Yoyo reverses each pass. With the defaults
        // and a start of y = 0, the object moves from -80 to 80 and back, 3 seconds per leg.
        floating = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
        floating.Append(HOTween.To(gameObject.transform, duration, new TweenParms().Prop("localPosition", upPosition).Ease(EaseType.Linear)));
        floating.Append(HOTween.To(gameObject.transform, duration, new TweenParms().Prop("localPosition", downPosition).Ease(EaseType.Linear)));
        sequence.Play();
    }

    public void doFloat()
    {
        floating.Play();
    }

    private void OnDestroy()
    {
        if (floating != null)
        {
            floating.Kill();
        }
    }
}
