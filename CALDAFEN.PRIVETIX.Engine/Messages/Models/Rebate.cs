/*
 * Groups the discounts offered for one sport id, which is kept as a string.
 */
using System;
using System.Collections.Generic;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class Rebate
{
    public string IdSport { get; set; } = "";
    public IEnumerable<Discount> Discounts { get; set; } = Array.Empty<Discount>();
}
