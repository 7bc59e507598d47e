/*
 * Receives calls made through an InputChannelStatusServerProxy and runs them on the wrapped local
 * IInputChannelStatusServer. Receive reads the function id from the request, decodes arguments,
 * frees the request buffer, calls the instance and returns a reply buffer holding any result. The
 * stub's reference count starts at one for the first proxy and is lowered by REMOVE_REF messages.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	internal class InputChannelStatusServerStub : IStub
	{
		public int Id
		{
			get;
		}

		public object Key
		{
			get;
		}

		internal IInputChannelStatusServer Instance
		{
			get;
		}

		internal InputChannelStatusServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IInputChannelStatusServer instance)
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
			// Reading starts at the module byte that follows the stub id written by the proxy; its
			// value is not needed here.
			ByteMarshaller.Decode(data.Reader, ch);
			int methodId = IntMarshaller.Decode(data.Reader, ch);
			FunctionID functionID = (FunctionID)methodId;
			switch (functionID)
			{
			case FunctionID.INPUTCHANNELSTATUSSERVER__REMOVE_REF:
				int amount = IntMarshaller.Decode(data.Reader, ch);
				DecreaseReferenceCountLocked(amount);
				// An empty reply still goes back because the proxy waits for an answer.
				byteStream = ch.Allocate(0);
				ch.Free(data);
				break;
			case FunctionID.INPUTCHANNELSTATUSSERVER_GET_NUMBER_OF_CHANNEL_ON_LINE:
			{
				ch.Free(data);
				int numberOfChannelOnLine = Instance.GetNumberOfChannelOnLine();
				int size = 0;
				size += IntMarshaller.SizeOf(numberOfChannelOnLine);
				byteStream = ch.Allocate(size);
				IntMarshaller.Encode(byteStream.Writer, numberOfChannelOnLine, ch);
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
			// E.g. a count of 3 and an amount of 3 leaves 0; a larger amount trips the assert.
			Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}

		private void DecreaseReferenceCountLocked(int amount)
		{
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IInputChannelStatusServer));
		}

		private int mReferenceCount = 1;

		private readonly byte mModuleId;

		private readonly ConnectionHandler mConnection;

		private readonly IInterfaceBrokers mBrokers;
	}
}
