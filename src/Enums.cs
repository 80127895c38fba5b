/*
 * These are the shared enums. eBike's order matches the BikeDatas table, and eCarType x eCarColor
 * gives 28 traffic prefabs.
 */
using UnityEngine;

public enum eBike { Scooter, Cruiser, Roadster, Racer, Chopper, Hyper }

public enum eUpgrade { speed, handling, brake }

public enum eGameMode { Normal, Reverse }

public enum eControlType { TouchOneSide, TouchTwoSides, Tilt }

public enum eCarType { car, ambulance, bus, firetruck, policecar, sportcar, taxi }

public enum eCarColor { blue, grey, red, white }

public enum eLevel { Desert, TropicalStorm }
