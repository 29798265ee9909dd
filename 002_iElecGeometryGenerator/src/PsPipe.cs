/*
 * Connects a Windows Forms tool, as a client, to the pipe named on the command line as
 * /Pipe=\\server\pipe\name, swaps UTF-8 text messages over it, and closes the form once the pipe
 * disappears. Initialize must come first: it parses the argument with SetPipeName, opens the
 * shared stream with Connect, then starts a background watcher. Read and Write use that stream,
 * and Close stops the watcher and closes the stream.
 */
using System;


using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    class PsPipe
    {
        NamedPipeClientStream m_PipeClient;
        String m_PipeServerName;
        String m_PipeName;
        /// <summary>
        /// Connect waits this many milliseconds for the server before giving up.
        /// </summary>
        int m_nPipeTimeoutMsec = 5000;

        // Pipes on Unix have no message mode, so there each message goes in byte mode behind a
        // 4-byte length, both ways, and the pipe is the socket $TMPDIR/CoreFxPipe_<name>.
        static readonly bool s_bByteMode = Environment.OSVersion.Platform == PlatformID.Unix;

        /// <summary>
        /// Cancelled by Close to stop the watcher task started in Initialize.
        /// </summary>
        CancellationTokenSource m_Close;
        Task m_PipeCloseWatcher;

        /// <summary>
        /// Returns false silently when no /Pipe= argument is given, and returns false after a
        /// message box when the name cannot be parsed or the connection fails. It returns true only
        /// once the watcher is running.
        /// </summary>
        public Boolean Initialize(Form form)
        {
            string pipeArgName = "/Pipe" + "=";
            string pipeArg = Environment.GetCommandLineArgs().FirstOrDefault(s => s.StartsWith(pipeArgName));
            string continueAnyways = "The current montage will not be automatically loaded.";

            if (string.IsNullOrWhiteSpace(pipeArg))
                return false;

            // Strips the prefix, so "/Pipe=\\srv\pipe\x" leaves "\\srv\pipe\x".
            pipeArg = pipeArg.Substring(pipeArgName.Length, Math.Max(pipeArg.Length - pipeArgName.Length, 0));

            if (!(pipeArg.Length > 0 && SetPipeName(pipeArg)))
            {
                MessageBox.Show("Failed to retrieve the Lanrelor pipe name. " + continueAnyways);
                return false;
            }

            if (!Connect()) //return false skips all
            {
                MessageBox.Show("Failed to connect to the Lanrelor pipe." + continueAnyways);
                return false;
            }

            m_Close = new CancellationTokenSource();
            // Every 250 ms the watcher checks whether the pipe's entry still exists in its
            // directory. When the entry is gone, the loop ends and the form is closed.
            m_PipeCloseWatcher = Task.Factory.StartNew( delegate ()
            {
                String pipeFullPath;
                String pipe_dir;
                do
                {
                    Thread.Sleep(250);
                    // After cancellation the watcher closes the client itself and returns without
                    // closing the form.
                    if (m_Close.Token.IsCancellationRequested)
                    {
                        m_PipeClient.Close();
                        return;
                    }

                    // On Windows, pipes are listed under \\server\pipe\. On Unix, the watcher
                    // looks in the temp directory.
                    pipe_dir = s_bByteMode ? Path.GetTempPath() : @"\\" + m_PipeServerName + @"\pipe\";
                    pipeFullPath = pipe_dir + (s_bByteMode ? "CoreFxPipe_" : "") + m_PipeName;
                } while (Directory.GetFiles(pipe_dir).Any(f => f.Equals(pipeFullPath)));

                // Invoke runs the close on the form's UI thread, since the watcher runs on another
                // thread.
                form.Invoke((MethodInvoker)delegate ()
                {
                    form.Close();
                });
            }, m_Close.Token, 
            TaskCreationOptions.LongRunning,
            TaskScheduler.Default);

            return true;
        }

        public Boolean SetPipeName(String PipeArgument)
        {
            // "\\srv\pipe\a\b" splits into "", "", "srv", "pipe", "a", "b". The first two parts
            // must be blank, and part 3 is not checked.
            string[] parts = PipeArgument.Split(new char[] { '\\' });

            if ((parts.Length < 5) || !string.IsNullOrWhiteSpace(parts[0]) || !string.IsNullOrWhiteSpace(parts[1]))
                return false;

            m_PipeServerName = parts[2];

            // re_join the remaining parts if the name of the pipe itself contains directory separators
            m_PipeName = String.Join(@"\", parts.Skip(4));

            // In the example, the server is "srv" and the name is "a\b". Either part being empty
            // fails.
            return m_PipeServerName.Length > 0 && m_PipeName.Length > 0;
        }

        // Connect to the specified pipe
        // Return true if connected successfully, false otherwise
        public Boolean Connect()
        {
            try
            {
                m_PipeClient = new NamedPipeClientStream(m_PipeServerName, m_PipeName,
                    PipeDirection.InOut, PipeOptions.Asynchronous);
                // Throws on timeout or any other failure, and the catch turns that into false.
                m_PipeClient.Connect(m_nPipeTimeoutMsec);
            }
            catch (Exception)
            {
                return false;
            }

            if (!m_PipeClient.IsConnected)
                return false;

            // Message mode lets Read use IsMessageComplete to find where each message ends.
            if (!s_bByteMode)
                m_PipeClient.ReadMode = PipeTransmissionMode.Message;

            return true;
        }

        // Read and Write a message from/to the named-pipes interface
        public Boolean Read(out String Message)
        {
            // Message stays empty whenever false is returned.
            Message = String.Empty;

            // A missing connection throws, while a failed read only returns false.
            if (!m_PipeClient.IsConnected || !m_PipeClient.CanRead)
                throw new Exception("The client pipe is not connected.");

            if (s_bByteMode)
            {
                try
                {
                    BinaryReader reader = new BinaryReader(m_PipeClient);
                    // Reads a 4-byte length first, then that many bytes. A stream that ends early
                    // yields fewer bytes than the length claims.
                    Message = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                }
                catch (Exception)
                {
                    return false;
                }
                return Message.Length > 0;
            }

            byte[] buf = new byte[m_PipeClient.InBufferSize];
            StringBuilder msgBuilder = new StringBuilder();
            // A message longer than InBufferSize arrives in several reads, so chunks are appended
            // until the pipe reports the message complete. One decoder serves all of them, so a
            // character split between two reads is kept whole.
            Decoder decoder = Encoding.UTF8.GetDecoder();
            do
            {
                int nRead;
                try
                {
                    nRead = m_PipeClient.Read(buf, 0, buf.Length);
                }
                catch (Exception )
                {
                    return false;
                }

                if (nRead > 0)
                {
                    char[] msg = new char[decoder.GetCharCount(buf, 0, nRead)];
                    decoder.GetChars(buf, 0, nRead, msg, 0);

                    msgBuilder.Append(msg);
                }

            } while (!m_PipeClient.IsMessageComplete);

            Message = msgBuilder.ToString();

            // An empty message counts as failure even if the read itself worked.
            return Message.Length > 0;
        }

        public Boolean Write(String Message)
        {

            SolsaTo.PSLog.iElecGeoGen.Debug("Testing if pipe is connected and writable.");
            if (!m_PipeClient.IsConnected || !m_PipeClient.CanWrite)
            {
                var err = "The client pipe is not connected.";
                SolsaTo.PSLog.iElecGeoGen.Error(err);
                // Logs the error before throwing, unlike Read, which throws without logging.
                throw new Exception(err);
            }
            SolsaTo.PSLog.iElecGeoGen.Debug("Getting Buffer");
            byte[] buf = Encoding.UTF8.GetBytes(Message);
            SolsaTo.PSLog.iElecGeoGen.Debug("Buffer.Length " + buf.Length);

            // Empty text returns false and writes nothing.
            if (Message.Length <= 0 || buf.Length == 0)
                return false;

            SolsaTo.PSLog.iElecGeoGen.Debug("Trying to write");
            try
            {
                if (s_bByteMode)
                    m_PipeClient.Write(BitConverter.GetBytes(buf.Length), 0, 4);
                m_PipeClient.Write(buf, 0, buf.Length);
            }
            catch(Exception ex)
            {
                SolsaTo.PSLog.iElecGeoGen.Error(ex.Message);
                return false;
            }
            return true;
        }

        public void Close()
        {
            // Depends on Initialize having succeeded, since both fields are set there. The watcher
            // also closes the client once it notices the cancellation.
            m_Close.Cancel();
            m_PipeClient.Close();
        }
    }
}
