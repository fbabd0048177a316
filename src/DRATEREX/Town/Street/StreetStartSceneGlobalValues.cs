/*
 * Holds the names of the sound clips used in the street intro scene; the sound players look clips
 * up by these strings, so each value has to match a clip name exactly.
 */
namespace DRATEREX.Town.Street
{
  public class StreetStartSceneGlobalValues
  {
    public const string SoundHouseDoorOpen = "Splash_HouseDoor_Open";
    public const string SoundHouseDoorClose = "Splash_HouseDoor_Close";
    public const string SoundSupermarketDoorOpen = "Splash_SupermarketDoor_Open";
    public const string SoundSupermarketDoorClose = "Splash_SupermarketDoor_Close";
    public const string SoundLogo = "Splash_Logo";
    public const string SoundCarMoveIn = "Splash_Car_MoveIn";
    public const string SoundCarDoorOpen = "Splash_CarDoor_Open";
    public const string SoundCarDoorClose = "Splash_CarDoor_Close";
    public const string SoundBasketballHitsTheGround = "Splash_Basketball_HitsTheGround";
    public const string SoundBasketballInTheAir = "Splash_Basketball_InTheAir";
  }
}
