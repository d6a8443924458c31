/*
 * Wraps a running COM automation object, fetched by name from the running object table, behind the
 * IMagiCom interface exported for MEF composition. Each public call takes the same static lock,
 * checks that the object is present, forwards to the late-bound object through dynamic dispatch,
 * and turns a failing status code into an InvalidOperationException whose text comes from the
 * object's getLastError. Failures are always traced before throwing, while success is traced only
 * when LogEverything is set. The object reference and the lock are static, so every instance
 * shares them.
 */
using Welvidor.PluginService;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Welvidor.MagiComImpl
{
	/// <summary>
	/// Plugin service interface implementation for managed code.
	/// When loaded from managed code domain, all calls should be marshaled from primary 
	/// apprtment thread (mta) to main thread (sta).
	/// </summary>
	[Export(typeof(IMagiCom))]
	public class MagiComImpl : IMagiCom
	{
		/// <summary>
		/// Programmatic identifier that the constructor looks up in the running object table.
		/// </summary>
		private static readonly string MAGICAD_COM_NAME = "MagiComSrv.MagiCAD";
		private static readonly string ERR_MAGICAD_NOT_LOADED = "MagiCAD is not loaded";
		/// <summary>
		/// Gates Log only; failure traces from ThrowAndLog are written whatever its value.
		/// </summary>
		private static bool LogEverything = false;
		/// <summary>
		/// Serialises every call on the COM object across threads and instances; Monitor is
		/// re-entrant, so CheckLoaded can take it again through IsLoaded while the caller already
		/// holds it.
		/// </summary>
		private static object lockobject = new object();
		/// <summary>
		/// Late-bound reference shared by all instances; member names and argument types resolve
		/// only at run time, so a mismatch fails when the call is made, not when compiling.
		/// </summary>
		private static dynamic mc;

		private MagiComImpl()
		{
			// GetActiveObject throws a COMException when nothing is registered under the name, so
			// construction fails instead of storing null; a later construction replaces the shared
			// reference for every instance.
			mc = Marshal.GetActiveObject(MAGICAD_COM_NAME);
		}

		public bool IsLoaded()
		{
			lock (lockobject)
			{
				return mc != null;
			}
		}

		public string GetLastError()
		{
			lock (lockobject)
			{
				CheckLoaded();
				return mc.getLastError();
			}
		}

		public int GetVersion()
		{
			lock (lockobject)
			{
				CheckLoaded();
				int ret = mc.getVersion();
				// Unlike the other calls, which report failure with a non-zero code, getVersion
				// returns the version itself, so zero is treated as the failure value.
				if (ret == 0)
				{
					// getLastError is read inside the same lock as the failing call, so no other
					// call through this class can overwrite the error text first.
					ThrowAndLog(ret, mc.getLastError());
				}
				else
				{
					Log($"{nameof(GetVersion)} returning {ret}.");
				}

				return ret;
			}
		}

		public string GetPartAtt(string PartHandle, string AttName)
		{
			lock (lockobject)
			{
				CheckLoaded();
				string AttrValue = "";
				// The attribute comes back through the out argument; the return value is only a
				// status code, with 0 meaning success.
				int errCode = mc.getPartAtt(PartHandle, AttName, out AttrValue);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(GetPartAtt)} returning {AttrValue}.");
				}

				return AttrValue;
			}
		}

		public void SetPartAtt(string PartHandle, string AttName, string AttrValue)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.setPartAtt(PartHandle, AttName, AttrValue);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(SetPartAtt)} set value: {AttrValue}.");
				}
			}
		}

		public void GetPartAttPoint(string PartHandle, string AttName, out double x, out double y, out double z)
		{
			lock (lockobject)
			{
				CheckLoaded();
				// The outputs are zeroed before the call; on failure ThrowAndLog throws, so
				// callers never observe them.
				x = 0;
				y = 0;
				z = 0;
				int errCode = mc.getPartAttPoint(PartHandle, AttName, out x, out y, out z);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(GetPartAttPoint)} retuning {x},{y},{z}.");
				}
			}
		}

		public void SetPartAttPoint(string PartHandle, string AttName, double x, double y, double z)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.setPartAttPoint(PartHandle, AttName, x, y, z);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(SetPartAttPoint)} set {x},{y},{z}.");
				}
			}
		}

		public double GetPartAttDouble(string PartHandle, string AttName)
		{
			lock (lockobject)
			{
				CheckLoaded();
				double AttrValue = 0.0;
				int errCode = mc.getPartAttDouble(PartHandle, AttName, out AttrValue);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(GetPartAttDouble)} returning {AttrValue}.");
				}
				return AttrValue;
			}
		}

		public void SetPartAttDouble(string PartHandle, string AttName, double AttrValue)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.setPartAttDouble(PartHandle, AttName, AttrValue);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(GetPartAttDouble)} set {AttrValue}.");
				}
			}
		}

		public string CreatePart(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				string Results = "";
				int errCode = mc.createPart(XmlParams, out Results);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(CreatePart)} returning {Results}.");
				}

				return Results;
			}
		}

		public string[] SelectPart(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				string Results = "";
				int errCode = mc.selectPart(XmlParams, out Results);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(SelectPart)} returning {Results}.");
				}

				// Splits on single spaces: "A B" gives two entries, an empty result gives one
				// empty string, and doubled spaces produce empty entries.
				return Results.Split(' ');
			}
		}

		public string CreateConnectionStub(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				string Results = "";
				int errCode = mc.createConnectionStub(XmlParams, out Results);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(CreateConnectionStub)} returning {Results}.");
				}

				return Results;
			}
		}

		public void SetBinVariableSize(int IVar, int SizeInBytes)
		{
			lock (lockobject)
			{
				CheckLoaded();
				// SetBinVariableSize, SetBinVariableData and FreeBinVariable all address the
				// object's binary variable by this IVar index, which this class neither checks nor
				// tracks.
				int errCode = mc.setBinVariableSize(IVar, SizeInBytes);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());

				}
				else
				{
					Log($"{nameof(SetBinVariableSize)} setting {IVar}.");
				}
			}
		}

		public void SetBinVariableData(int IVar, int OffsetInBytes, string HexData)
		{
			lock (lockobject)
			{
				CheckLoaded();
				// OffsetInBytes and HexData are forwarded unchecked; any range or format problem
				// surfaces only as a non-zero code from the object.
				int errCode = mc.setBinVariableData(IVar, OffsetInBytes, HexData);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());

				}
				else
				{
					Log($"{nameof(SetBinVariableData)} setting {HexData}.");
				}
			}
		}

		public void FreeBinVariable(int IVar)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.freeBinVariable(IVar);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());

				}
				else
				{
					Log($"{nameof(FreeBinVariable)} setting {IVar}.");
				}
			}
		}

		public void ManageProductData(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.manageProductData(XmlParams);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());

				}
				else
				{
					Log($"{nameof(ManageProductData)} setting {XmlParams}.");
				}
			}
		}

		public void ErasePart(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.erasePart(XmlParams);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(ErasePart)} ({XmlParams}).");
				}
			}
		}

		public void MovePart(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.movePart(XmlParams);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(MovePart)} ({XmlParams}).");
				}
			}
		}

		public string ManageCalculationDatabase(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				string Result = "";
				int errCode = mc.manageCalculationDatabase(XmlParams, out Result);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					// Success here logs the input XmlParams rather than the returned Result.
					Log($"{nameof(ManageCalculationDatabase)} ({XmlParams}).");
				}

				return Result;
			}
		}

		public void SelectProduct(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.selectProduct(XmlParams);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(SelectProduct)} ({XmlParams}).");
				}
			}
		}

		public void Calculate(string XmlParams)
		{
			lock (lockobject)
			{
				CheckLoaded();
				int errCode = mc.calculate(XmlParams);
				if (errCode != 0)
				{
					ThrowAndLog(errCode, mc.getLastError());
				}
				else
				{
					Log($"{nameof(Calculate)} ({XmlParams}).");
				}
			}
		}

		/// <summary>
		/// Runs at the top of each forwarding method while the lock is held, throwing with code -1
		/// and ERR_MAGICAD_NOT_LOADED when mc is null, before any member is invoked on it.
		/// </summary>
		private void CheckLoaded()
		{
			if (!IsLoaded())
			{
				ThrowAndLog(-1, ERR_MAGICAD_NOT_LOADED);
			}
		}

		/// <summary>
		/// Formats code and message as "(code) message", e.g. err 5 with msg "bad handle" gives
		/// "(5) bad handle", traces it unconditionally and throws it; the caller's lock statement
		/// releases the lock as the exception leaves.
		/// </summary>
		private static void ThrowAndLog(int err, string msg)
		{
			string ex = $"({err}) {msg}";
			Trace.WriteLine(ex);
			throw new InvalidOperationException(ex);
		}

		/// <summary>
		/// Success-path trace, written only when LogEverything is true.
		/// </summary>
		private static void Log(string msg)
		{
			if (LogEverything)
			{
				Trace.WriteLine(msg);
			}
		}
	}
}
