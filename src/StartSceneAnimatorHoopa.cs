/// <summary>
/// Skip-ahead snaps the animal to its final point and plays the basketball-up pose.
/// </summary>
public class StartSceneAnimatorHoopa : StartSceneAnimator
{
  public override void ShowFinalAnimationImmediately()
  {
    base.ShowFinalAnimationImmediately();
    animal.PlayBasketballUp();
  }
}
