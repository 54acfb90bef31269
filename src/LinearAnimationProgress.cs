using UnityEngine;

/// <summary>
/// Represents animation progress which is linear in relation to time progress 
/// </summary>
public class LinearAnimationProgress : AnimationProgress {
  public LinearAnimationProgress() {}
  
  /// <summary>
  /// Computes animation progress based on time progress
  /// </summary>
  /// <param name="timeProgress">Animation time progress in range 0.0f - 1.0f.</param>
  /// <returns>Animation progress</returns>
  public override float TimeProgressToProgress(float timeProgress) {
    return timeProgress;
  }
}
