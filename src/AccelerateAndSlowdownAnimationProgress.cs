/// <summary>
/// Maps time to an ease-in-out curve: quadratic speed-up to 0.5 at halftime, then mirrored
/// slowdown, so 0.25 gives 0.125 and 1 gives 1.
/// </summary>
public class AccelerateAndSlowdownAnimationProgress : AnimationProgress
{
    public override float TimeProgressToProgress(float timeProgress)
    {
        if (timeProgress <= 0.5f)
        {
            return 2 * timeProgress * timeProgress;
        }
        return -2 * timeProgress * timeProgress + 4 * timeProgress - 1;
    }
}
