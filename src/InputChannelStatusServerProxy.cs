using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;

namespace Ixvera.IFace.Rcmmi
{
	internal class InputChannelStatusServerProxy : IInputChannelStatusServer, IProxy
	{
		public int StubId
		{
			get;
		}

		internal InputChannelStatusServerProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~InputChannelStatusServerProxy()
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
			mDisposed = true;
			if (mConnectionHandler.IsConnected)
			{
				// 13 bytes: the 9-byte header of stub id, module id and function id, plus the
				// reference count.
				ByteStream byteStream = mConnectionHandler.Allocate(13);
				IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.INPUTCHANNELSTATUSSERVER__REMOVE_REF, mConnectionHandler);
				IntMarshaller.Encode(byteStream.Writer, mReferenceCount, mConnectionHandler);
				ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
				mConnectionHandler.Free(answer);
			}
			// Runs even when disconnected, so the handler drops this proxy's registration either
			// way.
			mConnectionHandler.RemoveProxy(StubId);
		}

		public void IncreaseReferenceCount()
		{
			lock (this)
			{
				mReferenceCount++;
			}
		}

		public int GetNumberOfChannelOnLine()
		{
			// No arguments, so only the 9-byte header is sent.
			int capacity = 9;
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.INPUTCHANNELSTATUSSERVER_GET_NUMBER_OF_CHANNEL_ON_LINE, mConnectionHandler);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			// A null answer means the connection was lost; since a result is needed, the call
			// cannot continue then.
			Dus.Assert(answer != null, "The connection was lost unexpectedly during method call but 'InputChannelStatusServer.GetNumberOfChannelOnLine' has a return value or out params!");
			int result = IntMarshaller.Decode(answer.Reader, mConnectionHandler);
			mConnectionHandler.Free(answer);
			// Keeps the proxy reachable until the reply is read, so its finalizer cannot release
			// the stub mid-call.
			GC.KeepAlive(this);
			return result;
		}

		private bool mDisposed = false;

		private int mReferenceCount = 1;

		private ConnectionHandler mConnectionHandler;

		private readonly IInterfaceBrokers mBrokers;

		private byte mModuleId;
	}
}
