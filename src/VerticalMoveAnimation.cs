using UnityEngine;

/// <summary>
/// Represents vertical move animation
/// </summary>
public class VerticalMoveAnimation : BaseAnimation {
  private AnimationProgress animationProgress;
  private float animationTime;
  private float startYPosition;
  private float endYPosition;
  private bool playing;
  private float timeElapsed;

  /// <summary>
  /// Delegate for <c>OnMoveEvent</c> and <c>OnMoveFinishedEvent</c> events
  /// </summary>
  public delegate void MoveHandler(VerticalMoveAnimation sender, float yPosition);
  
  /// <summary>
  /// Occurs after each animation update apart from first and last frame
  /// </summary>
  public event MoveHandler OnMoveEvent;
  
  /// <summary>
  /// Occurs when animation is finished
  /// </summary>
  public event MoveHandler OnMoveFinishedEvent;
  
  /// <summary>
  /// Initializes a new instance of the <see cref="VerticalMoveAnimation"/> class.
  /// </summary>
  /// <param name="animationTime">Animation duration in seconds</param>
  /// <param name="startYPosition">Animation start position on Y axis</param>
  /// <param name="endYPosition">Animation end position on Y axis</param>
  public VerticalMoveAnimation(float animationTime, float startYPosition, 
          float endYPosition) {

    // set default animation progress function
    this.animationProgress = new AccelerateAnimationProgress();

    this.animationTime = animationTime;
    this.startYPosition = startYPosition;
    this.endYPosition = endYPosition;
    
    this.playing = false;
    this.timeElapsed = 0.0f;
  }

  /// <summary>
  /// Updates animation progress based on time passed
  /// </summary>
  /// <param name="timeDelta">Time passed since last call in seconds</param>
  public override void Update(float timeDelta) {
    // not playing -> exit
    if (!playing)
      return;
    
    // update time elapsed
    timeElapsed += timeDelta;
    
    if (timeElapsed < animationTime) {
      // calculate animation progress in [0.0, 1.0] range
      float timeProgress = timeElapsed / animationTime;
      // calculate actual progress based on method chosen for this animation
      float progress = animationProgress.TimeProgressToProgress(timeProgress);      

      // calculate current y position based on progress
      float yPosition = Mathf.Lerp(this.startYPosition, this.endYPosition, progress);
      
      if (OnMoveEvent != null)
        OnMoveEvent(this, yPosition);
    }
    else {  // animation completed
      this.playing = false;
      
      if (OnMoveFinishedEvent != null)
        OnMoveFinishedEvent(this, endYPosition);
    }
  }
  
  /// <summary>
  /// Starts playing animation
  /// </summary>
  public override void Play() {
    if (playing) // already playing
      return;

    playing = true;
    timeElapsed = 0.0f;
  }
  
  /// <summary>
  /// Sets animation progress function.
  /// </summary>
  /// <param name="animationProgress">Animation progress.</param>
  public override void SetProgressFunction(AnimationProgress animationProgress) {
    this.animationProgress = animationProgress;
  }
  
  /// <summary>
  /// Determines whether animation is in progress
  /// </summary>
  /// <returns><c>true</c> if animation is in progress; otherwise, <c>false</c>.</returns>
  public override bool InProgress() {
    return playing;
  }
  
  /// <summary>
  /// Modifies this animation parameters
  /// </summary>
  /// <param name="animationTime">Animation duration in seconds</param>
  /// <param name="startYPosition">Animation start position on Y axis</param>
  /// <param name="endYPosition">Animation end position on Y axis</param>
  public void SetParameters(float animationTime, float startYPosition, 
                               float endYPosition) {
    this.animationTime = animationTime;
    this.startYPosition = startYPosition;
    this.endYPosition = endYPosition;
  }
}
