using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;
using System.Collections.Generic;

namespace Ixvera.IFace.Rcmmi
{
	internal class SnmpSettingsServerProxy : ISnmpSettingsServer, IProxy
	{
		public int StubId
		{
			get;
		}

		internal SnmpSettingsServerProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		/// <summary>
		/// A finalizer may not let exceptions escape without ending the process, so any failure
		/// during release is dropped.
		/// </summary>
		~SnmpSettingsServerProxy()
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
			}
		}

		public void ReleaseReferences()
		{
			// Marked before sending, so a later finalizer run does nothing even if the send
			// throws.
			mDisposed = true;
			if (mConnectionHandler.IsConnected)
			{
				ByteStream byteStream = mConnectionHandler.Allocate(13);
				IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER__REMOVE_REF, mConnectionHandler);
				// The count covers the initial reference plus every IncreaseReferenceCount call,
				// e.g. 1 + 2 = 3, and the stub subtracts that amount.
				IntMarshaller.Encode(byteStream.Writer, mReferenceCount, mConnectionHandler);
				ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
				mConnectionHandler.Free(answer);
			}
			mConnectionHandler.RemoveProxy(StubId);
		}

		public void IncreaseReferenceCount()
		{
			// Locked so concurrent increments are not lost.
			lock (this)
			{
				mReferenceCount++;
			}
		}

		public IInputChannelStatusServer GetInputChannelStatusServer(IInputChannelStatusClient client)
		{
			int capacity = 9;
			// The 9-byte header plus 4 bytes for the client reference, giving 13.
			capacity += InputChannelStatusClientMarshaller.SizeOf(client);
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER_GET_INPUT_CHANNEL_STATUS_SERVER, mConnectionHandler);
			// On the non-server side this registers a stub for the local client object and writes
			// its id; the peer decodes it into a proxy it can call back.
			InputChannelStatusClientMarshaller.Encode(byteStream.Writer, client, mConnectionHandler, mBrokers);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			Dus.Assert(answer != null, "The connection was lost unexpectedly during method call but 'SnmpSettingsServer.GetInputChannelStatusServer' has a return value or out params!");
			// Decoded on the non-server side into a proxy for the stub the server created for its
			// status object.
			IInputChannelStatusServer result = InputChannelStatusServerMarshaller.Decode(answer.Reader, mConnectionHandler, mBrokers);
			mConnectionHandler.Free(answer);
			// Keeps the client object reachable until the exchange completes.
			GC.KeepAlive(client);
			GC.KeepAlive(this);
			return result;
		}

		public bool GetEnabled()
		{
			// Getter without arguments: only the 9-byte header is sent, and the reply holds just
			// the result.
			int capacity = 9;
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER_GET_ENABLED, mConnectionHandler);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			Dus.Assert(answer != null, "The connection was lost unexpectedly during method call but 'SnmpSettingsServer.GetEnabled' has a return value or out params!");
			// The reply holds only the encoded bool.
			bool result = BoolMarshaller.Decode(answer.Reader, mConnectionHandler);
			mConnectionHandler.Free(answer);
			GC.KeepAlive(this);
			return result;
		}

		public bool GetJobMibEnabled()
		{
			int capacity = 9;
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER_GET_JOB_MIB_ENABLED, mConnectionHandler);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			Dus.Assert(answer != null, "The connection was lost unexpectedly during method call but 'SnmpSettingsServer.GetJobMibEnabled' has a return value or out params!");
			bool result = BoolMarshaller.Decode(answer.Reader, mConnectionHandler);
			mConnectionHandler.Free(answer);
			GC.KeepAlive(this);
			return result;
		}

		public void SetJobInfoPersistenceTime(int jobPersistenceTime)
		{
			int capacity = 9;
			capacity += IntMarshaller.SizeOf(jobPersistenceTime);
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER_SET_JOB_INFO_PERSISTENCE_TIME, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, jobPersistenceTime, mConnectionHandler);
			// Waits for the reply even with no result, so the method returns only after the stub
			// has applied the setting on the server object.
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			mConnectionHandler.Free(answer);
			GC.KeepAlive(this);
		}

		public int GetJobInfoPersistenceTime()
		{
			int capacity = 9;
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER_GET_JOB_INFO_PERSISTENCE_TIME, mConnectionHandler);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			Dus.Assert(answer != null, "The connection was lost unexpectedly during method call but 'SnmpSettingsServer.GetJobInfoPersistenceTime' has a return value or out params!");
			int result = IntMarshaller.Decode(answer.Reader, mConnectionHandler);
			mConnectionHandler.Free(answer);
			GC.KeepAlive(this);
			return result;
		}

		public List<AlertErrorInformation> GetSnmpAlertErrorInfoList()
		{
			int capacity = 9;
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.SNMPSETTINGSSERVER_GET_SNMP_ALERT_ERROR_INFO_LIST, mConnectionHandler);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			Dus.Assert(answer != null, "The connection was lost unexpectedly during method call but 'SnmpSettingsServer.GetSnmpAlertErrorInfoList' has a return value or out params!");
			// The list is rebuilt on this side from the reply by AlertErrorInformationsMarshaller.
			List<AlertErrorInformation> result = AlertErrorInformationsMarshaller.Decode(answer.Reader, mConnectionHandler, mBrokers);
			mConnectionHandler.Free(answer);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Set once the references have been handed back; checked by the finalizer.
		/// </summary>
		private bool mDisposed = false;

		private int mReferenceCount = 1;

		private ConnectionHandler mConnectionHandler;

		private readonly IInterfaceBrokers mBrokers;

		private byte mModuleId;
	}
}
