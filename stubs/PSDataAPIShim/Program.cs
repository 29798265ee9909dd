// Stands in for PSDataAPIShim.exe, the product's 32-bit shim in front of its data API (not in this
// repo), which ShimManager starts from the registered folder of 004's COM server. It serves the pipe
// PSDataAPIShim that 004's PSPeerObject talks to: messages Create, Call, Destroy and Identify (see
// Operation), each framed with a 4-byte length as PSPeerObject does where pipes have no message
// mode (Unix). Objects live here, by id, until destroyed. A second start while one shim serves ends
// at once; the shim ends once no client has been connected for 5 seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Lanrelor.PSDataAPI64;

namespace PSDataAPIShim
{
    static class Program
    {
        private const string PipeName = "PSDataAPIShim";
        private static readonly Dictionary<uint, ShimObject> s_objects = new Dictionary<uint, ShimObject>();
        private static uint s_lastId = 0;
        private static int s_connections = 0;

        static void Main(string[] args)
        {
            using (NamedPipeClientStream probe = new NamedPipeClientStream(".", PipeName))
            {
                try
                {
                    probe.Connect(0);
                    return;
                }
                catch (TimeoutException)
                {
                }
            }
            NamedPipeServerStream pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            while (true)
            {
                Task connected = pipe.WaitForConnectionAsync();
                while (!connected.Wait(5000))
                {
                    if (s_connections == 0)
                    {
                        pipe.Dispose();
                        return;
                    }
                }
                Interlocked.Increment(ref s_connections);
                NamedPipeServerStream client = pipe;
                // The next instance is made before the connected one can end: the socket the instances
                // share closes with its last one, resetting any client still waiting to be accepted.
                pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                new Thread(() => Serve(client)).Start();
            }
        }

        /// <summary>
        /// Answers one client connection's messages until the client closes it.
        /// </summary>
        private static void Serve(NamedPipeServerStream pipe)
        {
            try
            {
                BinaryReader reader = new BinaryReader(pipe);
                while (true)
                {
                    byte[] reply = Answer(new MemoryStream(reader.ReadBytes(reader.ReadInt32())));
                    if (reply != null)
                    {
                        pipe.Write(reply.Length);
                        pipe.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (IOException)
            {
            }
            pipe.Dispose();
            Interlocked.Decrement(ref s_connections);
        }

        /// <summary>
        /// The reply is an HRESULT followed by the values; a failure (the exception's HRESULT)
        /// carries no values. Identify gets no reply.
        /// </summary>
        private static byte[] Answer(MemoryStream message)
        {
            Operation operation = (Operation)message.ReadUInt32();
            MemoryStream values = new MemoryStream();
            int hResult = 0;
            lock (s_objects)
            {
                try
                {
                    switch (operation)
                    {
                        case Operation.Create:
                            values.Write(Add(ShimObject.Create((ObjectType)message.ReadUInt32())));
                            break;
                        case Operation.Call:
                            ShimObject target = s_objects[message.ReadUInt32()];
                            target.Call(message.ReadUInt32(), message, values);
                            break;
                        case Operation.Destroy:
                            s_objects.Remove(message.ReadUInt32());
                            break;
                        default:
                            return null;
                    }
                }
                catch (Exception ex)
                {
                    hResult = ex.HResult;
                    values.SetLength(0);
                }
            }
            MemoryStream reply = new MemoryStream();
            reply.Write(hResult);
            values.WriteTo(reply);
            return reply.ToArray();
        }

        /// <summary>
        /// Ids start at 1; 0 stands for no object.
        /// </summary>
        internal static uint Add(ShimObject shimObject)
        {
            s_objects[++s_lastId] = shimObject;
            return s_lastId;
        }
    }
}
