/*
 * Declares the AutoCAD operations that QpdService drives: connecting, activating the window,
 * sending command text, reading the selection set, string XData per application name, multiline
 * text and looking up blocks by name. Export calls ActivateAutoCADWindow, ExecuteAutoCADCommand,
 * GetBlockReferenceObject and then SetXData.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Welvidor.PluginService
{
    public interface IAutoCADUtils
    {
        void ActivateAutoCADWindow();
        bool ConnectToAutoCAD();

        bool IsAutoCADConnected();
        bool IsAutoCADBusy();

        void ExecuteAutoCADCommand(string command);

        List<dynamic> GetSelectionSet();

        string GetXData(dynamic AcadObject, string AppName, string StringName);
        void SetXData(dynamic AcadObject, string AppName, string StringName, string StringValue);

        void CreateMultilineText(string text, Point3D point, double width, string styleName, double defaultTextHeight);

        dynamic GetBlockReferenceObject(string name);

        string GetAutoCADVersion();
    }
}
