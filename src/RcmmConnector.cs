/*
 * Lets an IRcmm server register itself and lets a client connect to it, both through one static
 * RcmmConnector whose Connector base does the transport work. The shorter overloads fill in
 * allowRemote false, a null host or a new InterfaceBrokers, then call the UsingBrokers forms.
 * Registration gives the base a factory that wraps the server instance in an RcmmStub. Connecting
 * sends a single RCMM__CONNECT call, whose reply holds the server's IRcmm stub id and its version
 * string, and the id becomes an RcmmProxy. Disconnect takes that proxy back to find its
 * connection.
 */
using System.Collections.Generic;

using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
public class RcmmConnector : Connector
{
	const string CLIENT_VERSION = "5.1.0";

	public static void RegisterServer(IRcmm instance)
	{
		RegisterServerUsingBrokers(instance, false, new InterfaceBrokers());
	}

	public static void RegisterServer(IRcmm instance, bool allowRemote)
	{
		RegisterServerUsingBrokers(instance, allowRemote, new InterfaceBrokers());
	}

	public static void RegisterServerUsingBrokers(IRcmm instance, IInterfaceBrokers brokers)
	{
		RegisterServerUsingBrokers(instance, false, brokers);
	}

	public static void RegisterServerUsingBrokers(IRcmm instance, bool allowRemote, IInterfaceBrokers brokers)
	{
		sInstance.SetProtocolChksum("DDB9B682CE1CAFC24DBAB7ABE57FF764");
		List<string> dependencies = new List<string>();
		// The same "rcmmi" name is listed on the client side and is passed to GetModuleId by every
		// proxy and stub here.
		dependencies.Add("rcmmi");
		// The lambda captures instance and brokers, so every stub the base creates through it
		// dispatches to this one server object.
		sInstance.RegisterServerImpl(Defines.ModuleName, allowRemote, typeof(IRcmm), instance, (key, id, ch) => brokers.Rcmmi.MakeRcmmStub(key, id, ch, brokers, instance), dependencies);
	}

	public static void UnregisterServer()
	{
		sInstance.UnregisterServerImpl();
	}

	public static IRcmm Connect()
	{
		return ConnectUsingBrokers(null, new InterfaceBrokers());
	}

	public static IRcmm Connect(string host)
	{
		return ConnectUsingBrokers(host, new InterfaceBrokers());
	}

	public static IRcmm ConnectUsingBrokers(IInterfaceBrokers brokers)
	{
		return ConnectUsingBrokers(null, brokers);
	}

	public static IRcmm ConnectUsingBrokers(string host, IInterfaceBrokers brokers)
	{
		List<string> dependencies = new List<string>();
		dependencies.Add("rcmmi");
		ConnectionHandler ch = sInstance.ConnectImpl(Defines.ModuleName, host, dependencies);
		// CALL PART
		ByteStream controlStream = ch.Allocate(4 + 1 + 4);
		// No proxy exists yet, so the call is addressed to stub id 0 with module byte 0.
		IntMarshaller.Encode(controlStream.Writer, 0, ch);
		ByteMarshaller.Encode(controlStream.Writer, 0, ch);
		IntMarshaller.Encode(controlStream.Writer, (int)FunctionID.RCMM__CONNECT, ch);
		// The reply is read in the order RcmmStub writes it for RCMM__CONNECT: first the IRcmm
		// stub id, which RcmmMarshaller turns into an RcmmProxy, then the server version.
		ByteStream recvControlStream = ch.Send(controlStream, true);

		// RETURN VALUE PART
		IRcmm ret = RcmmMarshaller.Decode(recvControlStream.Reader, ch, brokers);

		// OUT PARAMETER PART
		string serverVersion = StringMarshaller.Decode(recvControlStream.Reader, ch);
		// The reply buffer is freed before the version comparison, so it is released whether or
		// not the versions match.
		ch.Free(recvControlStream);
		Dus.Assert(serverVersion == CLIENT_VERSION, "Server version differs from client version (" + serverVersion + " != " + CLIENT_VERSION + ")");

		return ret;
	}

	public static void Disconnect(IRcmm connectorProxy)
	{
		// connectorProxy must be the RcmmProxy returned by Connect; its connection handler tells
		// DisconnectImpl which connection to act on.
		sInstance.DisconnectImpl((connectorProxy as RcmmProxy).GetConnectionHandler());
	}

	/// <summary>
	/// Single shared instance used by every static method; the protocol checksum is set on it
	/// before registration.
	/// </summary>
	static RcmmConnector sInstance = new RcmmConnector();
}

}
