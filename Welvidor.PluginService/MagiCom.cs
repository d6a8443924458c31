using System;
using System.ComponentModel.Composition;
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    public class MagiCom
    {
        private static IMagiCom INSTANCE=null;
        private static object lockobject = new object();
        
        /// <summary>
        /// This is a double-checked lazy singleton. Each later call also pings the instance under
        /// the lock.
        /// </summary>
        public static IMagiCom GetInstance()
        {
            if (INSTANCE == null)
            {
                lock (lockobject)
                {
                    if (INSTANCE == null)
                    {
                        var myself = new MagiCom();
                        AutocadConnectionCreator.InitializeMagiCom(myself);
                        INSTANCE = myself.ComIns;
                    }
                }
            }
            else
            {
                lock (lockobject)
                {
                    try
                    {
                        int version = INSTANCE.GetVersion();
                        // A version of 0 drops the instance, which is connected again below.
                        if (version== 0)
                            INSTANCE = null;
                    }
                    catch (Exception)
                    {
                        // A failed ping drops the instance too.
                        INSTANCE = null;
                    }

                    // Hae itse MagiCOM uudelleen ajamalla GetInstance. The lock is re-entrant, so
                    // the recursive call does not deadlock.
                    if (INSTANCE == null)
                        INSTANCE = GetInstance();
                }
            }
            // Read under the lock, so a reconnect in another thread is never seen half done.
            lock (lockobject)
            {
                return INSTANCE;
            }
        }

        /// <summary>
        /// MEF fills this during InitializeMagiCom through ComposeParts.
        /// </summary>
        [Import(typeof(IMagiCom))]
        public IMagiCom ComIns;
    }
}
