/*
 * Builds the client proxies and server stubs for nine remote interfaces, and turns a stub back
 * into the object it serves. Each interface has three methods. A proxy factory takes a stub id and
 * a connection handler. A stub factory takes the key, id, handler and local instance. An accessor
 * casts a stub to its concrete type and returns its Instance. The marshallers and RcmmConnector
 * reach these through IInterfaceBrokers.Rcmmi. Every method is virtual, so a derived broker passed
 * in as IInterfaceBrokers can change the proxy or stub built for any interface.
 */
namespace Ixvera.IFace.Rcmmi
{
	public class InterfaceBroker
	{
		/// <summary>
		/// The proxy gets the same brokers object, so interface values decoded from its replies are
		/// resolved with this broker set too.
		/// </summary>
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeRcmmProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new RcmmProxy(id, ch, brokers); }

		/// <summary>
		/// The key, id and handler come from the caller, such as the GetOrCreateStub callback in
		/// RcmmMarshaller; instance is the server object whose calls the stub dispatches.
		/// </summary>
		public virtual Ixvera.Proglibs.Ipc2.IStub MakeRcmmStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IRcmm instance) { return new RcmmStub(key, id, ch, brokers, instance); }

		/// <summary>
		/// The stub must be an RcmmStub: for any other stub type, or for null, the as-cast yields
		/// null and reading Instance throws NullReferenceException.
		/// </summary>
		public virtual IRcmm GetRcmmInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as RcmmStub).Instance; }
		/// <summary>
		/// ServerSessionMarshaller.Decode calls this on the client, through GetOrCreateProxy, when
		/// a reply such as RegisterClient's carries a session stub id.
		/// </summary>
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeServerSessionProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new ServerSessionProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeServerSessionStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IServerSession instance) { return new ServerSessionStub(key, id, ch, brokers, instance); }

		/// <summary>
		/// The server side of ServerSessionMarshaller.Decode uses this to map a received stub id
		/// back to the local session; the stub must be a ServerSessionStub, for the same reason as
		/// GetRcmmInstance.
		/// </summary>
		public virtual IServerSession GetServerSessionInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as ServerSessionStub).Instance; }
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeSettingsProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new SettingsProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeSettingsStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, ISettings instance) { return new SettingsStub(key, id, ch, brokers, instance); }

		public virtual ISettings GetSettingsInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as SettingsStub).Instance; }
		/// <summary>
		/// The four settings-server triads and the two input-channel-status triads below follow
		/// exactly the same proxy, stub and instance pattern.
		/// </summary>
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeWsdPrintSettingsServerProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new WsdPrintSettingsServerProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeWsdPrintSettingsServerStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IWsdPrintSettingsServer instance) { return new WsdPrintSettingsServerStub(key, id, ch, brokers, instance); }

		public virtual IWsdPrintSettingsServer GetWsdPrintSettingsServerInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as WsdPrintSettingsServerStub).Instance; }
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeIppSettingsServerProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new IppSettingsServerProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeIppSettingsServerStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IIppSettingsServer instance) { return new IppSettingsServerStub(key, id, ch, brokers, instance); }

		public virtual IIppSettingsServer GetIppSettingsServerInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as IppSettingsServerStub).Instance; }
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeUniflowSettingsServerProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new UniflowSettingsServerProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeUniflowSettingsServerStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IUniflowSettingsServer instance) { return new UniflowSettingsServerStub(key, id, ch, brokers, instance); }

		public virtual IUniflowSettingsServer GetUniflowSettingsServerInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as UniflowSettingsServerStub).Instance; }
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeSnmpSettingsServerProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new SnmpSettingsServerProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeSnmpSettingsServerStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, ISnmpSettingsServer instance) { return new SnmpSettingsServerStub(key, id, ch, brokers, instance); }

		public virtual ISnmpSettingsServer GetSnmpSettingsServerInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as SnmpSettingsServerStub).Instance; }
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeInputChannelStatusServerProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new InputChannelStatusServerProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeInputChannelStatusServerStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IInputChannelStatusServer instance) { return new InputChannelStatusServerStub(key, id, ch, brokers, instance); }

		public virtual IInputChannelStatusServer GetInputChannelStatusServerInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as InputChannelStatusServerStub).Instance; }
		public virtual Ixvera.Proglibs.Ipc2.IProxy MakeInputChannelStatusClientProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers) { return new InputChannelStatusClientProxy(id, ch, brokers); }

		public virtual Ixvera.Proglibs.Ipc2.IStub MakeInputChannelStatusClientStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IInputChannelStatusClient instance) { return new InputChannelStatusClientStub(key, id, ch, brokers, instance); }

		public virtual IInputChannelStatusClient GetInputChannelStatusClientInstance(Ixvera.Proglibs.Ipc2.IStub stub) { return (stub as InputChannelStatusClientStub).Instance; }
	}
}
