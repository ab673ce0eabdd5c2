/*
 * Pairs a flattened market with the alternate-line filter to apply to its odd indexes.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class MarketTransformationModel
{
    public FlattenedMarket? Market { get; set; }
    public IsAltFilterType AltFilter { get; set; }
}
