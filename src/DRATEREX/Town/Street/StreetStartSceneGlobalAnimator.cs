/*
 * Plays the street intro scene as a chain of timed steps across several character, door, car and
 * camera animators. StartAnimation drives the car in; once it arrives, each step schedules the
 * next with Invoke by method name, ending in EndAnimation and CloseDoor. SkipAnimation hides the
 * jump behind a camera shutter, and ShowFinalAnimationImmediately snaps every animator to its end
 * state instead.
 */
using DRATEREX.Town.Core;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
  public class StreetStartSceneGlobalAnimator : StartSceneGlobalAnimator
  {
    [SerializeField]
    private StartSceneAnimatorZenleTix animatorZenleTix;

    [SerializeField]
    private StartSceneAnimatorCow animatorCow;

    [SerializeField]
    private StartSceneAnimatorHoopa animatorHoopa;

    [SerializeField]
    private StartSceneAnimatorMonkey animatorMonkey;

    [SerializeField]
    private StartSceneAnimatorPig animatorPig;

    [SerializeField]
    private StartSceneAnimatorCar animatorCar;

    [SerializeField]
    private StreetSVGAnimator animatorHouseDoor;

    [SerializeField]
    private StartSceneAnimatorSupermarketDoor animatorSupermarketDoor;

    [SerializeField]
    private StartSceneAnimatorCamera animatorCamera;

    [SerializeField]
    private StartSceneAnimatorCameraShutter animatorCameraShutter;

    public override void Initialize()
    {
      base.Initialize();
      animatorZenleTix.Initialize();
      animatorCow.Initialize();
      animatorHoopa.Initialize();
      animatorMonkey.Initialize();
      animatorPig.Initialize();
      animatorCar.Initialize();
      animatorSupermarketDoor.Initialize();
      animatorCamera.Initialize();
      animatorCameraShutter.Initialize();
    }

    protected override void SkipAnimation(System.Action OnAnimationSkippingInProgress, System.Action OnAnimationSkipped)
    {
      base.SkipAnimation(OnAnimationSkippingInProgress, OnAnimationSkipped);
      // The in-progress callback runs while the shutter is closed and the skipped callback is
      // passed as the second action.
      animatorCameraShutter.AnimateShutterInAndOut(
        () => HandleOnShutterAnimatedIn(OnAnimationSkippingInProgress), OnAnimationSkipped     
      );
    }

    public override void ShowFinalAnimationImmediately()
    {
      base.ShowFinalAnimationImmediately();
      animatorZenleTix.ShowFinalAnimationImmediately();
      animatorCow.ShowFinalAnimationImmediately();
      animatorHoopa.ShowFinalAnimationImmediately();
      animatorMonkey.ShowFinalAnimationImmediately();
      animatorPig.ShowFinalAnimationImmediately();
      animatorCar.ShowFinalAnimationImmediately();
      animatorHouseDoor.LastFrame();
      animatorSupermarketDoor.CloseImmediately();
      // Camera position 03 is also the target of the normal sequence, so skipping ends on the same
      // view.
      animatorCamera.MoveCameraToPositionImmediately(animatorCamera.CameraPosition03);
    }

    public override void StartAnimation()
    {
      base.StartAnimation();
      MoveInCar();
      animatorZenleTix.HideAnimal();
      animatorHoopa.Animal.PlayBasketballDown();
      animatorCamera.MoveCameraToPosition(animatorCamera.CameraPosition02, 3, 0.5f);
      // Invoke looks up methods by their string names, so renaming any chained method silently
      // breaks the sequence.
      Invoke("ShowHappyHoopa", 2.2f);
    }

    private void MoveInCar()
    {
      animatorCar.MoveInCarToFinalPoint(OnCarMovedIn);
    }

    private void ShowHappyHoopa()
    {
      animatorHoopa.Animal.SetFace(AnimalFaceType.Happy);
    }

    private void MoveCameraToCenter()
    {
      animatorCamera.MoveCameraToPosition(animatorCamera.CameraPosition03, 8f, 0f);
    }

    private void OnCarMovedIn()
    {
      // The chain continues only while isSkippable is true; otherwise the remaining steps are not
      // scheduled from here.
      if(isSkippable)
      {
        animatorHoopa.Animal.HoldBasketball();
        animatorCamera.MoveCameraToPosition(animatorCamera.CameraPosition03, 3, 0f);
        // After the car arrives, the delays 0.6, 0.3, 0.6, 0.4, 0.2 and 2 seconds add up to 4.1
        // seconds before EndAnimation runs.
        Invoke("LetCarDriverGetOut", 0.6f);
      }
    }

    private void LetCarDriverGetOut()
    {
      animatorCar.LetDriverLeaveCar();
      animatorZenleTix.ShowAnimal();
      Invoke("CloseCarDoor", 0.3f);
    }

    private void CloseCarDoor()
    {
      animatorCar.CloseCarDoor();
      Invoke("WalkZenleTixToCenter", 0.6f);
    }

    private void WalkZenleTixToCenter()
    {
      animatorZenleTix.WalkToFinalPoint();
      animatorCar.MoveOutCarSmoothly();
      animatorHouseDoor.Play();
      // The sound name matches StreetStartSceneGlobalValues.SoundHouseDoorOpen.
      StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_HouseDoor_Open");
      Invoke("BringInPig", 0.4f);
    }

    private void BringInPig()
    {
      animatorHoopa.Animal.PlayBasketballUp();
      animatorPig.WalkToFinalPoint();
      animatorSupermarketDoor.Open();
      Invoke("BringInCow", 0.2f);
    }

    private void BringInCow()
    {
      animatorCow.WalkToFinalPoint();
      Invoke("EndAnimation", 2f);
    }

    public override void EndAnimation()
    {
      base.EndAnimation();
      animatorMonkey.WalkToFinalPoint();
      Invoke("CloseDoor", 1f);
    }

    protected override void CloseDoor()
    {
      // The supermarket door closes before the base closing logic runs.
      animatorSupermarketDoor.Close();
      base.CloseDoor();
    }
  }
}
