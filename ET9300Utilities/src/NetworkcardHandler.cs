/*
 * Wraps a NetworkInterface for listing and display. GetNetworkcards returns one handler per
 * adapter whose type is Ethernet, so wireless, loopback and other types are skipped. ToString
 * shows the adapter's Name, else its Id, else the class name.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace ET9300Utilities
{
    public class NetworkcardHandler
    {
        private NetworkInterface _Nic;

        public NetworkInterface Nic { get { return _Nic; } }

        public NetworkcardHandler( NetworkInterface nic )
        {
            _Nic = nic;
        }

        public override string ToString()
        {
            if( !string.IsNullOrEmpty( _Nic.Name ) ) { return _Nic.Name; }
            if( !string.IsNullOrEmpty( _Nic.Id ) ) { return _Nic.Id; }
            return base.ToString();
        }

        public static List<NetworkcardHandler> GetNetworkcards()
        {
            List<NetworkcardHandler> nics = new List<NetworkcardHandler>();
            NetworkInterface[] netIfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach( NetworkInterface iface in netIfaces )
            {
                if( iface.NetworkInterfaceType == NetworkInterfaceType.Ethernet ) { nics.Add( new NetworkcardHandler( iface ) ); }
            }
            return nics;
        }
    }
}
