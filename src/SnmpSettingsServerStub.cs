/*
 * Server-side dispatcher for ISnmpSettingsServer calls arriving from a SnmpSettingsServerProxy.
 * Receive reads the function id, decodes any arguments, frees the request, calls the wrapped
 * instance and builds a reply sized to its result. Setters and REMOVE_REF get an empty reply so
 * the waiting proxy is released. The stub's reference count starts at one and is reduced through
 * the connection handler when a proxy gives its references back.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;

namespace Ixvera.IFace.Rcmmi
{
	internal class SnmpSettingsServerStub : IStub
	{
		public int Id
		{
			get;
		}

		public object Key
		{
			get;
		}

		internal ISnmpSettingsServer Instance
		{
			get;
		}

		internal SnmpSettingsServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ISnmpSettingsServer instance)
		{
			mModuleId = ch.GetModuleId("rcmmi");
			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
			Instance = instance;
		}

		public bool LogCall(int methodId)
		{
			return true;
		}

		public ByteStream Receive(ByteStream data, ConnectionHandler ch)
		{
			ByteStream byteStream = null;
			// The module byte after the stub id is skipped; dispatch depends only on the function
			// id.
			ByteMarshaller.Decode(data.Reader, ch);
			int methodId = IntMarshaller.Decode(data.Reader, ch);
			FunctionID functionID = (FunctionID)methodId;
			switch (functionID)
			{
			case FunctionID.SNMPSETTINGSSERVER__REMOVE_REF:
				int amount = IntMarshaller.Decode(data.Reader, ch);
				// The count change goes through the connection handler, which receives this stub
				// and the interface type.
				DecreaseReferenceCountLocked(amount);
				byteStream = ch.Allocate(0);
				ch.Free(data);
				break;
			case FunctionID.SNMPSETTINGSSERVER_GET_INPUT_CHANNEL_STATUS_SERVER:
			{
				// On the server side this yields a proxy for the caller's client stub, through
				// which the instance can call back to the client.
				IInputChannelStatusClient client = InputChannelStatusClientMarshaller.Decode(data.Reader, ch, mBrokers);
				// Arguments are decoded first because the reader works on the request buffer freed
				// here.
				ch.Free(data);
				IInputChannelStatusServer inputChannelStatusServer = Instance.GetInputChannelStatusServer(client);
				int size = 0;
				size += InputChannelStatusServerMarshaller.SizeOf(inputChannelStatusServer);
				byteStream = ch.Allocate(size);
				// On the server side the returned object is exported through a stub; the reply
				// holds only its 4-byte id.
				InputChannelStatusServerMarshaller.Encode(byteStream.Writer, inputChannelStatusServer, ch, mBrokers);
				break;
			}
			case FunctionID.SNMPSETTINGSSERVER_GET_ENABLED:
			{
				ch.Free(data);
				bool enabled = Instance.GetEnabled();
				int size = 0;
				size += BoolMarshaller.SizeOf(enabled);
				byteStream = ch.Allocate(size);
				BoolMarshaller.Encode(byteStream.Writer, enabled, ch);
				break;
			}
			case FunctionID.SNMPSETTINGSSERVER_GET_JOB_MIB_ENABLED:
			{
				ch.Free(data);
				bool jobMibEnabled = Instance.GetJobMibEnabled();
				int size = 0;
				size += BoolMarshaller.SizeOf(jobMibEnabled);
				byteStream = ch.Allocate(size);
				BoolMarshaller.Encode(byteStream.Writer, jobMibEnabled, ch);
				break;
			}
			case FunctionID.SNMPSETTINGSSERVER_SET_JOB_INFO_PERSISTENCE_TIME:
			{
				int jobPersistenceTime = IntMarshaller.Decode(data.Reader, ch);
				ch.Free(data);
				Instance.SetJobInfoPersistenceTime(jobPersistenceTime);
				int size = 0;
				// Empty reply: the setter has no result, but the proxy is waiting for an answer.
				byteStream = ch.Allocate(size);
				break;
			}
			case FunctionID.SNMPSETTINGSSERVER_GET_JOB_INFO_PERSISTENCE_TIME:
			{
				ch.Free(data);
				int jobInfoPersistenceTime = Instance.GetJobInfoPersistenceTime();
				int size = 0;
				size += IntMarshaller.SizeOf(jobInfoPersistenceTime);
				byteStream = ch.Allocate(size);
				IntMarshaller.Encode(byteStream.Writer, jobInfoPersistenceTime, ch);
				break;
			}
			case FunctionID.SNMPSETTINGSSERVER_GET_SNMP_ALERT_ERROR_INFO_LIST:
			{
				ch.Free(data);
				List<AlertErrorInformation> snmpAlertErrorInfoList = Instance.GetSnmpAlertErrorInfoList();
				int size = 0;
				// The reply buffer is sized from the list before the list is encoded into it.
				size += AlertErrorInformationsMarshaller.SizeOf(snmpAlertErrorInfoList);
				byteStream = ch.Allocate(size);
				AlertErrorInformationsMarshaller.Encode(byteStream.Writer, snmpAlertErrorInfoList, ch, mBrokers);
				break;
			}
			default:
				Dus.Fatal("Unsupported method: " + methodId);
				break;
			}
			return byteStream;
		}

		public void IncreaseReferenceCount()
		{
			mReferenceCount++;
		}

		public int DecreaseReferenceCount(int amount)
		{
			mReferenceCount -= amount;
			// E.g. a count of 2 reduced by 2 returns 0, so the caller can tell from the return
			// value that no references remain.
			Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}

		private void DecreaseReferenceCountLocked(int amount)
		{
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(ISnmpSettingsServer));
		}

		private int mReferenceCount = 1;

		private readonly byte mModuleId;

		private readonly ConnectionHandler mConnection;

		private readonly IInterfaceBrokers mBrokers;
	}
}
