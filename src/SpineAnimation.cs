/*
 * Plays or resets a Spine skeleton on the SkeletonGraphic that the attribute requires on this
 * object. Each call looks up the component again, so neither method depends on Start having run.
 */
using UnityEngine;
using Spine.Unity;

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
        // Plays on track 0 without looping.
        spineAnim.AnimationState.SetAnimation(0, animationName, false);
    }

    public void ResetSpineAnim()
    {
        spineAnim = GetComponent<SkeletonGraphic>();
        spineAnim.Skeleton.SetToSetupPose();
    }
}
