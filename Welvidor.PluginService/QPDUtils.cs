/*
 * Splits a semicolon-separated server ID into its last two fields: the product comes last and the
 * family just before it. For example, "a;b;c" gives product "c" and family "b". With no semicolon,
 * Remove(-1) throws, so both outputs become "ERROR", as they also do for null.
 */
using System;

namespace Welvidor.PluginService
{
    public class QPDUtils
    {
        public QPDUtils()
        {
        }

        public static void GetProductKeyAndFamilyIDFromQpdServerID(string QpdServerID, out string ProductID, out string FamilyID)
        {
            ProductID = "";
            FamilyID = "";

            try
            {
                ProductID = QpdServerID.Substring(QpdServerID.LastIndexOf(";") + 1);//last thing

                QpdServerID = QpdServerID.Remove(QpdServerID.LastIndexOf(";"));

                FamilyID = QpdServerID.Substring(QpdServerID.LastIndexOf(";") + 1);//last thing
            }
            catch (Exception)
            {
                ProductID = "ERROR";
                FamilyID = "ERROR";
            }
        }
    }
}
