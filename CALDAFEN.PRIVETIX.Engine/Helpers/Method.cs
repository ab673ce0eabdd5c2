/*
 * Plain record pairing a name and parameter types with a callable delegate.
 */
using System;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public class Method
    {
        public string Name { get; set; }
        public Type[] Parameters { get; set; }
        public Delegate Caller { get; set; }
    }
}
