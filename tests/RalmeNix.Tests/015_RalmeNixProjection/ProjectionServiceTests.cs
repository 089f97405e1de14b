using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AddinService.Interface.Projection;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Utils;
using Xunit;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Tests.Projection
{
    // Addin.Start merges its language dictionary through WPF before it registers the factory, so under
    // Mono the loader's start stops there: the service test registers the factory class the add-in
    // registers, taken from the add-in the loader finds in bin/Addin, and leaves out only that merge.
    public class ProjectionServiceTests
    {
        private const int AppList = 0x00000005, ZoomIn = 0x02000005, NoSuchUser = 0x06000005, HeartBeat = 0x07000005, FinishClass = 0x03010005;

        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IProjectionServiceFactory));

            Assert.Equal("Projection", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IProjectionServiceFactory)));
        }

        [Fact]
        public void ControlChannelAnswersAPadInItsWireFormatUntilTheClassEnds()
        {
            var addin = Assembly.LoadFile(BuiltAddins.Scan(typeof(IProjectionServiceFactory)).FullPath);
            var factoryClass = BuiltAddins.FactoryClasses(addin, typeof(IProjectionServiceFactory)).Single();
            CoreFactory.GetInstance().RegisterServiceFactory(() => (IProjectionServiceFactory)Activator.CreateInstance(factoryClass));
            // The ports and calls of 019's ProjectPart when teaching starts.
            var controlPort = SocketUtils.GetFirstAvailablePort(9101);
            var service = ProjectionFactory.GetProjectionService();
            service.SetPort(controlPort, 9100);
            service.StartClass();

            using (var pad = Connect(controlPort))
            {
                var stream = pad.GetStream();
                try
                {
                    // The pad's app id, in two pieces: the server waits for the whole frame.
                    var frame = Frame(AppList, "pad-1");
                    stream.Write(frame, 0, 6);
                    Thread.Sleep(100);
                    stream.Write(frame, 6, frame.Length - 6);
                    AssertReply(stream, AppList, "");

                    stream.Write(Frame(ZoomIn, "s01_1"), 0, 13);
                    AssertReply(stream, NoSuchUser, "s01_1");
                }
                finally
                {
                    service.FinishClass();
                }
                AssertReply(stream, FinishClass, "");
            }
        }

        [Fact]
        public void APadHearsTheHeartbeatInTheNextClassToo()
        {
            var addin = Assembly.LoadFile(BuiltAddins.Scan(typeof(IProjectionServiceFactory)).FullPath);
            var factoryClass = BuiltAddins.FactoryClasses(addin, typeof(IProjectionServiceFactory)).Single();
            CoreFactory.GetInstance().RegisterServiceFactory(() => (IProjectionServiceFactory)Activator.CreateInstance(factoryClass));
            var controlPort = SocketUtils.GetFirstAvailablePort(9101);
            var service = ProjectionFactory.GetProjectionService();
            service.SetPort(controlPort, 9100);
            // One class ends and the next begins on the same service.
            service.StartClass();
            service.FinishClass();
            service.StartClass();

            using (var pad = Connect(controlPort))
            {
                pad.ReceiveTimeout = 12000;
                var stream = pad.GetStream();
                try
                {
                    var frame = Frame(AppList, "pad-1");
                    stream.Write(frame, 0, frame.Length);
                    AssertReply(stream, AppList, "");
                    Assert.Equal(HeartBeat, BitConverter.ToInt32(Read(stream, 8), 0));
                }
                finally
                {
                    service.FinishClass();
                }
            }
        }

        private static TcpClient Connect(int port)
        {
            // The listener binds on a thread of its own.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    var client = new TcpClient();
                    client.Connect(IPAddress.Loopback, port);
                    client.ReceiveTimeout = 5000;
                    return client;
                }
                catch (SocketException) when (tries < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>[type, low byte first][size, high byte first][content].</summary>
        private static byte[] Frame(int type, string content)
        {
            var body = Encoding.ASCII.GetBytes(content);
            var size = Enumerable.Reverse(BitConverter.GetBytes(body.Length));
            return BitConverter.GetBytes(type).Concat(size).Concat(body).ToArray();
        }

        private static void AssertReply(NetworkStream stream, int type, string content)
        {
            // The server's heartbeat (every 5 s) may come first; a missing reply ends the wait after a few.
            int got, frames = 0;
            byte[] body;
            do
            {
                var head = Read(stream, 8);
                got = BitConverter.ToInt32(head, 0);
                body = Read(stream, BitConverter.ToInt32(Enumerable.Reverse(head.Skip(4)).ToArray(), 0));
            } while (got == HeartBeat && ++frames < 3);
            Assert.Equal(type, got);
            Assert.Equal(content, Encoding.ASCII.GetString(body));
        }

        private static byte[] Read(NetworkStream stream, int count)
        {
            var data = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(data, read, count - read);
                Assert.True(n > 0, "the server closed the connection");
                read += n;
            }
            return data;
        }
    }
}
