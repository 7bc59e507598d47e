/*
 * Mirror of the client-status marshaller with the roles swapped. The real
 * IInputChannelStatusServer lives on the server side and is exported through a stub there, while
 * the non-server side only ever holds proxies. Either way the reference travels as a single 4-byte
 * stub id, which is why SizeOf ignores its argument.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.IO;

namespace Ixvera.IFace.Rcmmi
{
	public static class InputChannelStatusServerMarshaller
	{
		public static int SizeOf(IInputChannelStatusServer value)
		{
			return 4;
		}

		public static void Encode(BinaryWriter toSend, IInputChannelStatusServer inputChannelStatusServer, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (!ch.IsServer)
			{
				// Non-server side: the value is expected to be a proxy, and its StubId names the
				// server's stub.
				IProxy proxy = inputChannelStatusServer as IProxy;
				toSend.Write(proxy.StubId);
				return;
			}
			IStub stub = ch.GetOrCreateStub(inputChannelStatusServer, typeof(IInputChannelStatusServer), (object key, int id, ConnectionHandler handler) => brokers.Rcmmi.MakeInputChannelStatusServerStub(key, id, handler, brokers, inputChannelStatusServer));
			toSend.Write(stub.Id);
		}

		public static IInputChannelStatusServer Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			IInputChannelStatusServer inputChannelStatusServer = null;
			int id = data.ReadInt32();
			if (!ch.IsServer)
			{
				inputChannelStatusServer = (ch.GetOrCreateProxy(id, (int stubId, ConnectionHandler handler) => brokers.Rcmmi.MakeInputChannelStatusServerProxy(stubId, handler, brokers)) as IInputChannelStatusServer);
			}
			else
			{
				IStub stub = ch.GetStub(id);
				inputChannelStatusServer = brokers.Rcmmi.GetInputChannelStatusServerInstance(stub);
			}
			return inputChannelStatusServer;
		}
	}
}
