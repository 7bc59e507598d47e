// Stand-in for the maker's IPC layer (Ixvera.Proglibs.Ipc2): one end of a TCP connection between two programs.
// Both ends are alike but for IsServer: each holds stubs for its own objects and proxies for the peer's,
// and calls go both ways. A message is framed as its length, a call id and its bytes: a positive id is a
// call that waits for its answer, 0 a call that doesn't, and -id the answer to call id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvera.Proglibs.Ipc2
{
	public class ConnectionHandler
	{
		private readonly TcpClient mClient;
		private readonly BinaryWriter mWriter;
		private readonly List<string> mDependencies;
		private readonly Action<ConnectionHandler> mClosed;
		private readonly Dictionary<int, IStub> mStubs = new Dictionary<int, IStub>();
		private readonly Dictionary<(object, Type), IStub> mStubsByKey = new Dictionary<(object, Type), IStub>();
		private readonly Dictionary<int, WeakReference<IProxy>> mProxies = new Dictionary<int, WeakReference<IProxy>>();
		private readonly Dictionary<int, TaskCompletionSource<byte[]>> mPending = new Dictionary<int, TaskCompletionSource<byte[]>>();
		private int mNextStubId;
		private int mNextCallId;

		internal ConnectionHandler(TcpClient client, bool isServer, List<string> dependencies, Action<ConnectionHandler> closed)
		{
			mClient = client;
			mClient.NoDelay = true;
			mWriter = new BinaryWriter(client.GetStream());
			IsServer = isServer;
			mDependencies = dependencies;
			mClosed = closed;
		}

		public bool IsServer { get; }
		public bool IsConnected { get; private set; } = true;

		public byte GetModuleId(string name)
		{
			return (byte)mDependencies.IndexOf(name);
		}

		public ByteStream Allocate(int capacity)
		{
			return new ByteStream(new MemoryStream(capacity));
		}

		public void Free(ByteStream stream)
		{
			stream?.Release();
		}

		// Returns the peer's answer when waiting for it, null when the connection is or gets closed.
		public ByteStream Send(ByteStream stream, bool waitForAnswer)
		{
			TaskCompletionSource<byte[]> answer = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
			int callId = waitForAnswer ? Interlocked.Increment(ref mNextCallId) : 0;
			lock (mPending)
			{
				if (!IsConnected)
				{
					return null;
				}
				if (waitForAnswer)
				{
					mPending[callId] = answer;
				}
			}
			Write(callId, stream.ToArray());
			Free(stream);
			byte[] bytes = waitForAnswer ? answer.Task.Result : null;
			return bytes == null ? null : new ByteStream(new MemoryStream(bytes));
		}

		public IStub GetOrCreateStub(object key, Type type, Func<object, int, ConnectionHandler, IStub> make)
		{
			lock (mStubs)
			{
				if (mStubsByKey.TryGetValue((key, type), out IStub stub))
				{
					stub.IncreaseReferenceCount();
					return stub;
				}
				stub = make(key, mNextStubId++, this);
				mStubs[stub.Id] = stub;
				mStubsByKey[(key, type)] = stub;
				return stub;
			}
		}

		public IStub GetStub(int id)
		{
			lock (mStubs)
			{
				return mStubs[id];
			}
		}

		public void DecreaseStubReferenceCount(IStub stub, int amount, Type type)
		{
			lock (mStubs)
			{
				if (stub.DecreaseReferenceCount(amount) == 0)
				{
					mStubs.Remove(stub.Id);
					mStubsByKey.Remove((stub.Key, type));
				}
			}
		}

		public IProxy GetOrCreateProxy(int id, Func<int, ConnectionHandler, IProxy> make)
		{
			lock (mProxies)
			{
				if (mProxies.TryGetValue(id, out WeakReference<IProxy> held) && held.TryGetTarget(out IProxy proxy))
				{
					proxy.IncreaseReferenceCount();
					return proxy;
				}
				proxy = make(id, this);
				mProxies[id] = new WeakReference<IProxy>(proxy);
				return proxy;
			}
		}

		public void RemoveProxy(int id)
		{
			lock (mProxies)
			{
				mProxies.Remove(id);
			}
		}

		internal void Start()
		{
			new Thread(Read) { IsBackground = true }.Start();
		}

		internal void Close()
		{
			lock (mPending)
			{
				if (!IsConnected)
				{
					return;
				}
				IsConnected = false;
				foreach (TaskCompletionSource<byte[]> answer in mPending.Values)
				{
					answer.TrySetResult(null);
				}
				mPending.Clear();
			}
			mClient.Close();
			mClosed?.Invoke(this);
		}

		private void Write(int callId, byte[] bytes)
		{
			try
			{
				lock (mWriter)
				{
					mWriter.Write(bytes.Length);
					mWriter.Write(callId);
					mWriter.Write(bytes);
					mWriter.Flush();
				}
			}
			catch (Exception)
			{
				Close();
			}
		}

		private void Read()
		{
			try
			{
				BinaryReader reader = new BinaryReader(mClient.GetStream());
				while (true)
				{
					int length = reader.ReadInt32();
					int callId = reader.ReadInt32();
					byte[] bytes = reader.ReadBytes(length);
					if (bytes.Length < length)
					{
						break;
					}
					if (callId >= 0)
					{
						new Thread(() => Dispatch(callId, bytes)) { IsBackground = true }.Start();
						continue;
					}
					lock (mPending)
					{
						if (mPending.Remove(-callId, out TaskCompletionSource<byte[]> answer))
						{
							answer.TrySetResult(bytes);
						}
					}
				}
			}
			catch (Exception)
			{
				// the peer closed the connection
			}
			Close();
		}

		// Off the reading thread, so that the call may call the peer back before it answers.
		private void Dispatch(int callId, byte[] bytes)
		{
			try
			{
				ByteStream data = new ByteStream(new MemoryStream(bytes));
				ByteStream answer = GetStub(data.Reader.ReadInt32()).Receive(data, this);
				if (callId > 0)
				{
					Write(-callId, answer.ToArray());
				}
				Free(answer);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("IPC2: closing the connection after an error: " + e.Message);
				Close();
			}
		}
	}
}
