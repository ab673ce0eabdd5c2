/*
 * Records a provider key with a nullable live-offer flag and copies both values.
 */
using System;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Provider : ICloneable
{
    public ushort ProviderKey { get; set; }

    public bool? WillBeOfferedLive { get; set; }

    public object Clone()
    {
        return new Provider
        {
            ProviderKey = ProviderKey,
            WillBeOfferedLive = WillBeOfferedLive
        };
    }
}
