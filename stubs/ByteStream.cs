// Stand-in for the maker's IPC layer (Ixvera.Proglibs.Ipc2): a message being written or read.
using System.IO;

namespace Ixvera.Proglibs.Ipc2
{
	public class ByteStream
	{
		private readonly MemoryStream mStream;

		internal ByteStream(MemoryStream stream)
		{
			mStream = stream;
			Writer = new BinaryWriter(stream);
			Reader = new BinaryReader(stream);
		}

		public BinaryWriter Writer { get; }
		public BinaryReader Reader { get; }

		internal byte[] ToArray()
		{
			return mStream.ToArray();
		}

		internal void Release()
		{
			mStream.Dispose();
		}
	}
}
