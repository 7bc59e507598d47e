/*
 * Turns an IIppSettingsServer reference into a 4-byte stub id for a message, and turns the id back
 * into an object. The server side maps real objects to stubs and the client side maps ids to
 * proxies, so each side decodes to the kind of object it works with.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	public static class IppSettingsServerMarshaller
	{
		public static int SizeOf(IIppSettingsServer value)
		{
			// The size is fixed because only the int stub id is written, never the object itself.
			return 4;
		}

		public static void Encode(BinaryWriter toSend, IIppSettingsServer ippSettingsServer, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (ch.IsServer)
			{
				IStub stub = ch.GetOrCreateStub(ippSettingsServer, typeof(IIppSettingsServer), (key, id, handler) => { return brokers.Rcmmi.MakeIppSettingsServerStub(key, id, handler, brokers, ippSettingsServer); });
				toSend.Write(stub.Id);
			}
			else
			{
				var proxy = ippSettingsServer as IProxy;
				toSend.Write(proxy.StubId);
			}			
		}

		public static IIppSettingsServer Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			IIppSettingsServer retval = null;
			int stubId = data.ReadInt32();

			if (ch.IsServer)
			{
				IStub stub = ch.GetStub(stubId);
				retval = brokers.Rcmmi.GetIppSettingsServerInstance(stub);
			}
			else
			{
				retval = ch.GetOrCreateProxy(stubId, (stub, handler) => { return brokers.Rcmmi.MakeIppSettingsServerProxy(stub, handler, brokers); }) as IIppSettingsServer;
			}
			return retval;			
		}		
	}
}
