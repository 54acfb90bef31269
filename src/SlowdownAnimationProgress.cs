using UnityEngine;

/// <summary>
/// Represents animation whose progress is equal to (1.0f - (1.0f - timeProgress) ^ 2).
/// This gives an animation that slows down towards its end.
/// </summary>
public class SlowdownAnimationProgress : AnimationProgress {
  public SlowdownAnimationProgress() {}
  
  /// <summary>
  /// Computes animation progress based on time progress
  /// </summary>
  /// <param name="timeProgress">Animation time progress in range 0.0f - 1.0f.</param>
  /// <returns>Animation progress</returns>
  public override float TimeProgressToProgress(float timeProgress) {
    // calculate progress using equation: p = 1.0f - (1.0f - (timeProgress)) ^ 2
    return 1.0f - (1.0f - timeProgress) * (1.0f - timeProgress);
  }
}
