/*
 * Lists wager types by fixed integer codes, plus extra names that reuse those same codes. The
 * codes have gaps (6, 9, 12 to 14, 23 to 34), so casting an arbitrary integer can produce an
 * unnamed value.
 */
using System;

namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

[Serializable]
public enum CWagerType : int
{
    W_STRAIGHT = 0,
    W_PARLAY = 1,
    W_TEASER = 2,
    W_IFWIN = 3,
    W_REVERSEWIN = 4,
    W_ROUNDROBIN = 5,
    W_IFACTION = 7,
    W_REVERSEACTION = 8,
    W_IFLOSE = 10,
    W_IFLOSEACTION = 11,
    /// <summary>
    /// Declared out of numeric order: 35 comes before the compact codes 15 to 22.
    /// </summary>
    W_BETITALL = 35,
    W_COMPACTROUNDROBIN = 15,
    W_KEYPARLAY = 16,
    W_COMPACTIFWIN = 17,
    W_COMPACTIFWINORTIE = 18,
    W_COMPACTIFLOSE = 19,
    W_COMPACTIFLOSEORTIE = 20,
    W_COMPACTREVERSEWIN = 21,
    W_COMPACTREVERSEWINORTIE = 22,
    W_UNDEFINED = 80,
    // Names the client uses for the same server codes.
    Straight = W_STRAIGHT, OneTeamBet = W_STRAIGHT, OpenBetStraight = W_STRAIGHT,
    Parlay = W_PARLAY, PARLAY = W_PARLAY,
    Teaser = W_TEASER, Teasers = W_TEASER, Teaser_TieLoseLose = W_TEASER, PayoffTeaser = W_TEASER,
    ParlayTease = W_TEASER, StraightTease = W_TEASER,
    /// <summary>
    /// IfWinOrTie takes W_IFACTION's code, not W_IFWIN's.
    /// </summary>
    IfWinOnly = W_IFWIN, IfWinOrTie = W_IFACTION,
    ReverseWin = W_REVERSEWIN, ReverseAction = W_REVERSEACTION,
    RoundRobin = W_ROUNDROBIN, ROUNDROBIN = W_ROUNDROBIN, Reverse = W_ROUNDROBIN
}
