using System;

using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi
{
	internal class RcmmProxy : IRcmm, IProxy
	{
		private bool mDisposed = false;
		private Ixvera.Proglibs.Ipc2.ConnectionHandler mConnectionHandler;
		private readonly IInterfaceBrokers mBrokers;
		private byte mModuleId;

		public int StubId { get; }

		/// <summary>
		/// Starts at 1 for the reference the proxy was created with. IncreaseReferenceCount adds to
		/// it, and ReleaseReferences sends the total: after two increases, the release asks the
		/// stub to drop 3 references.
		/// </summary>
		private int mReferenceCount = 1;

		internal RcmmProxy(int stubId, Ixvera.Proglibs.Ipc2.ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			// Looked up once per proxy and written into every request header.
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~RcmmProxy()
		{
			try {
				if (!mDisposed)
				{
					ReleaseReferences();
				}
			}
			catch (Exception) {
				// Never throw on finalizer
			}
		}

		public void ReleaseReferences()
		{
			// Set first, so the finalizer sends no second release after an explicit call.
			mDisposed = true;
			// When disconnected, no message is sent, but RemoveProxy below still runs, so the
			// handler forgets this stub id either way.
			if (mConnectionHandler.IsConnected)
			{
				ByteStream req = mConnectionHandler.Allocate(4 + 1 + 4 + 4);
				IntMarshaller.Encode(req.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(req.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(req.Writer, (int)FunctionID.RCMM__REMOVE_REF, mConnectionHandler);
				IntMarshaller.Encode(req.Writer, mReferenceCount, mConnectionHandler);
				ByteStream ans = mConnectionHandler.Send(req, true);
				mConnectionHandler.Free(ans);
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

		public Ixvera.Proglibs.Ipc2.ConnectionHandler GetConnectionHandler()
		{
			return mConnectionHandler;
		}

		public ISettings GetSettingsServer(string name)
		{
			int capacity = 4 + 1 + 4 + StringMarshaller.SizeOf(name);
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.RCMM_GET_SETTINGS_SERVER, mConnectionHandler);
			// PARAMETER PART
			StringMarshaller.Encode(control.Writer, name, mConnectionHandler);
			// A null reply stream is asserted against before the return value is decoded.
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			Dus.Assert(recvControlStream != null, "The connection was lost unexpectedly during method call but 'Rcmm.GetSettingsServer' has a return value or out params!");
			// RETURN VALUE PART
			ISettings ret = SettingsMarshaller.Decode(recvControlStream.Reader, mConnectionHandler, mBrokers);

			mConnectionHandler.Free(recvControlStream);
			// Keeps the proxy reachable until the call has finished, so the finalizer cannot
			// release the remote object while the request is in flight.
			GC.KeepAlive(this);
			return ret;
		}
		public IServerSession RegisterClient(string name)
		{
			int capacity = 4 + 1 + 4 + StringMarshaller.SizeOf(name);
			ByteStream control = mConnectionHandler.Allocate(capacity);
			IntMarshaller.Encode(control.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(control.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(control.Writer, (int)FunctionID.RCMM_REGISTER_CLIENT, mConnectionHandler);
			// PARAMETER PART
			StringMarshaller.Encode(control.Writer, name, mConnectionHandler);
			ByteStream recvControlStream = mConnectionHandler.Send(control, true);
			Dus.Assert(recvControlStream != null, "The connection was lost unexpectedly during method call but 'Rcmm.RegisterClient' has a return value or out params!");
			// RETURN VALUE PART
			IServerSession ret = ServerSessionMarshaller.Decode(recvControlStream.Reader, mConnectionHandler, mBrokers);

			mConnectionHandler.Free(recvControlStream);
			GC.KeepAlive(this);
			return ret;
		}
	}
}
