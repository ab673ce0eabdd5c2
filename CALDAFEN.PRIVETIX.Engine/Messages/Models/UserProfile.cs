/*
 * Collects a user's settings: default odds by key, rebates, rule profiles and optional live
 * limits, with each collection starting empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class UserProfile
{
    public string Description { get; set; } = "";
    public Dictionary<string, int> OddsDefault { get; set; } = new();
    public IEnumerable<Rebate> Rebates { get; set; } = Array.Empty<Rebate>();
    public IEnumerable<Profile> Profiles { get; set; } = Array.Empty<Profile>();
    public PlayerLiveProfile? PlayerLiveProfile { get; set; }
}
