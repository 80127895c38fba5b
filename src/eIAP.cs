/*
 * Names seven members with explicit integer values 0 to 6, none repeated.
 */
using UnityEngine;

public enum eIAP
{
    NoAds_NC = 0 ,
    DoubleCash_NC = 1 ,
    IapPack0_C = 2 ,
    IapPack1_C = 3 ,
    IapPack2_C = 4 ,
    IapPack3_C = 5 ,
    Premium_NC = 6
}
