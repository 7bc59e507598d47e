using System;

using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	internal class ServerSessionProxy : IServerSession, IProxy
	{
		private bool mDisposed = false;
		private Ixvera.Proglibs.Ipc2.ConnectionHandler mConnectionHandler;
		private readonly IInterfaceBrokers mBrokers;
		private byte mModuleId;

		public int StubId { get; }

		/// <summary>
		/// The references this proxy holds on the server stub: the initial 1 plus one for each
		/// IncreaseReferenceCount call, all dropped together on release.
		/// </summary>
		private int mReferenceCount = 1;

		internal ServerSessionProxy(int stubId, Ixvera.Proglibs.Ipc2.ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			// Uses the same "rcmmi" module id as RcmmProxy.
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~ServerSessionProxy()
		{
			try {
				// Skips the release when ReleaseReferences has already run.
				if (!mDisposed)
				{
					ReleaseReferences();
				}
			}
			catch (Exception) {
				// Never throw on finalizer
			}
		}

		public void ReleaseReferences()
		{
			mDisposed = true;
			// If the connection is gone the server is not told, but RemoveProxy still runs, so the
			// handler forgets this stub id.
			if (mConnectionHandler.IsConnected)
			{
				// 13 bytes: 4-byte stub id, module byte, 4-byte function id, then the 4-byte count
				// to remove.
				ByteStream req = mConnectionHandler.Allocate(4 + 1 + 4 + 4);
				IntMarshaller.Encode(req.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(req.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(req.Writer, (int)FunctionID.SERVERSESSION__REMOVE_REF, mConnectionHandler);
				IntMarshaller.Encode(req.Writer, mReferenceCount, mConnectionHandler);
				ByteStream ans = mConnectionHandler.Send(req, true);
				mConnectionHandler.Free(ans);
			}
			mConnectionHandler.RemoveProxy(StubId);
		}

		public void IncreaseReferenceCount()
		{
			lock (this)
			{
				mReferenceCount++;
			}
		}

		public void UnregisterClient()
		{
			// No parameters, so the request is the 9-byte header alone.
			int capacity = 4 + 1 + 4;
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.SERVERSESSION_UNREGISTER_CLIENT, mConnectionHandler);
			// The reply is freed without being read, because this call returns nothing.
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			mConnectionHandler.Free(recvControlStream);
			// Without this, the proxy could become unreachable after its last field access and be
			// finalized during Send, sending a release mid-call.
			GC.KeepAlive(this);
		}
		public IWsdPrintSettingsServer GetWsdPrintSettingsServer()
		{
			int capacity = 4 + 1 + 4;
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.SERVERSESSION_GET_WSD_PRINT_SETTINGS_SERVER, mConnectionHandler);
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			// The reply must exist before it is decoded; UnregisterClient, which returns nothing,
			// has no such check.
			Dus.Assert(recvControlStream != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetWsdPrintSettingsServer' has a return value or out params!");
			// RETURN VALUE PART
			IWsdPrintSettingsServer ret = WsdPrintSettingsServerMarshaller.Decode(recvControlStream.Reader, mConnectionHandler, mBrokers);

			// The reply is freed only after the returned stub id has been decoded from it.
			mConnectionHandler.Free(recvControlStream);
			GC.KeepAlive(this);
			return ret;
		}
		/// <summary>
		/// Same shape as GetWsdPrintSettingsServer; only the function id and the marshaller for the
		/// result differ, and the same holds for the Uniflow and SNMP getters below.
		/// </summary>
		public IIppSettingsServer GetIppSettingsServer()
		{
			int capacity = 4 + 1 + 4;
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.SERVERSESSION_GET_IPP_SETTINGS_SERVER, mConnectionHandler);
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			Dus.Assert(recvControlStream != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetIppSettingsServer' has a return value or out params!");
			// RETURN VALUE PART
			IIppSettingsServer ret = IppSettingsServerMarshaller.Decode(recvControlStream.Reader, mConnectionHandler, mBrokers);

			mConnectionHandler.Free(recvControlStream);
			GC.KeepAlive(this);
			return ret;
		}
		public IUniflowSettingsServer GetUniflowSettingsServer()
		{
			int capacity = 4 + 1 + 4;
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.SERVERSESSION_GET_UNIFLOW_SETTINGS_SERVER, mConnectionHandler);
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			Dus.Assert(recvControlStream != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetUniflowSettingsServer' has a return value or out params!");
			// RETURN VALUE PART
			IUniflowSettingsServer ret = UniflowSettingsServerMarshaller.Decode(recvControlStream.Reader, mConnectionHandler, mBrokers);

			mConnectionHandler.Free(recvControlStream);
			GC.KeepAlive(this);
			return ret;
		}
		public ISnmpSettingsServer GetSnmpSettingsServer()
		{
			int capacity = 4 + 1 + 4;
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.SERVERSESSION_GET_SNMP_SETTINGS_SERVER, mConnectionHandler);
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			Dus.Assert(recvControlStream != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetSnmpSettingsServer' has a return value or out params!");
			// RETURN VALUE PART
			ISnmpSettingsServer ret = SnmpSettingsServerMarshaller.Decode(recvControlStream.Reader, mConnectionHandler, mBrokers);

			mConnectionHandler.Free(recvControlStream);
			GC.KeepAlive(this);
			return ret;
		}
	}
}
