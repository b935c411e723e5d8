//------------------------------------------------------------------------------
// 
// Layer Enum for use with raycast to create layermask
// Unity keeps mask as an integer, but we pass in as enum.. this allows for keeping layer def as enum, but still supply mask
// eLayers e = eLayers.eDefault;
// LayerMask mask = 1 << (int)e;
// 
//------------------------------------------------------------------------------

using UnityEngine;

/// <summary>
/// Values must match the project's layer indices; the bit shift builds the mask, so a reordered
/// entry selects the wrong layer, e.g. eWalls gives 1 &lt;&lt; 9 = 512.
/// </summary>
enum eLayers
{
  /*  0 */ eDefault,
  /*  1 */ eTransparentFX,
  /*  2 */ eIgnoreRaycast,
  /*  3 */ eBuiltin3,
  /*  4 */ eWater,
  /*  5 */ eBuiltin5,
  /*  6 */ eBuiltin6,
  /*  7 */ eBuiltin7,
  /*  8 */ eFullScreenEffects,
  /*  9 */ eWalls,
  /* 10 */ eRoomBounds,
  /* 11 */ eZones,
  /* 12 */ eHiddenRoom,
  /* 13 */ eDamage,
  /* 14 */ eDamagable,
  /* 15 */ eShadow,
  /* 16 */ eShadowSolid,
  /* 17 */ eGUI,
  /* 18 */ ePlayerDead
}
