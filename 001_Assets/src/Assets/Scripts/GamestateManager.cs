/*
 * Declares the State progression values and the Panel identifiers; GameManager's int overloads
 * cast to these, so member order fixes each integer value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts
{
    public enum State
    {
        Start,
        CavernRepaired,
        RuinRepaired,
        Temple1,
        FinalLevelEnter,
        FinalLevelFinished,
    }

    public enum Panel
    {
        Start,
        N1S1,
        N2S1,
        N2S2,
        N2S3,
        N3S1,
        N4S1,
        N4S2,
        N4S3,
        NFS1,
        NFS2,
        NFS3,
        NFS4,
        NFS5,
    }
}
