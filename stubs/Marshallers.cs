// Stand-in for the maker's IPC layer (Ixvera.Proglibs.Ipc2): the value marshallers that RCMMI calls.
using System.IO;
using System.Text;

namespace Ixvera.Proglibs.Ipc2
{
	public static class IntMarshaller
	{
		public static int SizeOf(int value)
		{
			return 4;
		}

		public static void Encode(BinaryWriter toSend, int value, ConnectionHandler ch)
		{
			toSend.Write(value);
		}

		public static int Decode(BinaryReader data, ConnectionHandler ch)
		{
			return data.ReadInt32();
		}
	}

	public static class ByteMarshaller
	{
		public static void Encode(BinaryWriter toSend, byte value, ConnectionHandler ch)
		{
			toSend.Write(value);
		}

		public static byte Decode(BinaryReader data, ConnectionHandler ch)
		{
			return data.ReadByte();
		}
	}

	public static class BoolMarshaller
	{
		public static int SizeOf(bool value)
		{
			return 1;
		}

		public static void Encode(BinaryWriter toSend, bool value, ConnectionHandler ch)
		{
			toSend.Write(value);
		}

		public static bool Decode(BinaryReader data, ConnectionHandler ch)
		{
			return data.ReadBoolean();
		}
	}

	// A string goes as its UTF-8 length (-1 for null) and its bytes.
	public static class StringMarshaller
	{
		public static int SizeOf(string value)
		{
			return 4 + (value == null ? 0 : Encoding.UTF8.GetByteCount(value));
		}

		public static void Encode(BinaryWriter toSend, string value, ConnectionHandler ch)
		{
			if (value == null)
			{
				toSend.Write(-1);
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			toSend.Write(bytes.Length);
			toSend.Write(bytes);
		}

		public static string Decode(BinaryReader data, ConnectionHandler ch)
		{
			int length = data.ReadInt32();
			return length < 0 ? null : Encoding.UTF8.GetString(data.ReadBytes(length));
		}
	}
}
