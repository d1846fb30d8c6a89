using UnityEngine;
using Spine.Unity;

/// <summary>
/// Looks up the SkeletonGraphic on each call, so calls made before Start still work.
/// </summary>
[RequireComponent(typeof(SkeletonGraphic))]
public class SpineAnimation : MonoBehaviour
{
    private SkeletonGraphic spineAnim;

    void Start ()
    {
    }

    void Update ()
    {
    }  

    public void PlaySpineAnimation(string animationName)
    {
        spineAnim = GetComponent<SkeletonGraphic>();
        // Always plays "open" on track 0 without looping, whatever animationName is.
        spineAnim.AnimationState.SetAnimation(0, "open", false);
    }

    public void ResetSpineAnim()
    {
        spineAnim = GetComponent<SkeletonGraphic>();
        spineAnim.Skeleton.SetToSetupPose();
    }
}
