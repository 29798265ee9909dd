/*
 * Base for every wrapper. It holds one named-pipe connection to the shim process and the id of the
 * shim-side object this wrapper stands for. A constructor first makes sure the shim runs, then
 * connects, then either asks the shim to create an object of the given type or announces an
 * existing id. Each request is built in a MemoryStream as operation code, object id and payload,
 * and sent in one write. Each reply starts with a 4-byte result code that is checked before any
 * value is decoded. Dispose sends Destroy and closes the pipe.
 */
using System;
using System.IO;
using System.IO.Pipes;

namespace Lanrelor.PSDataAPI64
{
	public class PSPeerObject : IDisposable
	{
		/// <summary>
		/// Sent in Create so the shim knows which kind of object to make.
		/// </summary>
		protected ObjectType m_eObjectType;
		/// <summary>
		/// The id the shim uses to route calls on this connection. Create sets it, or the id-taking
		/// constructor supplies it.
		/// </summary>
		protected uint m_uObjectId;
		protected NamedPipeClientStream m_pipe;
		protected const string ServerName = ".";
		protected const string PipeName = "PSDataAPIShim";

		/// <summary>
		/// When true, a shim started from here would get the --gui argument and a normal window.
		/// </summary>
		private static bool s_bShowGUI = false;

		// Pipes on Unix have no message mode, so there each message goes in byte mode behind a
		// 4-byte length, both ways.
		private static readonly bool s_bByteMode = Environment.OSVersion.Platform == PlatformID.Unix;

		/// <summary>
		/// Binds to an object the shim already holds. No reply to the Identify message is read, so
		/// the next thing read from the pipe is the reply to the first CallFunction.
		/// </summary>
		public PSPeerObject(ObjectType objectType, uint objectId)
		{
			ShimManager.EnsureShimRunning(s_bShowGUI);
			m_eObjectType = objectType;
			m_uObjectId = objectId;
			this.m_pipe = new NamedPipeClientStream(ServerName, PipeName, PipeDirection.InOut, PipeOptions.None);
			// Connect without a timeout waits until the shim's pipe exists, which covers a shim
			// that was only just started.
			this.m_pipe.Connect();
			// Message mode lets ReadResponse gather exactly one reply by watching
			// IsMessageComplete.
			if (!s_bByteMode)
				this.m_pipe.ReadMode = PipeTransmissionMode.Message;
			this.SendIdentifyMessage();
		}

		public PSPeerObject(ObjectType objectType)
		{
			// Ensure app shim is running, start it if it's not already running.
			ShimManager.EnsureShimRunning(s_bShowGUI);
			m_eObjectType = objectType;
			this.m_pipe = new NamedPipeClientStream(ServerName, PipeName, PipeDirection.InOut, PipeOptions.None);
			this.m_pipe.Connect();
			if (!s_bByteMode)
				this.m_pipe.ReadMode = PipeTransmissionMode.Message;
			try
			{
				// Create sends the request and stores the assigned id before the constructor
				// returns.
				Create();
			}
			catch
			{
				// No object reaches the caller to dispose, so the connection is closed here.
				this.m_pipe.Close();
				throw;
			}
		}

		protected void WritePipe(MemoryStream ms)
		{
			byte[] buffer = ms.ToArray();
			// In byte mode the message length goes first as a 4-byte int, so the reader knows
			// where the message ends.
			if (s_bByteMode)
				this.m_pipe.Write(buffer.Length);
			this.m_pipe.Write(buffer, 0, buffer.Length);
		}

		protected uint Create()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write((uint)Operation.Create);

				ms.Write((uint)m_eObjectType);

				WritePipe(ms);

