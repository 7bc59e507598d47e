/*
 * Turns an IInputChannelStatusClient reference into a 4-byte id and back. On the server side the
 * object is a proxy for something living on the peer. On the other side it is a local object
 * exported through a stub, so every id names a stub owned by the non-server side. Encode and
 * Decode apply the same rule in opposite directions.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.IO;

namespace Ixvera.IFace.Rcmmi
{
	public static class InputChannelStatusClientMarshaller
	{
		public static int SizeOf(IInputChannelStatusClient value)
		{
			return 4;
		}

		public static void Encode(BinaryWriter toSend, IInputChannelStatusClient inputChannelStatusClient, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (ch.IsServer)
			{
				IProxy proxy = inputChannelStatusClient as IProxy;
				toSend.Write(proxy.StubId);
				return;
			}
			// Non-server side: the local client object is wrapped in a stub through the brokers,
			// and only the stub's id travels.
			IStub stub = ch.GetOrCreateStub(inputChannelStatusClient, typeof(IInputChannelStatusClient), (object key, int id, ConnectionHandler handler) => brokers.Rcmmi.MakeInputChannelStatusClientStub(key, id, handler, brokers, inputChannelStatusClient));
			toSend.Write(stub.Id);
		}

		public static IInputChannelStatusClient Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			IInputChannelStatusClient inputChannelStatusClient = null;
			int id = data.ReadInt32();
			if (ch.IsServer)
			{
				inputChannelStatusClient = (ch.GetOrCreateProxy(id, (int stubId, ConnectionHandler handler) => brokers.Rcmmi.MakeInputChannelStatusClientProxy(stubId, handler, brokers)) as IInputChannelStatusClient);
			}
			else
			{
				IStub stub = ch.GetStub(id);
				// Non-server side: the id is looked up among local stubs, and the broker hands
				// back the object that stub wraps.
				inputChannelStatusClient = brokers.Rcmmi.GetInputChannelStatusClientInstance(stub);
			}
			return inputChannelStatusClient;
		}
	}
}
