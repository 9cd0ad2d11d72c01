// Stand-in for the tower-defence toolkit's (TDTK) enum types, as the game's customised toolkit uses them.
using UnityEngine;

public enum _GameState{ Init, Started, Ended }

// Normal is the point-and-build mode (same value as PointNBuild), so UINGUI's default builds.
public enum _BuildMode{ PointNBuild, DragNDrop, Normal=PointNBuild }

// NoPlatform: the point is outside every platform.
public enum _TileStatus{ NoPlatform, Available, Blocked }

public enum _TowerType{ NormalTower, DirectionalAOETower, SupportTower, ResourceTower, Mine, Block }

// 0 is Hybrid (UINGUITowerButtons treats 0 apart from Ground).
public enum _TargetMode{ Hybrid, Air, Ground }

public enum _Strategie{ fast, slow, group }

// Order follows UINGUITowerInfo.OnTowerTargetingPriority (SetTargetPriority 0..6).
public enum _TargetPriority{ First, Nearest, Weakest, Toughest, Random, OnlyAir, OnlyGround }

public enum _TargetingArea{ Radius, StraightLine }

public enum _Orientation{ Up, Down, Left, Right }

public enum _AbilityEffects{ Boost, AOESlow, AOEStun, AOEDotUnit, AOEDotArea, AOEArmorReduction, AOEBoost, AOERepair, AOEShield }

public enum _ModifierType{ Multiplicative, Additive }

// What an unlocked perk gives (see PerkManager).
public enum _PerkType{ NewTower, NewAbility, LifeRegen, ResourceRegen, LifeBonusWaveCleared, TowerCost }
