/// <summary>
/// Eases in by squaring time progress, so half the time gives a quarter of the motion.
/// </summary>
public class AccelerateAnimationProgress : AnimationProgress
{
    public override float TimeProgressToProgress(float timeProgress)
    {
        return timeProgress * timeProgress;
    }
}
