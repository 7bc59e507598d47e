// Stand-in for the maker's IPC layer (Ixvera.Proglibs.Ipc2): serves and connects over TCP on the port in
// the environment variable IPC2_PORT (47100 when unset), on this machine, or on every address for a server
// that allows remote clients.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixvera.Proglibs.Ipc2
{
	public class Connector
	{
		private string mProtocolChksum;
		private TcpListener mListener;
		private readonly List<ConnectionHandler> mConnections = new List<ConnectionHandler>();

		private static int Port
		{
			get { return int.TryParse(Environment.GetEnvironmentVariable("IPC2_PORT"), out int port) ? port : 47100; }
		}

		protected void SetProtocolChksum(string chksum)
		{
			mProtocolChksum = chksum;
		}

		protected void RegisterServerImpl(string name, bool allowRemote, Type type, object instance, Func<object, int, ConnectionHandler, IStub> makeStub, List<string> dependencies)
		{
			TcpListener listener = new TcpListener(allowRemote ? IPAddress.Any : IPAddress.Loopback, Port);
			listener.Start();
			mListener = listener;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						ConnectionHandler ch = new ConnectionHandler(listener.AcceptTcpClient(), true, dependencies, Forget);
						ch.GetOrCreateStub(instance, type, makeStub);
						lock (mConnections)
						{
							mConnections.Add(ch);
						}
						ch.Start();
					}
				}
				catch (Exception e) when (e is SocketException || e is InvalidOperationException)
				{
					// the listener was stopped, during or before AcceptTcpClient
				}
			}) { IsBackground = true }.Start();
		}

		protected void UnregisterServerImpl()
		{
			mListener.Stop();
			List<ConnectionHandler> connections;
			lock (mConnections)
			{
				connections = new List<ConnectionHandler>(mConnections);
			}
			foreach (ConnectionHandler ch in connections)
			{
				ch.Close();
			}
		}

		// Throws when nothing listens.
		protected ConnectionHandler ConnectImpl(string name, string host, List<string> dependencies)
		{
			ConnectionHandler ch = new ConnectionHandler(new TcpClient(host ?? "localhost", Port), false, dependencies, null);
			ch.Start();
			return ch;
		}

		protected void DisconnectImpl(ConnectionHandler ch)
		{
			ch.Close();
		}

		private void Forget(ConnectionHandler ch)
		{
			lock (mConnections)
			{
				mConnections.Remove(ch);
			}
		}
	}
}
