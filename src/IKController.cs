/*
 * Drives the character's hand IK and weapon animation state. On every IK pass both hands of this
 * object's Animator are pinned at full weight to two target transforms. A separate IK_Animator
 * receives the fire-mode and reload parameters. The reload flag is set by OnReload and cleared
 * when the animation callbacks report the end of a reload.
 */
using System;
using UnityEngine;

public class IKController : MonoBehaviour
{
    [SerializeField]
    private Transform LH_IK;
    [SerializeField]
    private Transform RH_IK;
    [SerializeField]
    internal Animator IK_Animator;

    [SerializeField]
    private IK_AnimationCallbacks animationCallbacks;
    private Action doInUpdate;
    private Animator animator;

    public IK_AnimationCallbacks IK_Callbacks { get => animationCallbacks; }

    private void Start()
    {
        animator = GetComponent<Animator>();
        if (animationCallbacks != null)
        {
            // Without assigned callbacks, nothing in this class clears isReloading after it is
            // set.
            animationCallbacks.EventOnEndReload += ()=> IK_Animator.SetBool("isReloading",false);
        }
    }
    /// <summary>
    /// The layer index is ignored, so the same hand targets apply on every layer that has an IK
    /// pass.
    /// </summary>
    private void OnAnimatorIK(int layerIndex)
    {
        SetAnimatorIK(AvatarIKGoal.RightHand, RH_IK.position, RH_IK.rotation);
        SetAnimatorIK(AvatarIKGoal.LeftHand, LH_IK.position, LH_IK.rotation);
    }
    private void SetAnimatorIK(AvatarIKGoal IK_Goal, Vector3 position, Quaternion rotation)
    {
        // A weight of 1 makes the hand reach the target fully instead of blending with the
        // animated pose.
        animator.SetIKPositionWeight(IK_Goal, 1);
        animator.SetIKRotationWeight(IK_Goal, 1);
        animator.SetIKPosition(IK_Goal, position);
        animator.SetIKRotation(IK_Goal, rotation);
    }
    /// <summary>
    /// IdleFire and AimFire are always set as opposites, so only one fire mode is active.
    /// </summary>
    public void OnIdleFire()
    {
        IK_Animator.SetBool("IdleFire", true);
        IK_Animator.SetBool("AimFire", false);
    }
    public void OnAimFire()
    {
        IK_Animator.SetBool("IdleFire", false);
        IK_Animator.SetBool("AimFire", true);
    }
    public void OnReload()
    {
        IK_Animator.SetBool("isReloading", true);
        IK_Animator.SetTrigger("Reload");
    }
}
