using System;

namespace Welvidor.IRTParams
{
    /// <summary>
    /// A pressure; the entities only create it.
    /// </summary>
    [Serializable]
    public class Pressure
    {
    }
}
