using Welvidor.PluginService;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Media3D;

namespace Welvidor.AutoCADImpl
{
	/// <summary>
	/// Plugin service interface implementation over the running AutoCAD's automation model.
	/// AutocadConnectionCreator composes it from AutoCAD.xml into QpdService.
	/// </summary>
	[Export(typeof(IAutoCADUtils))]
	public class AutoCADImpl : IAutoCADUtils
	{
		private static readonly string AUTOCAD_COM_NAME = "AutoCAD.Application";
		/// <summary>
		/// An XData string holds at most 255 characters, so longer values are split into pieces of
		/// this length.
		/// </summary>
		private const int XDATA_STRING_LENGTH = 255;
		private const short XDATA_APP_NAME = 1001;
		private const short XDATA_STRING = 1000;
		private const short XDATA_INTEGER = 1070;
		/// <summary>
		/// Late-bound through the dynamic binder, as MagiComImpl holds MagiCAD.
		/// </summary>
		private static dynamic acad;

		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		public bool ConnectToAutoCAD()
		{
			try
			{
				acad = Marshal.GetActiveObject(AUTOCAD_COM_NAME);
			}
			catch (COMException)
			{
				acad = null;
			}

			return acad != null;
		}

		public bool IsAutoCADConnected()
		{
			return acad != null;
		}

		public bool IsAutoCADBusy()
		{
			return !acad.GetAcadState().IsQuiescent;
		}

		public void ActivateAutoCADWindow()
		{
			acad.Visible = true;
			SetForegroundWindow(new IntPtr((long)acad.HWND));
		}

		public void ExecuteAutoCADCommand(string command)
		{
			acad.ActiveDocument.SendCommand(command);
		}

		/// <summary>
		/// The objects that the user has selected in the active document.
		/// </summary>
		public List<dynamic> GetSelectionSet()
		{
			var selected = new List<dynamic>();
			foreach (dynamic AcadObject in acad.ActiveDocument.PickfirstSelectionSet)
			{
				selected.Add(AcadObject);
			}

			return selected;
		}

		/// <summary>
		/// The value is stored under the registered application name as the string name, the
		/// number of pieces and the pieces. Setting XData of an application replaces all of it.
		/// </summary>
		public void SetXData(dynamic AcadObject, string AppName, string StringName, string StringValue)
		{
			acad.ActiveDocument.RegisteredApplications.Add(AppName);

			var pieces = new List<string>();
			for (int start = 0; start < StringValue.Length; start += XDATA_STRING_LENGTH)
			{
				pieces.Add(StringValue.Substring(start, Math.Min(XDATA_STRING_LENGTH, StringValue.Length - start)));
			}

			var types = new List<short> { XDATA_APP_NAME, XDATA_STRING, XDATA_INTEGER };
			var values = new List<object> { AppName, StringName, (short)pieces.Count };
			foreach (string piece in pieces)
			{
				types.Add(XDATA_STRING);
				values.Add(piece);
			}

			AcadObject.SetXData(types.ToArray(), values.ToArray());
		}

		/// <summary>
		/// Joins the pieces stored under the string name; "" for an object without them.
		/// </summary>
		public string GetXData(dynamic AcadObject, string AppName, string StringName)
		{
			object types;
			object values;
			AcadObject.GetXData(AppName, out types, out values);

			var typeArray = types as short[];
			var valueArray = values as object[];
			if (typeArray == null || valueArray == null)
			{
				return "";
			}

			for (int i = 0; i + 2 < typeArray.Length; i++)
			{
				if (typeArray[i] == XDATA_STRING && StringName.Equals(valueArray[i]) && typeArray[i + 1] == XDATA_INTEGER)
				{
					var value = new StringBuilder();
					int count = Convert.ToInt32(valueArray[i + 1]);
					for (int piece = 0; piece < count && i + 2 + piece < valueArray.Length; piece++)
					{
						value.Append(valueArray[i + 2 + piece]);
					}

					return value.ToString();
				}
			}

			return "";
		}

		public void CreateMultilineText(string text, Point3D point, double width, string styleName, double defaultTextHeight)
		{
			dynamic mtext = acad.ActiveDocument.ModelSpace.AddMText(new double[] { point.X, point.Y, point.Z }, width, text);
			mtext.StyleName = styleName;
			mtext.Height = defaultTextHeight;
		}

		/// <summary>
		/// The newest block reference of that name in model space, or null.
		/// </summary>
		public dynamic GetBlockReferenceObject(string name)
		{
			dynamic newest = null;
			foreach (dynamic entity in acad.ActiveDocument.ModelSpace)
			{
				if (entity.ObjectName == "AcDbBlockReference" && string.Equals((string)entity.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					newest = entity;
				}
			}

			return newest;
		}

		public string GetAutoCADVersion()
		{
			return acad.Version;
		}
	}
}
