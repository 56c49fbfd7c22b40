/*
 * NUnit tests that start the WifiJet service and connect to local port 47000, or call OpenPrint,
 * with WifiJetTcpHelper logging sent to the console.
 */
using NUnit.Framework;
using System;
using System.Net.Sockets;
using WifiJet;
using WifiJet.Core;

namespace PenMaUnitTest
{
    [TestFixture]
    public class Tests
    {
        [Test]
        public void TCP服务器启动()
        {
            WifiJetService.Init();
            WifiJetTcpHelper.logAction = Console.WriteLine;
            var tcp = new TcpClient();
            // Connect throws if nothing accepts on this port, so reaching the assert means a
            // connection was made.
            tcp.Connect("127.0.0.1", 47000);
            Assert.True(true);
        }

        [Test]
        public void 开启喷印模式()
        {
            WifiJetTcpHelper.logAction = Console.WriteLine;
            WifiJetTcpHelper.OpenPrint();
        }
    }
}
