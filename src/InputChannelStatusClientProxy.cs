/*
 * Stands in for a remote IInputChannelStatusClient. Each call is written as stub id, module id and
 * function id followed by its arguments, sent to the peer, and the call blocks until the reply
 * arrives. The proxy and the peer's stub each start with one reference. The proxy counts extra
 * references and returns them all in a single REMOVE_REF message when it is released, either
 * explicitly or from the finalizer.
 */
using Ixvera.Proglibs.Ipc2;
using System;

namespace Ixvera.IFace.Rcmmi
{
	internal class InputChannelStatusClientProxy : IInputChannelStatusClient, IProxy
	{
		public int StubId
		{
			get;
		}

		internal InputChannelStatusClientProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		/// <summary>
		/// Exceptions are swallowed because one escaping a finalizer ends the process.
		/// </summary>
		~InputChannelStatusClientProxy()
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
			// Set first so the finalizer skips a second release after an explicit one.
			mDisposed = true;
			if (mConnectionHandler.IsConnected)
			{
				ByteStream byteStream = mConnectionHandler.Allocate(13);
				IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.INPUTCHANNELSTATUSCLIENT__REMOVE_REF, mConnectionHandler);
				// Sends the whole local count, so the stub drops every reference this proxy held
				// in one step.
				IntMarshaller.Encode(byteStream.Writer, mReferenceCount, mConnectionHandler);
				ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
				mConnectionHandler.Free(answer);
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

		public void NumberOfChannelOnLineChanged(int nbOnLine)
		{
			int capacity = 9;
			capacity += IntMarshaller.SizeOf(nbOnLine);
			ByteStream byteStream = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(byteStream.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(byteStream.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, (int)FunctionID.INPUTCHANNELSTATUSCLIENT_NUMBER_OF_CHANNEL_ON_LINE_CHANGED, mConnectionHandler);
			IntMarshaller.Encode(byteStream.Writer, nbOnLine, mConnectionHandler);
			ByteStream answer = mConnectionHandler.Send(byteStream, waitForAnswer: true);
			mConnectionHandler.Free(answer);
			GC.KeepAlive(this);
		}

		private bool mDisposed = false;

		private int mReferenceCount = 1;

		private ConnectionHandler mConnectionHandler;

		private readonly IInterfaceBrokers mBrokers;

		private byte mModuleId;
	}
}
