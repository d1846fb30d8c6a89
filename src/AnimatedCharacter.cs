using UnityEngine;

/// <summary>
/// Paintball character; each method sets one trigger on its Animator.
/// </summary>
public class AnimatedCharacter : MonoBehaviour
{
    public void JumpIn()
    {
        SetTrigger("jumpIn");
    }

    public void Celebrate()
    {
        SetTrigger("celebrate");
    }

    public void StarExit()
    {
        SetTrigger("starExit");
    }

    public void Drag()
    {
        SetTrigger("drag");
    }

    public void Reset()
    {
        SetTrigger("reset");
    }

    protected void SetTrigger(string id)
    {
        GetComponent<Animator>().SetTrigger(id);
    }
}
