/*
 * Carries an IUniflowSettingsServer across the connection as a 4-byte stub id. On the server,
 * Encode registers or finds the stub wrapping the real object and Decode resolves an id back to
 * that object through the broker. On the client, the id comes from the proxy and Decode obtains a
 * proxy for a received id.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	public static class UniflowSettingsServerMarshaller
	{
		public static int SizeOf(IUniflowSettingsServer value)
		{
			// The size is fixed because only the int stub id is written.
			return 4;
		}

		public static void Encode(BinaryWriter toSend, IUniflowSettingsServer uniflowSettingsServer, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (ch.IsServer)
			{
				IStub stub = ch.GetOrCreateStub(uniflowSettingsServer, typeof(IUniflowSettingsServer), (key, id, handler) => { return brokers.Rcmmi.MakeUniflowSettingsServerStub(key, id, handler, brokers, uniflowSettingsServer); });
				toSend.Write(stub.Id);
			}
			else
			{
				var proxy = uniflowSettingsServer as IProxy;
				toSend.Write(proxy.StubId);
			}			
		}

		public static IUniflowSettingsServer Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			IUniflowSettingsServer retval = null;
			// Read before branching, since both sides send only the id.
			int stubId = data.ReadInt32();

			if (ch.IsServer)
			{
				IStub stub = ch.GetStub(stubId);
				retval = brokers.Rcmmi.GetUniflowSettingsServerInstance(stub);
			}
			else
			{
				retval = ch.GetOrCreateProxy(stubId, (stub, handler) => { return brokers.Rcmmi.MakeUniflowSettingsServerProxy(stub, handler, brokers); }) as IUniflowSettingsServer;
			}
			return retval;			
		}		
	}
}
