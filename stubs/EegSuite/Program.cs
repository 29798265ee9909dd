// Stands in for the EEG review application (EEG Suite, not in this repo) as the host of 002's
// iElecGeometryGenerator.exe: it creates a pipe, starts the program with /Pipe=\\.\pipe\<name>,
// sends the request file given on its command line (patient, imaging root folder, recorded
// channels), prints the program's reply (the montage and trend files to add) and, once the
// program has ended, closes the pipe. Each message goes in byte mode behind a 4-byte length, as
// 002's PsPipe sends them where pipes have no message mode (Unix).
//     mono EegSuite.exe <iElecGeometryGenerator.exe> <request.xml>
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace EegSuite
{
    public static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: EegSuite.exe <iElecGeometryGenerator.exe> <request.xml>");
                return 1;
            }
            string request = File.ReadAllText(args[1]);
            string pipeName = "EegSuite_" + Process.GetCurrentProcess().Id;
            using (NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName))
            // quoted, since Mono splits the arguments as a POSIX shell does, where \ escapes
            using (Process program = Process.Start(args[0], @"'/Pipe=\\.\pipe\" + pipeName + "'"))
            {
                string reply = Session(pipe, request);
                Console.WriteLine(reply ?? "No reply: no montage was created.");
                program.WaitForExit();
            }
            return 0;
        }

        /// <summary>
        /// Waits up to a minute for the program to connect, sends the request and returns the reply,
        /// or null when the program does not connect or ends without replying.
        /// </summary>
        public static string Session(NamedPipeServerStream pipe, string request)
        {
            if (!pipe.WaitForConnectionAsync().Wait(60000))
                return null;
            byte[] message = Encoding.UTF8.GetBytes(request);
            pipe.Write(BitConverter.GetBytes(message.Length), 0, 4);
            pipe.Write(message, 0, message.Length);
            try
            {
                BinaryReader reader = new BinaryReader(pipe);
                return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }
    }
}
