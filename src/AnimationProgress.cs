/// <summary>
/// Base for easing curves that turn elapsed-time fraction into motion-progress fraction.
/// </summary>
public abstract class AnimationProgress
{
    public abstract float TimeProgressToProgress(float timeProgress);
}
