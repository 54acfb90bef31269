/// <summary>
/// Contract for animations advanced by per-frame time deltas, with a swappable easing curve and
/// running-state query.
/// </summary>
public abstract class BaseAnimation
{
    public abstract void Update(float timeDelta);
    public abstract void Play();
    public abstract void SetProgressFunction(AnimationProgress animationProgress);
    public abstract bool InProgress();
}
