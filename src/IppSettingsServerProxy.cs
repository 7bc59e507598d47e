using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	//------------------------------------------------------------------------------
	// IppSettingsServerProxy masquerades as the exported type IIppSettingsServer
	//------------------------------------------------------------------------------
	class IppSettingsServerProxy : IIppSettingsServer, IProxy
	{
		bool mDisposed = false;
		ConnectionHandler mConnectionHandler;
		readonly IInterfaceBrokers mBrokers;
		byte mModuleId;
		public int StubId { get; }

		/// <summary>
		/// Starts at 1 and rises by one with each IncreaseReferenceCount. For example, after two
		/// increments it is 3, and ReleaseReferences sends 3 so the stub drops all three at once.
		/// </summary>
		int mReferenceCount = 1;

		internal IppSettingsServerProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~IppSettingsServerProxy()
		{
			try
			{
				if (!mDisposed)
				{
					ReleaseReferences();
				}
			}
			catch (Exception)
			{
				// Cannot assert here because the DUS is (possibly) already deleted (static storage deletion order)!
				// Just swallow the exception and leak...
			}
		}

		public void ReleaseReferences()
		{
			// Set first so the finalizer does not release the references a second time after an
			// explicit call.
			mDisposed = true;
			if (mConnectionHandler.IsConnected)
			{
				ByteStream toSend = mConnectionHandler.Allocate(13);
				IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(toSend.Writer, (int)FunctionID.IPPSETTINGSSERVER__REMOVE_REF, mConnectionHandler);
				IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);
		
				var reply = mConnectionHandler.Send(toSend, true);
				mConnectionHandler.Free(reply);
			}
			// Runs whether or not the message could be sent.
			mConnectionHandler.RemoveProxy(StubId);
		}
		public void IncreaseReferenceCount()
		{
			lock (this)
			{
				mReferenceCount++;
			}
		}
		public bool GetEnabled()
		{
			int capacity = 9;
			ByteStream toSend = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.IPPSETTINGSSERVER_GET_ENABLED, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'IppSettingsServer.GetEnabled' has a return value or out params!");
			var retval = BoolMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			// Keeps the proxy reachable until the reply is decoded, so the finalizer cannot send
			// REMOVE_REF while this call is still in flight.
			GC.KeepAlive(this);
			return retval;
		}
	}
}
