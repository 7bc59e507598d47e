using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	//------------------------------------------------------------------------------
	// UniflowSettingsServerProxy masquerades as the exported type IUniflowSettingsServer
	//------------------------------------------------------------------------------
	class UniflowSettingsServerProxy : IUniflowSettingsServer, IProxy
	{
		bool mDisposed = false;
		ConnectionHandler mConnectionHandler;
		readonly IInterfaceBrokers mBrokers;
		byte mModuleId;
		public int StubId { get; }

		/// <summary>
		/// Starts at 1 and rises by one with each IncreaseReferenceCount. For example, after two
		/// increments it is 3, and ReleaseReferences reports 3 so the stub subtracts all three in
		/// one step.
		/// </summary>
		int mReferenceCount = 1;

		internal UniflowSettingsServerProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~UniflowSettingsServerProxy()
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
			// Set before anything else so that a later finalizer run does not release the
			// references again.
			mDisposed = true;
			if (mConnectionHandler.IsConnected)
			{
				// 13 bytes: the 9-byte request header plus the int count.
				ByteStream toSend = mConnectionHandler.Allocate(13);
				IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(toSend.Writer, (int)FunctionID.UNIFLOWSETTINGSSERVER__REMOVE_REF, mConnectionHandler);
				IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);
		
				var reply = mConnectionHandler.Send(toSend, true);
				mConnectionHandler.Free(reply);
			}
			// Done whether or not the message could be sent.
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
			// Sized for the header alone, 4-byte stub id plus 1-byte module id plus 4-byte
			// function id, since no arguments follow.
			int capacity = 9;
			ByteStream toSend = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.UNIFLOWSETTINGSSERVER_GET_ENABLED, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'UniflowSettingsServer.GetEnabled' has a return value or out params!");
			var retval = BoolMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			// Keeps the proxy reachable until the reply is decoded, so the finalizer cannot send
			// REMOVE_REF while the call is still in flight.
			GC.KeepAlive(this);
			return retval;
		}
		public string GetServerUrl()
		{
			int capacity = 9;
			ByteStream toSend = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.UNIFLOWSETTINGSSERVER_GET_SERVER_URL, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'UniflowSettingsServer.GetServerUrl' has a return value or out params!");
			// The reply holds only the encoded string, read back with the same marshaller the stub
			// writes it with.
			var retval = StringMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return retval;
		}
		public bool GetAllowSelfsigned()
		{
			int capacity = 9;
			ByteStream toSend = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.UNIFLOWSETTINGSSERVER_GET_ALLOW_SELFSIGNED, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'UniflowSettingsServer.GetAllowSelfsigned' has a return value or out params!");
			var retval = BoolMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return retval;
		}
	}
}
