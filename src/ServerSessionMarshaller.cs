/*
 * Maps IServerSession references to a 4-byte stub id in both directions, with the same
 * client/server split as RcmmMarshaller, but building ServerSession proxies and stubs.
 */
using System.IO;

namespace Ixvera.IFace.Rcmmi
{
public static class ServerSessionMarshaller
{
	public static int SizeOf(IServerSession value)
	{
		// Always 4, whatever the value, because only the stub id is written.
		return 4;
	}
	public static void Encode(BinaryWriter toSend, IServerSession serverSession, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		if (!ch.IsServer)
		{
			Ixvera.Proglibs.Ipc2.IProxy serverSessionProxy = serverSession as Ixvera.Proglibs.Ipc2.IProxy;
			toSend.Write(serverSessionProxy.StubId);
		}
		else
		{
			// GetOrCreateStub gets the session object and its interface type, plus a factory for
			// the case where a new ServerSessionStub is needed.
			Ixvera.Proglibs.Ipc2.IStub stub = ch.GetOrCreateStub(serverSession, typeof(IServerSession), (key, id, handler) => brokers.Rcmmi.MakeServerSessionStub(key, id, handler, brokers, serverSession));
			toSend.Write(stub.Id);
		}
	}
	public static IServerSession Decode(BinaryReader data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		IServerSession ret = null;

		int stubId = data.ReadInt32();
		if (!ch.IsServer)
		{
			ret = ch.GetOrCreateProxy(stubId, (int proxyStubId, Ixvera.Proglibs.Ipc2.ConnectionHandler handler) => brokers.Rcmmi.MakeServerSessionProxy(proxyStubId, handler, brokers)) as IServerSession;
		}
		else
		{
			Ixvera.Proglibs.Ipc2.IStub stub = ch.GetStub(stubId);
			// The id must name a ServerSessionStub known to this handler.
			ret = brokers.Rcmmi.GetServerSessionInstance(stub);
		}

		return ret;
	}
}
}
