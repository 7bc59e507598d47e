/*
 * Converts IRcmm references to and from a 4-byte stub id. A client writes the StubId of the proxy
 * it holds and maps a received id to a proxy through GetOrCreateProxy, whose factory builds an
 * RcmmProxy. A server gets or creates an RcmmStub for the local object and maps a received id back
 * to that object.
 */
using System.IO;

namespace Ixvera.IFace.Rcmmi
{
public static class RcmmMarshaller
{
	public static int SizeOf(IRcmm value)
	{
		return 4;
	}
	public static void Encode(BinaryWriter toSend, IRcmm rcmm, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		if (!ch.IsServer)
		{
			Ixvera.Proglibs.Ipc2.IProxy rcmmProxy = rcmm as Ixvera.Proglibs.Ipc2.IProxy;
			toSend.Write(rcmmProxy.StubId);
		}
		else
		{
			Ixvera.Proglibs.Ipc2.IStub stub = ch.GetOrCreateStub(rcmm, typeof(IRcmm), (key, id, handler) => brokers.Rcmmi.MakeRcmmStub(key, id, handler, brokers, rcmm));
			toSend.Write(stub.Id);
		}
	}
	public static IRcmm Decode(BinaryReader data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		IRcmm ret = null;

		int stubId = data.ReadInt32();
		if (!ch.IsServer)
		{
			ret = ch.GetOrCreateProxy(stubId, (int proxyStubId, Ixvera.Proglibs.Ipc2.ConnectionHandler handler) => brokers.Rcmmi.MakeRcmmProxy(proxyStubId, handler, brokers)) as IRcmm;
		}
		else
		{
			Ixvera.Proglibs.Ipc2.IStub stub = ch.GetStub(stubId);
			ret = brokers.Rcmmi.GetRcmmInstance(stub);
		}

		return ret;
	}
}
}
