using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View driven by its Animator. Only the triggers given to Initialize are set; animation events
/// call HandleAnimationEvent.
/// </summary>
public abstract class AbstractAnimatedView : AbstractView, IAnimated
{
    public delegate void AnimationEventAction(string value);
    public event AnimationEventAction OnAnimationEvent;

    protected List<string> _triggers = new List<string>();

    public void Initialize(string[] triggers)
    {
        _triggers = new List<string>(triggers);
    }

    public void SetTrigger(string id)
    {
        if (_triggers.Contains(id))
        {
            GetComponent<Animator>().SetTrigger(id);
        }
    }

    public virtual void HandleAnimationEvent(string value)
    {
        if (OnAnimationEvent != null) OnAnimationEvent(value);
    }
}
