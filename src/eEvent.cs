/*
 * Names seventeen event kinds with explicit, unique integer values 0 to 16, so each member's
 * number stays fixed even if members are reordered.
 */
using UnityEngine;

public enum eEvent
{
    ControlModeChanged = 0,
    Play = 1,
    Die = 2,
    Levelup = 3 ,
    Revive = 4 ,
    Opened_Options = 5,
    Opened_PremiumMembership = 6 ,
    Opened_Shop = 7,
    IAPBought = 8 ,
    VideoWatched_FreeCash = 9 ,
    VideoWatched_DoubleCash = 10,
    VideoWatched_FreeEnergy = 11,
    RechargeEnergy = 12 ,
    SkipMission = 13 ,
    BuyBike = 14,
    UpgradeBike = 15,
    DeviceModel = 16
}
