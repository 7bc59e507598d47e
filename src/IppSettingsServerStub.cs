/*
 * Server-side dispatcher for one IIppSettingsServer instance. Receive reads the module id and
 * function id from an incoming message, runs the matching call on Instance and returns an encoded
 * reply. It also holds a reference count that remote proxies reduce with REMOVE_REF messages.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	//------------------------------------------------------------------------------
	// IppSettingsServerStub masquerades as the exported type IIppSettingsServer
	//------------------------------------------------------------------------------
	internal class IppSettingsServerStub : IStub
	{
		readonly byte mModuleId;
		readonly ConnectionHandler mConnection;
		readonly IInterfaceBrokers mBrokers;

		internal IppSettingsServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IIppSettingsServer instance)
		{
			mModuleId = ch.GetModuleId("rcmmi");
			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
			Instance = instance;
		}

		int mReferenceCount = 1;

		internal IIppSettingsServer Instance { get; }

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
				case FunctionID.IPPSETTINGSSERVER__REMOVE_REF:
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
				case FunctionID.IPPSETTINGSSERVER_GET_ENABLED:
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
				default:
				{
					// An unrecognised function id is treated as fatal.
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
			// For example, a count of 3 minus an amount of 3 returns 0, while a larger amount
			// drives the count negative and fails the assertion.
			mReferenceCount -= amount;
			Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}

		void DecreaseReferenceCountLocked(int amount)
		{
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IIppSettingsServer));
		}
	}
}
