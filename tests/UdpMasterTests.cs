using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ET9300Utilities;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The EtherCAT-over-UDP master bound to one end of a veth pair; the other end lies in a network
    /// namespace made for the test, where the device stand-in (stubs/EcatUdpSlave) answers.
    /// </summary>
    public class UdpMasterTests
    {
        private static void Ip(string arguments)
        {
            Run("ip", arguments);
        }

        /// <summary>
        /// Runs the program and waits for it; a failed run throws.
        /// </summary>
        internal static void Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(program + " " + arguments + " failed");
                }
            }
        }

        /// <summary>
        /// Makes the namespace and the veth pair (10.a.b.1 here, 10.a.b.2 inside, the master's card
        /// given a multicast address), starts the stand-in inside with the image file when one is
        /// given, runs the body with the master's card, and removes it all again.
        /// </summary>
        private static void WithNamespace(string imageFile, Action<NetworkcardHandler> body)
        {
            int id = Process.GetCurrentProcess().Id;
            string ns = "et9300udp" + id;
            string card = "e93m" + id;
            string net = "10." + ((id >> 8) & 0xFF) + "." + (id & 0xFF) + ".";
            Process slave = null;
            Ip("netns add " + ns);
            try
            {
                Ip("link add " + card + " type veth peer name e93s" + id);
                Ip("link set e93s" + id + " netns " + ns);
                Ip("addr add " + net + "1/24 dev " + card);
                Ip("addr add 239.136.164.1/32 dev " + card);
                Ip("link set " + card + " up");
                Ip("netns exec " + ns + " ip addr add " + net + "2/24 dev e93s" + id);
                Ip("netns exec " + ns + " ip link set e93s" + id + " up");
                if (imageFile != null)
                {
                    string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EcatUdpSlave.exe");
                    slave = Process.Start(new ProcessStartInfo("ip", "netns exec " + ns + " mono \"" + exe + "\" \"" + imageFile + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                    // The stand-in tells once it is bound.
                    slave.StandardOutput.ReadLine();
                }
                body(NetworkcardHandler.GetNetworkcards().Single(c => c.ToString() == card));
            }
            finally
            {
                if (slave != null)
                {
                    slave.Kill();
                    slave.WaitForExit();
                }
                try { Ip("link del " + card); } catch (InvalidOperationException) { }
                Ip("netns del " + ns);
            }
        }

        [Fact]
        public void ScanFindsTheSlaveAndAnImageWrittenToItsEepromReadsBack()
        {
            string esi = ParserTests.CopyToNewFolder(Path.Combine("UdpMaster", "UdpSlave.xml"));
            var devices = EsiSiiHandler.GetDeviceDescriptions(esi);
            string imageFile = Path.Combine(Path.GetDirectoryName(esi), "UdpSlave.bin");
            File.WriteAllBytes(imageFile, EsiSiiHandler.GetEEPROMContent(devices[0]));
            byte[] image = EsiSiiHandler.GetEEPROMContent(devices[1]);

            WithNamespace(imageFile, card =>
            {
                cEcatUdpMaster master = new cEcatUdpMaster(card.Nic);
                try
                {
                    cEcatSlave slave = master.ScanNetwork().Single();
                    Assert.Equal(new uint[] { 0xE55, 0x1001, 1 }, new[] { slave.VendorID, slave.ProductCode, slave.RevisionNumber });
                    // The content ends at byte 312 (the FMMU filler 0xFF at 263); the read goes on in
                    // 8-byte blocks to the first ending in 0xFFFF.
                    Assert.Equal(File.ReadAllBytes(imageFile).Take(320), master.ReadEEPROMContent(slave));

                    Assert.True(master.WriteEEPROMContent(slave, image), master.LastError);
                    Assert.Equal(image, master.ReadEEPROMContent(slave, 0, (ushort)image.Length));
                    slave = master.ScanNetwork().Single();
                    Assert.Equal(new uint[] { 0xE55, 0x1002, 0x20003 }, new[] { slave.VendorID, slave.ProductCode, slave.RevisionNumber });

                    byte data = 0;
                    Assert.True(master.WriteRegister((ushort)0x1234, 0x10, slave));
                    Assert.False(master.WriteRegister((ushort)0x1234, 0x10, new cEcatSlave(3)));
                    Assert.True(master.ReadRegister(ref data, 0x11, slave));
                    Assert.Equal(0x12, data);
                }
                finally
                {
                    master.Disconnect();
                }
            });
        }

        [Fact]
        public void LostEepromDataRepliesGiveFailedReadsInsteadOfExceptions()
        {
            string esi = ParserTests.CopyToNewFolder(Path.Combine("UdpMaster", "UdpSlave.xml"));
            string imageFile = Path.Combine(Path.GetDirectoryName(esi), "UdpSlave.bin");
            File.WriteAllBytes(imageFile, EsiSiiHandler.GetEEPROMContent(EsiSiiHandler.GetDeviceDescriptions(esi)[0]));

            WithNamespace(imageFile, card =>
            {
                // The stand-in's replies to the reads of the EEPROM data register are lost: a filter
                // on its card sends them to an htb class whose queue holds nothing. From the IP
                // header, bytes 30-31 are the datagram's command and index (1, 0x97) and bytes
                // 34-35 its register, 0x0508 little-endian.
                int id = Process.GetCurrentProcess().Id;
                string tc = "netns exec et9300udp" + id + " tc ";
                string dev = " dev e93s" + id + " ";
                Ip(tc + "qdisc add" + dev + "root handle 1: htb");
                Ip(tc + "class add" + dev + "parent 1: classid 1:10 htb rate 1kbit");
                Ip(tc + "qdisc add" + dev + "parent 1:10 pfifo limit 0");
                Ip(tc + "filter add" + dev + "parent 1: protocol ip u32 match u16 0x0197 0xffff at 30 match u32 0x0805 0xffff at 32 flowid 1:10");
                cEcatUdpMaster master = new cEcatUdpMaster(card.Nic);
                try
                {
                    // The identity reads fail and give 0.
                    cEcatSlave slave = master.ScanNetwork().Single();
                    Assert.Equal(new uint[] { 0, 0, 0 }, new[] { slave.VendorID, slave.ProductCode, slave.RevisionNumber });
                    Assert.Null(master.ReadEEPROMContent(slave));
                    Assert.Null(master.ReadEEPROMContent(slave, 0, 16));
                }
                finally
                {
                    master.Disconnect();
                }
            });
        }

        [Fact]
        public void ScanWithNoDeviceAnsweringGivesAnEmptyListAndTheReason()
        {
            WithNamespace(null, card =>
            {
                cEcatUdpMaster master = new cEcatUdpMaster(card.Nic);
                try
                {
                    Assert.Empty(master.ScanNetwork());
                    Assert.NotEqual("", master.LastError);
                }
                finally
                {
                    master.Disconnect();
                }
            });
        }
    }
}
