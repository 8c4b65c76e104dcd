using System;
using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Drives an Animator for the AnimationController: it keeps the animation asked for (desired)
  /// and the one the animator has entered (current), forwards parameters to the bound animator and
  /// tracks the state the animator is in. An animation plays for the length of its state (the
  /// length of the controller's clip of that name, 0 without one) and then the animator falls
  /// back to idle; the current animation stays recorded until it is cleared.
  /// </summary>
  public class AnimationPlayer
  {
    public class AnimationArgs : EventArgs
    {
      public AnimationArgs(int animationType, string animationName, int variation)
      {
        AnimationType = animationType;
        AnimationName = animationName;
        Variation = variation;
      }

      public int AnimationType { get; private set; }

      public string AnimationName { get; private set; }

      public int Variation { get; private set; }
    }

    public delegate void AnimationChangedEvent(AnimationPlayer sender, AnimationArgs args);

    public event AnimationChangedEvent OnAnimationSet;

    public event AnimationChangedEvent OnAnimationCleared;

    /// <summary>
    /// Whether animators added at run time only update their transforms while visible.
    /// </summary>
    public static bool s_cullUpdateTransforms = true;

    private static readonly int s_idleTagHash = Animator.StringToHash("idle");

    private Animator m_avatar;
    private RuntimeAnimatorController m_defaultController;
    private float m_timeScale = 1.0f;
    private float m_desiredTimeScale = 1.0f;
    private bool m_pending;

    private int m_stateTagHash = s_idleTagHash;
    private string m_stateName = string.Empty;
    private int m_stateVariation;
    private float m_stateTime;
    private float m_stateLength;
    private float m_blendTimeRemaining;

    public Animator Avatar
    {
      get { return m_avatar; }
      set
      {
        m_avatar = value;
        if (m_avatar != null)
        {
          m_avatar.speed = m_timeScale;
        }
      }
    }

    public int DesiredAnimationType { get; private set; }

    public string DesiredAnimationName { get; private set; } = string.Empty;

    public int DesiredVariation { get; private set; }

    public int CurrentAnimationType { get; private set; }

    public string CurrentAnimationName { get; private set; } = string.Empty;

    public int CurrentVariation { get; private set; }

    public float TimeScale
    {
      get { return m_timeScale; }
      set
      {
        m_timeScale = value;
        if (m_avatar != null)
        {
          m_avatar.speed = value;
        }
      }
    }

    public void BindComponents(Animator animator)
    {
      Avatar = animator;
      m_defaultController = animator != null ? animator.runtimeAnimatorController : null;
      EnterIdle();
    }

    public void Destroy()
    {
      OnAnimationSet = null;
      OnAnimationCleared = null;
      m_avatar = null;
      m_defaultController = null;
    }

    /// <summary>
    /// Asks for an animation: its type parameter (named after the animation) is set to the
    /// variation, and the animator enters the state at the time scale asked for on the next Update.
    /// </summary>
    public void PlayAnimation(int animationType, string animationName, int variation, float timeScale)
    {
      DesiredAnimationType = animationType;
      DesiredAnimationName = animationName ?? string.Empty;
      DesiredVariation = variation;
      TimeScale = m_desiredTimeScale = timeScale;
      m_pending = true;

      if (m_avatar != null && animationType != 0)
      {
        m_avatar.SetInteger(Animator.StringToHash(DesiredAnimationName), variation);
      }
    }

    /// <summary>
    /// Drops the current and desired animation: the type parameter goes back to 0, the animator
    /// returns to idle and listeners hear that the animation was cleared.
    /// </summary>
    public void Clear()
    {
      int clearedType = CurrentAnimationType;
      string clearedName = CurrentAnimationName;
      int clearedVariation = CurrentVariation;

      if (m_avatar != null)
      {
        if (clearedType != 0)
        {
          m_avatar.SetInteger(Animator.StringToHash(clearedName), 0);
        }
        if (DesiredAnimationType != 0 && DesiredAnimationName != clearedName)
        {
          m_avatar.SetInteger(Animator.StringToHash(DesiredAnimationName), 0);
        }
      }

      ForgetAnimations();
      EnterIdle();

      if (clearedType != 0 && OnAnimationCleared != null)
      {
        OnAnimationCleared(this, new AnimationArgs(clearedType, clearedName, clearedVariation));
      }
    }

    /// <summary>
    /// Forgets every animation without raising events; the caller has already reset the
    /// parameters.
    /// </summary>
    public void Reset()
    {
      ForgetAnimations();
      EnterIdle();
    }

    public void ClearPendingFlag()
    {
      if (m_pending)
      {
        m_pending = false;
        DesiredAnimationType = CurrentAnimationType;
        DesiredAnimationName = CurrentAnimationName;
        DesiredVariation = CurrentVariation;
      }
    }

    public bool IsAnimationPending()
    {
      return m_pending;
    }

    public void Update()
    {
      if (m_avatar == null)
      {
        return;
      }

      m_blendTimeRemaining = Mathf.Max(0f, m_blendTimeRemaining - Time.deltaTime);

      if (m_pending)
      {
        m_pending = false;
        if (DesiredAnimationType != 0)
        {
          CurrentAnimationType = DesiredAnimationType;
          CurrentAnimationName = DesiredAnimationName;
          CurrentVariation = DesiredVariation;
          TimeScale = m_desiredTimeScale;
          EnterState(CurrentAnimationName.ToLowerInvariant(), CurrentVariation);

          if (OnAnimationSet != null)
          {
            OnAnimationSet(this, new AnimationArgs(CurrentAnimationType, CurrentAnimationName, CurrentVariation));
          }
          return;
        }
      }

      if (m_stateTagHash != s_idleTagHash)
      {
        m_stateTime += Time.deltaTime * m_timeScale;
        if (m_stateTime >= m_stateLength)
        {
          EnterIdle();
        }
      }
    }

    public bool IsPlayingAnimation(string animationName, int variation)
    {
      return m_avatar != null && m_stateTagHash != s_idleTagHash && m_stateName == animationName && m_stateVariation == variation;
    }

    public bool IsPlayingAnimationWithTag(string tag)
    {
      return IsPlayingAnimationWithTag(Animator.StringToHash(tag));
    }

    public bool IsPlayingAnimationWithTag(int tagHash)
    {
      return m_avatar != null && m_stateTagHash == tagHash;
    }

    /// <summary>
    /// The animator moves between states at once, so it is never caught in a transition.
    /// </summary>
    public bool IsTransitioningToAnimationWithTag(int tagHash)
    {
      return m_avatar != null && m_avatar.IsInTransition(0) && m_stateTagHash == tagHash;
    }

    /// <summary>
    /// The animator has entered a state with this tag, as its state machine does after a trigger
    /// (the stand-in animator runs none, so its driver reports it). It plays for the length given,
    /// then the animator returns to idle.
    /// </summary>
    public void EnterTaggedState(string tag, float length)
    {
      EnterState(tag, 0);
      m_stateLength = length;
    }

    /// <summary>
    /// True while a controller swap is still cross-fading from the old controller.
    /// </summary>
    public bool IsBlendingController
    {
      get { return m_blendTimeRemaining > 0f; }
    }

    public float GetCurrentAnimationLength()
    {
      return m_stateLength;
    }

    public int GetCurrentAnimationTagHash()
    {
      return m_stateTagHash;
    }

    public bool BlendToDefaultController(float blendTime)
    {
      return BlendToController(m_defaultController, blendTime);
    }

    /// <summary>
    /// Swaps the animator's controller; the animator starts over in idle. Fails when unbound or
    /// when there is no controller to blend to.
    /// </summary>
    public bool BlendToController(RuntimeAnimatorController controller, float blendTime)
    {
      if (m_avatar == null || controller == null)
      {
        return false;
      }
      m_avatar.runtimeAnimatorController = controller;
      m_blendTimeRemaining = blendTime;
      EnterIdle();
      return true;
    }

    public void SetFloat(int id, float value)
    {
      if (m_avatar != null)
      {
        m_avatar.SetFloat(id, value);
      }
    }

    public float GetFloat(int id)
    {
      return m_avatar != null ? m_avatar.GetFloat(id) : 0f;
    }

    public void SetInteger(int id, int value)
    {
      if (m_avatar != null)
      {
        m_avatar.SetInteger(id, value);
      }
    }

    public int GetInteger(int id)
    {
      return m_avatar != null ? m_avatar.GetInteger(id) : 0;
    }

    public void SetBool(int id, bool value)
    {
      if (m_avatar != null)
      {
        m_avatar.SetBool(id, value);
      }
    }

    public bool GetBool(int id)
    {
      return m_avatar != null && m_avatar.GetBool(id);
    }

    public void SetTrigger(int id)
    {
      if (m_avatar != null)
      {
        m_avatar.SetTrigger(id);
      }
    }

    public void ClearTrigger(int id)
    {
      if (m_avatar != null)
      {
        m_avatar.ResetTrigger(id);
      }
    }

    private void ForgetAnimations()
    {
      m_pending = false;
      DesiredAnimationType = 0;
      DesiredAnimationName = string.Empty;
      DesiredVariation = 0;
      CurrentAnimationType = 0;
      CurrentAnimationName = string.Empty;
      CurrentVariation = 0;
    }

    private void EnterState(string stateName, int variation)
    {
      m_stateName = stateName;
      m_stateVariation = variation;
      m_stateTagHash = Animator.StringToHash(stateName);
      m_stateTime = 0f;
      m_stateLength = GetClipLength(stateName);
    }

    /// <summary>
    /// The length of the controller's clip named after the state; 0 when it has none.
    /// </summary>
    private float GetClipLength(string stateName)
    {
      RuntimeAnimatorController controller = m_avatar != null ? m_avatar.runtimeAnimatorController : null;
      if (controller != null && controller.animationClips != null)
      {
        foreach (AnimationClip clip in controller.animationClips)
        {
          if (clip != null && clip.name == stateName)
          {
            return clip.length;
          }
        }
      }
      return 0f;
    }

    private void EnterIdle()
    {
      EnterState("idle", 0);
    }
  }
}
