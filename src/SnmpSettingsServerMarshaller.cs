/*
 * Encodes an ISnmpSettingsServer as the int id of its stub and decodes that id back into an
 * object. Which mapping is used depends on ch.IsServer: the server registers or finds a stub for
 * the real object, while the client reads the id from a proxy or obtains a proxy for it.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	public static class SnmpSettingsServerMarshaller
	{
		public static int SizeOf(ISnmpSettingsServer value)
		{
			// Matches the single int that Encode writes.
			return 4;
		}

		public static void Encode(BinaryWriter toSend, ISnmpSettingsServer snmpSettingsServer, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (ch.IsServer)
			{
				IStub stub = ch.GetOrCreateStub(snmpSettingsServer, typeof(ISnmpSettingsServer), (key, id, handler) => { return brokers.Rcmmi.MakeSnmpSettingsServerStub(key, id, handler, brokers, snmpSettingsServer); });
				toSend.Write(stub.Id);
			}
			else
			{
				var proxy = snmpSettingsServer as IProxy;
				toSend.Write(proxy.StubId);
			}			
		}

		public static ISnmpSettingsServer Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			ISnmpSettingsServer retval = null;
			int stubId = data.ReadInt32();

			if (ch.IsServer)
			{
				IStub stub = ch.GetStub(stubId);
				retval = brokers.Rcmmi.GetSnmpSettingsServerInstance(stub);
			}
			else
			{
				retval = ch.GetOrCreateProxy(stubId, (stub, handler) => { return brokers.Rcmmi.MakeSnmpSettingsServerProxy(stub, handler, brokers); }) as ISnmpSettingsServer;
			}
			return retval;			
		}		
	}
}
