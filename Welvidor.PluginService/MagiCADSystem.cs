/*
 * Holds a fixed description of a system: its identifier, name, system type and user code, all set
 * once in the constructor, plus a display title built from the name and user code.
 */
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    public class MagiCADSystem
    {
        public readonly string ID;
        public readonly string Name;
        public readonly MagiDefines.EWA_SystemType SystemTypeID;
        public readonly string UserCode;

        public MagiCADSystem(string _ID, string _Name, MagiDefines.EWA_SystemType _SystemTypeID, string _UserCode)
        {
            this.ID = _ID;
            this.Name = _Name;
            this.SystemTypeID = _SystemTypeID;
            this.UserCode = _UserCode;
        }

        /// <summary>
        /// Joins Name and UserCode with one space. For example, "Supply" and "SA1" give "Supply
        /// SA1". A null part becomes empty, so the title keeps its leading or trailing space.
        /// </summary>
        public string Title
        {
            get { return this.Name + " " + this.UserCode; }
        }

    }
}
