using System.Runtime.InteropServices;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// Camera and Interface details for GEV Interface.
    /// </summary>
    public class GevCameraInfo
    {
        private string displayName;
        private byte[] macAddress;
        private bool supportIP_LLA;
        private bool supportIP_DHCP;
        private bool supportIP_Persistent;
        private bool currentIP_LLA;
        private bool currentIP_DHCP;
        private bool currentIP_Persistent;
        private byte[] ipAddress;
        private byte[] subnet;
        private byte[] gateway;
        private byte[] adapterMACAddress;
        private byte[] adapterIPAddress;
        private byte[] adapterSubnet;
        private byte[] adapterGateway;
        private string adapterDisplayName;

        /// <summary>
        /// Returns the DisplayName.
        /// </summary>
        public string DisplayName { get { return this.displayName; } }
        /// <summary>
        /// Returns the Mac Address array.
        /// </summary>
        public byte[] MACAddress { get { return this.macAddress; } }
        /// <summary>
        /// Returns support/unsupport of the LLA functionality.
        /// </summary>
        public bool SupportIP_LLA { [return: MarshalAs(UnmanagedType.U1)] get { return this.supportIP_LLA; } }
        /// <summary>
        /// Returns support/unsupport of the DHCP functionality.
        /// </summary>
        public bool SupportIP_DHCP { [return: MarshalAs(UnmanagedType.U1)] get { return this.supportIP_DHCP; } }
        /// <summary>
        /// Returns support/unsupport of the persistent IP address functionality.
        /// </summary>
        public bool SupportIP_Persistent { [return: MarshalAs(UnmanagedType.U1)] get { return this.supportIP_Persistent; } }
        /// <summary>
        /// Returns support/unsupport of the LLA functionality.
        /// For LLA, CurrentIP_LLA is always true. 
        /// </summary>
        public bool CurrentIP_LLA { [return: MarshalAs(UnmanagedType.U1)] get { return this.currentIP_LLA; } }
        /// <summary>
        /// Returns support/unsupport of the DHCP functionality.
        /// For DHCP, CurrentIP_DHCP is always true. 
        /// </summary>
        public bool CurrentIP_DHCP { [return: MarshalAs(UnmanagedType.U1)] get { return this.currentIP_DHCP; } }
        /// <summary>
        /// Returns support/unsupport of the persistent IP address functionality.
        /// For the persistent IP address, CurrentIP_Persistent is always true. 
        /// </summary>
        public bool CurrentIP_Persistent { [return: MarshalAs(UnmanagedType.U1)] get { return this.currentIP_Persistent; } }
        /// <summary>
        /// Returns the IP address array.
        /// </summary>
        public byte[] IPAddress { get { return this.ipAddress; } }
        /// <summary>
        /// Returns the Sub Net address array.
        /// </summary>
        public byte[] Subnet { get { return this.subnet; } }
        /// <summary>
        /// Returns the Gateway address array.
        /// </summary>
        public byte[] Gateway { get { return this.gateway; } }
        /// <summary>
        /// Returns the Adapter Mac address array.
        /// </summary>
        public byte[] AdapterMACAddress { get { return this.adapterMACAddress; } }
        /// <summary>
        /// Returns the Adapter IP address array.
        /// </summary>
        public byte[] AdapterIPAddress { get { return this.adapterIPAddress; } }
        /// <summary>
        /// Returns the Adapter Subnet address array.
        /// </summary>
        public byte[] AdapterSubnet { get { return this.adapterSubnet; } }
        /// <summary>
        /// Returns the Adapter default Gateway address array.
        /// </summary>
        public byte[] AdapterGateway { get { return this.adapterGateway; } }
        /// <summary>
        /// Returns the Display Name of the Adapter.
        /// </summary>
        public string AdapterDisplayName { get { return this.adapterDisplayName; } }

        /// <summary>
        /// Constructor; it is internal constructor.
        /// You can only get GevCameraInfo via CameraInfo.
        /// CameraInfo can be obtained from CameraSystem.GetCameraInformation.
        /// </summary>
        /// <param name="pUniCamInfo">CameraInfo pointer</param>
        internal unsafe GevCameraInfo(_CAM_INFO* pUniCamInfo)
        {
            int i;
            // The GEV fields follow the U3V fields in the same native record, with the display
            // name starting at byte 464. Every offset below depends on that shared layout.
            this.displayName = new string((sbyte*)(pUniCamInfo) + 464);

            // MACAddress
            byte [] macArray = new byte[6];
            // Each property returns this same array, so a caller that writes into it changes what
            // every later reader of this object sees.
            this.macAddress = macArray;
            _CAM_INFO *pTmpCamInfo;

            // The camera MAC takes six bytes at 976 to 981, so the one-byte flags begin right
            // after it at 982.
            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 976);
            for (i = 0; i < 6; i++)
            {
                macArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            // Each flag is one byte at 982 to 987, and any nonzero value counts as true.
            if((*((sbyte*)(pUniCamInfo) + 982)) != 0)
            {
                this.supportIP_LLA = true;
            }
            else
            {
                this.supportIP_LLA = false;
            }

            if ((*((sbyte*)(pUniCamInfo) + 983)) != 0)
            {
                this.supportIP_DHCP = true;
            }
            else
            {
                this.supportIP_DHCP = false;
            }

            if ((*((sbyte*)(pUniCamInfo) + 984)) != 0)
            {
                this.supportIP_Persistent = true;
            }
            else
            {
                this.supportIP_Persistent = false;
            }
            
            if ((*((sbyte*)(pUniCamInfo) + 985)) != 0)
            {
                this.currentIP_LLA = true;
            }
            else
            {
                this.currentIP_LLA = false;
            }
            if ((*((sbyte*)(pUniCamInfo) + 986)) != 0)
            {
                this.currentIP_DHCP = true;
            }
            else
            {
                this.currentIP_DHCP = false;
            }
            if ((*((sbyte*)(pUniCamInfo) + 987)) != 0)
            {
                this.currentIP_Persistent = true;
            }
            else
            {
                this.currentIP_Persistent = false;
            }

            // IPAddress
            byte[] ipArray = new byte[4];
            this.ipAddress = ipArray;

            // The camera IP, subnet and gateway are four bytes each at 988, 992 and 996. They are
            // copied in stored order, so index 0 is the first byte in the record.
            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 988);
            for (i = 0; i < 4; i++)
            {
                ipArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            // Subnet
            byte[] subnetArray = new byte[4];
            this.subnet = subnetArray;

            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 992);
            for (i = 0; i < 4; i++)
            {
                subnetArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            // Gateway
            byte[] gatewayArray = new byte[4];
            this.gateway = gatewayArray;

            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 996);
            for (i = 0; i < 4; i++)
            {
                gatewayArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            // AdapterMACAddress
            byte[] adapterMacArray = new byte[6];
            this.adapterMACAddress = adapterMacArray;

            // The adapter MAC takes six bytes at 1000, which puts the adapter IP at 1006 rather
            // than on a four-byte boundary.
            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 1000);
            for (i = 0; i < 6; i++)
            {
                adapterMacArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            //AdapterIPAddress
            byte[] adapterIPArray = new byte[4];
            this.adapterIPAddress = adapterIPArray;

            // The adapter IP, subnet and gateway follow at 1006, 1010 and 1014, four bytes each,
            // with the adapter name string starting at 1018.
            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 1006);
            for (i = 0; i < 4; i++)
            {
                adapterIPArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            //AdapterSubnet
            byte[] adapterSubnetArray = new byte[4];
            this.adapterSubnet = adapterSubnetArray;

            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 1010);
            for (i = 0; i < 4; i++)
            {
                adapterSubnetArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            //AdapterGateway
            byte[] adapterGatewayArray = new byte[4];
            this.adapterGateway = adapterGatewayArray;

            pTmpCamInfo = (_CAM_INFO*)((byte*)pUniCamInfo + 1014);
            for (i = 0; i < 4; i++)
            {
                adapterGatewayArray[i] = *((byte*)(pTmpCamInfo) + i);
            }

            this.adapterDisplayName = new string((sbyte*)(pUniCamInfo) + 1018);
        }
    }
}
