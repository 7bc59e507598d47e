/*
 * Server-side dispatcher that turns requests for one IRcmm object into calls on Instance and
 * encodes the replies. Receive reads the module byte and function id, then decodes the parameters
 * and frees the request. It then invokes the object and sizes, allocates and fills the reply with
 * the marshallers. The reference count starts at 1, and REMOVE_REF requests from proxies lower it
 * through the connection handler.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	internal class RcmmStub : IStub
	{
		private readonly byte mModuleId;
		private readonly ConnectionHandler mConnection;
		private readonly IInterfaceBrokers mBrokers;

		internal IRcmm Instance { get; }
		public int Id { get; }
		public object Key { get; }

		private int mReferenceCount = 1;

		internal RcmmStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IRcmm instance)
		{
			mModuleId = ch.GetModuleId("rcmmi");
			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
			Instance = instance;
		}
	
		const string SERVER_VERSION = "5.1.0";

		public bool LogCall(int methodId)
		{
			return true;
		}

		public ByteStream Receive(ByteStream data, ConnectionHandler ch)
		{
			ByteStream sendControlStream = null;

			// The module byte is read and discarded; the stub id that proxies write first is not
			// read in this method.
			ByteMarshaller.Decode(data.Reader, ch);
			int functionId = IntMarshaller.Decode(data.Reader, ch);
			FunctionID func = (FunctionID) functionId;
			switch (func)
			{
				case FunctionID.RCMM__CONNECT:
				{
					int capacity = 0;
					// RETURN VALUE PART
					capacity += RcmmMarshaller.SizeOf(Instance);
					// OUT PARAMETERS PART
					capacity += StringMarshaller.SizeOf(SERVER_VERSION);
					sendControlStream = ch.Allocate(capacity);
					// RCMM__CONNECT has no parameters, so the request is freed at once;
					// RcmmConnector.ConnectUsingBrokers reads the reply in this same order, stub
					// id then version.
					ch.Free(data);
					RcmmMarshaller.Encode(sendControlStream.Writer, Instance, ch, mBrokers);
					StringMarshaller.Encode(sendControlStream.Writer, SERVER_VERSION, ch);
					break;
				}
				case FunctionID.RCMM__REMOVE_REF:
				{
					// PARAMETER PART
					int refCount = IntMarshaller.Decode(data.Reader, ch);
					// The amount is the proxy's whole local count, so one message can remove
					// several references.
					DecreaseReferenceCountLocked(refCount);
					sendControlStream = ch.Allocate(0);
					ch.Free(data);
					break;
				}
				case FunctionID.RCMM_REGISTER_CLIENT:
				{
					// PARAMETER PART
					string name = StringMarshaller.Decode(data.Reader, ch);
					// The request is freed once name is decoded and before the server object runs.
					ch.Free(data);
					IServerSession ret = Instance.RegisterClient(name);
					int capacity = 0;
					// RETURN VALUE PART
					capacity += ServerSessionMarshaller.SizeOf(ret);
					sendControlStream = ch.Allocate(capacity);
					ServerSessionMarshaller.Encode(sendControlStream.Writer, ret, ch, mBrokers);
					break;
				}
				case FunctionID.RCMM_GET_SETTINGS_SERVER:
				{
					// PARAMETER PART
					string name = StringMarshaller.Decode(data.Reader, ch);
					ch.Free(data);
					ISettings ret = Instance.GetSettingsServer(name);
					int capacity = 0;
					// RETURN VALUE PART
					capacity += SettingsMarshaller.SizeOf(ret);
					sendControlStream = ch.Allocate(capacity);
					SettingsMarshaller.Encode(sendControlStream.Writer, ret, ch, mBrokers);
					break;
				}
				default:
					Dus.Fatal("Unsupported method: " + functionId);
					break;
			}
			return sendControlStream;
		}
		public void IncreaseReferenceCount()
		{
			mReferenceCount++;
		}
		public int DecreaseReferenceCount(int amount)
		{
			mReferenceCount -= amount;
			// For example, a count of 1 lowered by 3 gives -2 and fails this assertion.
			Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}
		void DecreaseReferenceCountLocked(int amount)
		{
			// Routes the decrease through the connection handler, passing this stub and its
			// interface type, instead of changing mReferenceCount directly.
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IRcmm));
		}
	}
}