				using (MemoryStream response = ReadResponse())
				{
					ReadAndVerifyHResult(response);
					// The reply holds a result code, then the new 4-byte object id. A negative
					// code throws before the id is read.
					m_uObjectId = response.ReadUInt32();
				}
			}
			return m_uObjectId;
		}

		protected void SendIdentifyMessage()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write((uint)Operation.Identify);

				ms.Write(m_uObjectId);

				this.WritePipe(ms);
			}
		}

		protected MemoryStream ReadResponse()
		{
			if (s_bByteMode)
			{
				BinaryReader reader = new BinaryReader(m_pipe);
				// Reads the 4-byte length prefix, then exactly that many bytes as one reply.
				return new MemoryStream(reader.ReadBytes(reader.ReadInt32()));
			}
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new byte[1024];
			// Collects a message in 1024-byte chunks. For example, a 2500-byte reply takes reads
			// of 1024, 1024 and 452 bytes.
			do
			{
				int readed = m_pipe.Read(buffer, 0, buffer.Length);
				ms.Write(buffer, 0, readed);
			} while (!m_pipe.IsMessageComplete);
			// Writing left the position at the end, so it is rewound before the decoders read.
			ms.Seek(0, SeekOrigin.Begin);
			return ms;
		}

		/// <summary>
		/// Each call writes one request. The caller must then read exactly one response with a
		/// ReadResponse method, or later replies get paired with the wrong request.
		/// </summary>
		protected void CallFunction(uint function, params object[] args)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write((uint)Operation.Call);
				ms.Write(m_uObjectId);
				ms.Write(function);

				// Arguments are encoded in the order given, by exact runtime type. An enum value
				// must be cast first, and a null argument throws when its type is taken, before
				// anything is sent.
				foreach (object arg in args)
				{
					if (arg.GetType() == typeof(string))
					{
						ms.Write((string)arg);
					}
					else if (arg.GetType() == typeof(int))
					{
						ms.Write((int)arg);
					}
					else if (arg.GetType() == typeof(uint))
					{
						ms.Write((uint)arg);
					}
					else if (arg.GetType() == typeof(long))
					{
						ms.Write((long)arg);
					}
					else if (arg.GetType() == typeof(ulong))
					{
						ms.Write((ulong)arg);
					}
					else if (arg.GetType() == typeof(double))
					{
						ms.Write((double)arg);
					}
					else if (arg.GetType() == typeof(DateTime))
					{
						ms.Write((DateTime)arg);
					}
					else if (arg.GetType() == typeof(bool))
					{
						ms.Write((bool)arg);
					}
					else
					{
						throw new NotSupportedException();
					}
				}

				WritePipe(ms);
			}
		}

		protected uint ReadResponseUint32()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				return response.ReadUInt32();
			}
		}

		protected long ReadResponseInt64()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				return response.ReadInt64();
			}
		}

		protected ulong ReadResponseUint64()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				return response.ReadUInt64();
			}
		}

		protected double ReadResponseDouble()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				return response.ReadDouble();
			}
		}

		protected string ReadResponseString()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				return response.ReadString();
			}
		}

		protected DateTime ReadResponseDateTime()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				// The value is an OLE Automation date, the inverse of Serializer.Write(DateTime).
				return DateTime.FromOADate(response.ReadDouble());
			}
		}

		protected bool ReadResponseVariantBool()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
				return response.ReadVariantBool();
			}
		}

		protected void ReadResponseVoid()
		{
			using (MemoryStream response = this.ReadResponse())
			{
				ReadAndVerifyHResult(response);
			}
		}

		/// <summary>
		/// Any negative code counts as failure and throws InvalidOperationException with the number
		/// in its message. Zero and positive codes are returned as success.
		/// </summary>
		protected static int ReadAndVerifyHResult(MemoryStream s)
		{
			int iRes = s.ReadInt32();
			if (iRes < 0)
				throw new InvalidOperationException(string.Format("Failure code = {0}", iRes));
			return iRes;
		}

		/// <summary>
		/// Sends Destroy so the shim can release its object, then reads the result. The pipe is
		/// closed in finally even if that exchange throws. The null check makes a second Dispose do
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.m_pipe != null)
			{
				try
				{
					using (MemoryStream ms = new MemoryStream())
					{
						ms.Write((uint)Operation.Destroy);

						ms.Write(this.m_uObjectId);

						this.WritePipe(ms);
					}

					using (MemoryStream response = ReadResponse())
					{
						ReadAndVerifyHResult(response);
					}
				}
				finally
				{
					this.m_pipe.Close();
					this.m_pipe = null;
				}
			}
		}
	}
}
