using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	//------------------------------------------------------------------------------
	// WsdPrintSettingsServerStub masquerades as the exported type IWsdPrintSettingsServer
	//------------------------------------------------------------------------------
	internal class WsdPrintSettingsServerStub : IStub
	{
		readonly byte mModuleId;
		readonly ConnectionHandler mConnection;
		readonly IInterfaceBrokers mBrokers;

		internal WsdPrintSettingsServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IWsdPrintSettingsServer instance)
		{
			mModuleId = ch.GetModuleId("rcmmi");
			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
			Instance = instance;
		}

		/// <summary>
		/// Starts at 1 for the reference handed out when the stub was created.
		/// </summary>
		int mReferenceCount = 1;

		internal IWsdPrintSettingsServer Instance { get; }

		//
		// IStub interface implementation
		//
		public int Id { get; }
		public object Key { get; }

		public bool LogCall(int methodId)
		{
			return true;
		}

		public ByteStream Receive(ByteStream data, ConnectionHandler ch)
		{
			ByteStream reply = null;
			// this decode the module id, which we don't need right now
			ByteMarshaller.Decode(data.Reader, ch);

			int methodIdAsInt = IntMarshaller.Decode(data.Reader, ch);
			var methodId = (FunctionID)methodIdAsInt;

			switch (methodId)
			{
				// The amount is the proxy's whole reference count, sent once when it releases. The
				// empty reply lets the waiting proxy return.
				case FunctionID.WSDPRINTSETTINGSSERVER__REMOVE_REF:
				{
					// The amount must be read before data is freed below.
					var amount = IntMarshaller.Decode(data.Reader, ch);
					DecreaseReferenceCountLocked(amount);
					reply = ch.Allocate(0);
					ch.Free(data);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_ENABLED:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					// The instance is called only after the request stream has been freed, since
					// no getter takes arguments.
					var enabled = Instance.GetEnabled();

					int replySize = 0;
				
					replySize += BoolMarshaller.SizeOf(enabled);
					reply = ch.Allocate(replySize);
					BoolMarshaller.Encode(reply.Writer, enabled, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_META_DATA_VERSION:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var metaDataVersion = Instance.GetMetaDataVersion();

					int replySize = 0;
				
					// Int results are sized with IntMarshaller and string results with
					// StringMarshaller. The encoder used must match the one used for sizing.
					replySize += IntMarshaller.SizeOf(metaDataVersion);
					reply = ch.Allocate(replySize);
					IntMarshaller.Encode(reply.Writer, metaDataVersion, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_END_POINT_REFERENCE_ADDRESS:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var endPointReferenceAddress = Instance.GetEndPointReferenceAddress();

					int replySize = 0;
				
					// String replies are sized per value, so the buffer follows the actual length
					// of each returned string.
					replySize += StringMarshaller.SizeOf(endPointReferenceAddress);
					reply = ch.Allocate(replySize);
					StringMarshaller.Encode(reply.Writer, endPointReferenceAddress, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_XADDRESS:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var xaddress = Instance.GetXAddress();

					int replySize = 0;
				
					replySize += StringMarshaller.SizeOf(xaddress);
					reply = ch.Allocate(replySize);
					StringMarshaller.Encode(reply.Writer, xaddress, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_PRESENTATION_URL:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var presentationUrl = Instance.GetPresentationUrl();

					int replySize = 0;
				
					replySize += StringMarshaller.SizeOf(presentationUrl);
					reply = ch.Allocate(replySize);
					StringMarshaller.Encode(reply.Writer, presentationUrl, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_MANUFACTURER_URL:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var manufacturerUrl = Instance.GetManufacturerUrl();

					int replySize = 0;
				
					replySize += StringMarshaller.SizeOf(manufacturerUrl);
					reply = ch.Allocate(replySize);
					StringMarshaller.Encode(reply.Writer, manufacturerUrl, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_DEVICE_ID_CMD_SET:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var deviceIdCmdSet = Instance.GetDeviceIdCmdSet();

					int replySize = 0;
				
					replySize += StringMarshaller.SizeOf(deviceIdCmdSet);
					reply = ch.Allocate(replySize);
					StringMarshaller.Encode(reply.Writer, deviceIdCmdSet, ch);
					break;
				}
				case FunctionID.WSDPRINTSETTINGSSERVER_GET_WSD_INSTANCE_ID:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var wsdInstanceId = Instance.GetWsdInstanceId();

					int replySize = 0;
				
					replySize += IntMarshaller.SizeOf(wsdInstanceId);
					reply = ch.Allocate(replySize);
					IntMarshaller.Encode(reply.Writer, wsdInstanceId, ch);
					break;
				}
				// An unknown function id is fatal. Both ends must use the same FunctionID values.
				default:
				{
					Dus.Fatal("Unsupported method: " + methodIdAsInt);
					break;
				}
			}

			return reply;
		}

		public void IncreaseReferenceCount()
		{
			mReferenceCount++;
		}

		public int DecreaseReferenceCount(int amount)
		{
			mReferenceCount -= amount;
			// Fails when more references are released than were handed out.
			Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}

		/// <summary>
		/// Lowers the count through the connection handler, which is given the interface type,
		/// instead of calling DecreaseReferenceCount directly.
		/// </summary>
		void DecreaseReferenceCountLocked(int amount)
		{
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IWsdPrintSettingsServer));
		}
	}
}
