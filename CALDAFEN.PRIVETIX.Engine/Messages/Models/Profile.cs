/*
 * Describes one rule: an action, the providers and market kinds it covers, a return value and a
 * predicate string.
 */
using System;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class Profile
{
    public Action Action { get; set; }
    public int[] Providers { get; set; } = Array.Empty<int>();

    public ApplyToType[] ApplyTo { get; set; } = Array.Empty<ApplyToType>();
    public int Return { get; set; }
    public string Predicate { get; set; } = "";
    /// <summary>
    /// False when Action is null or its name is empty or whitespace.
    /// </summary>
    public bool HasAction() => !string.IsNullOrWhiteSpace(this.Action?.Name);
}
