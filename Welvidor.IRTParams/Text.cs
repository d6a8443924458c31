using System;
using System.Runtime.Serialization;

namespace Welvidor.IRTParams
{
    /// <summary>
    /// The text that goes with a quantity.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Text
    {
    }
}
