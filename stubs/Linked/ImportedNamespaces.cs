// Stand-in for outside library namespaces that first-commit files import but take nothing from (declared empty so the imports resolve).
namespace DALTETEC.Core.Log { }          // UIClubItem.cs (CustomLogger is used unqualified elsewhere, so it is global)
namespace DALTETEC.Core.Utils { }        // UIClubItem.cs (the Transform extensions are global for the same reason)
namespace DALTETEC.Game { }              // UIRewardPage.cs
namespace Logic { }                      // UIRewardPage.cs
namespace GamePB { }                     // UIGenericPrizePopup.cs
namespace Location { }                   // GameManager.cs
namespace Hole_GPU_Instancing { }        // StageManager.cs
namespace SBS.Core { }                   // UIFooter.cs, UIHeader.cs, UITutorial.cs
namespace Mit_AB { }                     // GolfABTests.cs
namespace Mit_AdColony { }               // GolfGDPR.cs, as are the five below
namespace Mit_Applovin { }
namespace Mit_FyberClient { }
namespace Mit_HeyZap { }
namespace Mit_RevMob { }
namespace Mit_Unity { }
namespace Mit_Vungle { }
