/*
 * Server-side dispatcher for one IUniflowSettingsServer instance. Receive reads the module id and
 * function id from each incoming message and runs the matching getter on Instance. It then sizes a
 * reply buffer from the result and encodes the value into it. REMOVE_REF messages lower the stub's
 * reference count through the connection handler, and IncreaseReferenceCount and
 * DecreaseReferenceCount adjust that count directly.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	//------------------------------------------------------------------------------
	// UniflowSettingsServerStub masquerades as the exported type IUniflowSettingsServer
	//------------------------------------------------------------------------------
	internal class UniflowSettingsServerStub : IStub
	{
		readonly byte mModuleId;
		readonly ConnectionHandler mConnection;
		readonly IInterfaceBrokers mBrokers;

		internal UniflowSettingsServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IUniflowSettingsServer instance)
		{
			mModuleId = ch.GetModuleId("rcmmi");
			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
			Instance = instance;
		}

		int mReferenceCount = 1;

		internal IUniflowSettingsServer Instance { get; }

		//
		// IStub interface implementation
		//
		public int Id { get; }
		public object Key { get; }

		/// <summary>
		/// Every method id is logged, and the argument is not inspected.
		/// </summary>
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
				case FunctionID.UNIFLOWSETTINGSSERVER__REMOVE_REF:
				{
					var amount = IntMarshaller.Decode(data.Reader, ch);
					// The proxy sends its whole count as one amount, and the change goes through
					// the connection handler rather than straight to DecreaseReferenceCount.
					DecreaseReferenceCountLocked(amount);
					// An empty reply still answers the proxy's send.
					reply = ch.Allocate(0);
					ch.Free(data);
					break;
				}
				case FunctionID.UNIFLOWSETTINGSSERVER_GET_ENABLED:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var enabled = Instance.GetEnabled();

					int replySize = 0;
				
					replySize += BoolMarshaller.SizeOf(enabled);
					reply = ch.Allocate(replySize);
					BoolMarshaller.Encode(reply.Writer, enabled, ch);
					break;
				}
				case FunctionID.UNIFLOWSETTINGSSERVER_GET_SERVER_URL:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var serverUrl = Instance.GetServerUrl();

					int replySize = 0;
				
					// The reply size comes from the string's encoded length, so the buffer fits
					// whatever Instance returned.
					replySize += StringMarshaller.SizeOf(serverUrl);
					reply = ch.Allocate(replySize);
					StringMarshaller.Encode(reply.Writer, serverUrl, ch);
					break;
				}
				case FunctionID.UNIFLOWSETTINGSSERVER_GET_ALLOW_SELFSIGNED:
				{
					// make sure args have been read before pulling the stream
					ch.Free(data);

					var allowSelfsigned = Instance.GetAllowSelfsigned();

					int replySize = 0;
				
					replySize += BoolMarshaller.SizeOf(allowSelfsigned);
					reply = ch.Allocate(replySize);
					BoolMarshaller.Encode(reply.Writer, allowSelfsigned, ch);
					break;
				}
				default:
				{
					// An unrecognised function id is treated as fatal.
					Dus.Fatal("Unsupported method: " + methodIdAsInt);
					break;
				}
			}

			// For REMOVE_REF this is a zero-size buffer, and for the getters it carries only the
			// encoded value.
			return reply;
		}

		public void IncreaseReferenceCount()
		{
			mReferenceCount++;
		}

		public int DecreaseReferenceCount(int amount)
		{
			// For example, a count of 3 minus an amount of 3 returns 0, while a larger amount
			// drives the count negative and fails the assertion.
			mReferenceCount -= amount;
			Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}

		void DecreaseReferenceCountLocked(int amount)
		{
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IUniflowSettingsServer));
		}
	}
}
