/*
 * Pairs a view direction value with a Finnish user-interface label, looked up in one static
 * dictionary shared by all instances. Its five keys are the directions that QModelDraw turns into
 * view angles.
 */
using System.Collections.Generic;

namespace Welvidor.PluginService
{
    public class ViewDirection
    {
        public static Dictionary<eViewDirection, string> DirectionToUiString = new Dictionary<eViewDirection, string>(){
                                                                                    {eViewDirection.Top,"Ylhäältä"},
                                                                                    {eViewDirection.Front,"Edestä"},
                                                                                    {eViewDirection.Left,"Vasemmalta"},
                                                                                    {eViewDirection.Right,"Oikealta"},
                                                                                    {eViewDirection.TopLeft,"Yläkulmasta"}
                                                                                };

        public eViewDirection direction { get; set; }

        public string UiText
        {
            get
            {
                // Throws KeyNotFoundException for any direction that has no dictionary entry.
                return DirectionToUiString[direction];
            }
        }
    }
}
