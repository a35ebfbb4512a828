using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// This is a class that represents a node of a camera device
    /// </summary>
	public class GenApiNode
	{
		internal GenApiNode()
		{
		}
		/// <summary>
		/// Handle passed unchanged to every native node call; it is only ever printed in the log,
		/// as 16 hex digits.
		/// </summary>
		internal UInt64			nodeHandle;
	}

	/// <summary>
	/// This is a class that supports access to the node of a camera device
	/// </summary>
	public class GenApiWrapper : IDisposable
	{
		#region Properties
		internal CameraDevice parent;
        /// <summary>
        /// A parent camera device of GenApiWrapper
        /// </summary>
		public CameraDevice			Parent			{ get { return parent;	} }
		#endregion

		#region Constructor
		/// <summary>
		/// Every setter reads and writes the sender's lastStatus, so a wrapper must never be built
		/// with a null sender.
		/// </summary>
		internal GenApiWrapper(CameraDevice sender)
		{
			parent = sender;
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Does the same as Dispose, clearing the parent reference, but nothing in this class calls
		/// it.
		/// </summary>
		private void Finalise()
		{
			parent = null;
		}

		~GenApiWrapper()
		{
			Dispose(false);
		}
		#endregion

		#region User APIs
        /// <summary>
        /// Gets a node of a camera device by its name.
        /// </summary>
        /// <param name="nodeName">the name of a node</param>
        /// <param name="node">the node that is found; null when it is not found</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus GetNode(
			String					nodeName, 
			out GenApiNode			node)
		{
			node = null;
			if (nodeName == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:GetNode"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:GetNode"));
				}
				return parent.lastStatus;
			}

			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:GetNode, camHandle=0x{0}, nodeName={1}", 
					parent.camHandle.ToString("X16"), 
					nodeName));
			IntPtr pszName				= Marshal.StringToHGlobalAnsi(nodeName);
			UInt64 nodeHandle			= 0;
			unsafe
			{
				try
				{
					parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_GetNode(
								parent.camHandle, 
								(SByte *)pszName.ToPointer(), 
								&nodeHandle);
				}
				finally
				{
					Marshal.FreeHGlobal(pszName);
				}
			}
			if (parent.lastStatus == CamApiStatus.Success)
			{
				node = new GenApiNode();
				node.nodeHandle = nodeHandle;
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:GetNode, nodeHandle=0x{0}", nodeHandle.ToString("X16")));
			return parent.lastStatus;
		}

        /// <summary>
        /// Sets an integer value in a Int Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to a Int node</param>
        /// <param name="value">an integer value to be stored in this node</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus SetIntValue(
			GenApiNode				node, 
			Int64					value)
		{
			// A null node is rejected before any native call, and the call is still logged as an
			// ENTER/EXIT pair so traces stay balanced.
			if (node == null) 
			{
				// The status is stored on the parent as well as returned, so callers can read it
				// later through the device.
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:SetIntValue"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:SetIntValue"));
				}
				return parent.lastStatus;
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:SetIntValue, nodeHandle=0x{0}, value={1}", 
					node.nodeHandle.ToString("X16"), 
					value.ToString()));
			// The trailing true is passed unchanged to the native setter; every setter in this
			// class passes the same value.
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_SetIntValue(
						parent.camHandle, 
						node.nodeHandle, 
						value, 
						true);
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:SetIntValue"));
			return parent.lastStatus;

		}

        /// <summary>
        /// Sets a floating point number in a Float Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to a Float node</param>
        /// <param name="value">a double floating value to be stored in this node</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus SetFloatValue(
			GenApiNode				node, 
			Double					value)
		{
			if (node == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:SetFloatValue"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:SetFloatValue"));
				}
				return parent.lastStatus;
			}

			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:SetFloatValue, nodeHandle=0x{0}, value={1}", 
					node.nodeHandle.ToString("X16"), 
					value.ToString("F9")));
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_SetFloatValue(
						parent.camHandle, 
						node.nodeHandle, 
						value, 
						true); 
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:SetFloatValue"));
			return parent.lastStatus;
		}

        /// <summary>
        /// Sets a bool value in a Bool Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to a Bool node</param>
        /// <param name="value">a bool value to be stored in this node</param>
        /// <returns>the execution status of this method.</returns> 
		public CamApiStatus SetBoolValue(
			GenApiNode				node, 
			[MarshalAs(UnmanagedType.U1)]
					Boolean			value)
		{
			if (node == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:SetBoolValue"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:SetBoolValue"));
				}
				return parent.lastStatus;
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:SetBoolValue, nodeHandle=0x{0}, value={1}", 
					node.nodeHandle.ToString("X16"), 
					value.ToString()));  
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_SetBoolValue(
						parent.camHandle, 
						node.nodeHandle, 
						value, 
						true);
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:SetBoolValue"));  
			return parent.lastStatus;
		}

        /// <summary>
        /// Sets an enum value in an Enum Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to an Enum node</param>
        /// <param name="value">an integer value to be stored in this node</param>
        /// <returns>the execution status of this method.</returns>  
		public CamApiStatus SetEnumIntValue(
			GenApiNode				node, 
			Int64					value)
		{
			if (node == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:SetEnumIntValue"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:SetEnumIntValue"));
				}
				return parent.lastStatus;
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:SetEnumIntValue, nodeHandle=0x{0}, value={1}", 
					node.nodeHandle.ToString("X16"), 
					value.ToString()));
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_SetEnumIntValue(
						parent.camHandle, 
						node.nodeHandle, 
						value, 
						true);
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:SetEnumIntValue"));
			return parent.lastStatus;
		}

        /// <summary>
        /// Sets an enum value in an Enum Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to an Enum node</param>
        /// <param name="name">an enum entry name to be stored in this node</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus SetEnumStrValue(
			GenApiNode				node, 
			String					name)
		{
			if (node == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:SetEnumStrValue"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:SetEnumStrValue"));
				}
				return parent.lastStatus;
			}

			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:SetEnumStrValue, nodeHandle=0x{0}, name={1}", 
					node.nodeHandle.ToString("X16"), 
					name));
			// The name is copied into unmanaged ANSI memory, so characters outside the current
			// code page are replaced before reaching the camera.
			IntPtr pszName				= Marshal.StringToHGlobalAnsi(name);
			unsafe
			{
				SByte* ptrName			= (SByte *)pszName.ToPointer();
				// The finally block frees the unmanaged copy even if the native call throws, so no
				// allocation is left behind.
				try
				{
					parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_SetEnumStrValue(
								parent.camHandle, 
								node.nodeHandle, 
								ptrName, 
								true);
				}
				finally
				{
					Marshal.FreeHGlobal(pszName);
				}
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:SetEnumStrValue"));
			return parent.lastStatus;
		}

        /// <summary>
        /// Excute a command of a Command Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to a Command node</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus ExecuteCommand(
			GenApiNode				node)
		{
			if (node == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:ExecuteCommand"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:ExecuteCommand"));
				}
				return parent.lastStatus;
			}

			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:ExecuteCommand, nodeHandle=0x{0}", 
					node.nodeHandle.ToString("X16")));
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_CmdExecute(
						parent.camHandle, 
						node.nodeHandle, 
						true);
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:ExecuteCommand"));
			return parent.lastStatus;
		}

        /// <summary>
        /// Sets a value to a String Node of a camera device.
        /// </summary>
        /// <param name="node">a pointer to a String node</param>
        /// <param name="name">a string to be stored in this node</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus SetStrValue(
			GenApiNode				node, 
			String					name)
		{
			if (node == null) 
			{
				parent.lastStatus = CamApiStatus.InvalidParameter;
				if (CalreviaCamApi.g_bLogInit)
				{
					CalreviaCamApi.WriteLog(CamApiStatus.Success, 
						String.Format("ENTER:SetStrValue"));
					CalreviaCamApi.WriteLog(parent.lastStatus, 
						String.Format("EXIT:SetStrValue"));
				}
				return parent.lastStatus;
			}

			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:SetStrValue, nodeHandle=0x{0}, name={1}", 
					node.nodeHandle.ToString("X16"), 
					name));
			// As in SetEnumStrValue, the ANSI copy is owned here and freed in the finally block
			// below.
			IntPtr pszName				= Marshal.StringToHGlobalAnsi(name);
			unsafe
			{
				SByte* ptrName			= (SByte *)pszName.ToPointer();
				try
				{
					parent.lastStatus = (CamApiStatus)CalreviaCamApi._Nd_SetStrValue(
								parent.camHandle, 
								node.nodeHandle, 
								ptrName, 
								true);
				}
				finally
				{
					Marshal.FreeHGlobal(pszName);
				}
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:SetStrValue"));
			return parent.lastStatus;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// This attribute lets the method catch corrupted-state exceptions under .NET 4, but this
		/// body has no try block.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// Both branches only drop the parent reference; no native resource is owned by this
			// wrapper.
			if (disposing)
			{
				parent = null;
			}
			else
			{
				parent = null;
			}
		}	
	
		/// <summary>
		/// The destructor of GenApiWrapper
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed once disposal has run, so the finalizer does not repeat
			// the work.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
