using System;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
/// <summary>
/// Name is compared by value, so "Rebates" changes which markets ProfileExtensions.WherePredicate
/// lets through.
/// </summary>
public class Action
{
    public string Name { get; set; } = "";
    public string[] Args { get; set; } = Array.Empty<string>();
}
