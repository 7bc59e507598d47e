// AUTOMATICALLY GENERATED FILE - DO NOT EDIT!
#pragma warning disable 1591

namespace Ixvera.IFace.Rcmmi
{
	using System;
	using dus = Ixvera.Proglibs.Dus;
	using ipc2 = Ixvera.Proglibs.Ipc2;

	internal class WsdPrintSettingsServerProxy : IWsdPrintSettingsServer, ipc2.IProxy
	{
		// finalizable.
		public int StubId { get; }

		bool mDisposed;
		ipc2.ConnectionHandler mConnectionHandler;
		private readonly IInterfaceBrokers mBrokers;
		private byte mModuleId;

		private int mReferenceCount = 1;

		internal WsdPrintSettingsServerProxy(int stubId, ipc2.ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;

			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~WsdPrintSettingsServerProxy()
		{
			try
			{
			    if (!mDisposed) ReleaseReferences();
			}
			catch (Exception){}
		}

		public void ReleaseReferences()
		{
			mDisposed = true;

			if (mConnectionHandler.IsConnected)
			{
				var toSend = mConnectionHandler.Allocate(13);
				ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
				ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
				ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER__REMOVE_REF, mConnectionHandler);
				ipc2.IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);
				var reply = mConnectionHandler.Send(toSend, true);
				mConnectionHandler.Free(reply);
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

		public bool GetEnabled()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_ENABLED, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetEnabled' has a return value or out params!");
			var ret = ipc2.BoolMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public int GetMetaDataVersion()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_META_DATA_VERSION, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetMetaDataVersion' has a return value or out params!");
			var ret = ipc2.IntMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public string GetEndPointReferenceAddress()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_END_POINT_REFERENCE_ADDRESS, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetEndPointReferenceAddress' has a return value or out params!");
			var ret = ipc2.StringMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public string GetXAddress()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_XADDRESS, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetXAddress' has a return value or out params!");
			var ret = ipc2.StringMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public string GetPresentationUrl()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_PRESENTATION_URL, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetPresentationUrl' has a return value or out params!");
			var ret = ipc2.StringMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public string GetManufacturerUrl()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_MANUFACTURER_URL, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetManufacturerUrl' has a return value or out params!");
			var ret = ipc2.StringMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public string GetDeviceIdCmdSet()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_DEVICE_ID_CMD_SET, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetDeviceIdCmdSet' has a return value or out params!");
			var ret = ipc2.StringMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public int GetWsdInstanceId()
		{
			var size = 9;
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.WSDPRINTSETTINGSSERVER_GET_WSD_INSTANCE_ID, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'WsdPrintSettingsServer.GetWsdInstanceId' has a return value or out params!");
			var ret = ipc2.IntMarshaller.Decode(reply.Reader, mConnectionHandler);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

	}
}
