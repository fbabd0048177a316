// Namespaces that the files import with `using` but take nothing from; they only need to exist.
namespace read.common { }
namespace read.draggable { }
namespace read.scene { }
namespace read.systems.save { }
namespace sgm.managers { }
namespace Stores { }
namespace KitchenData { }
namespace KitchenLogic { }
namespace PuzzleGame.Data { }
namespace LTCommon { }
namespace DPSort { }
namespace DPUtility { }
namespace SimpleSpriteAnimator { }
namespace DRATEREX.Town.Furnishing.Storage { }
