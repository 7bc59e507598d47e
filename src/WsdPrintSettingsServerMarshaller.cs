// AUTOMATICALLY GENERATED FILE - DO NOT EDIT!
#pragma warning disable 1591

namespace Ixvera.IFace.Rcmmi
{
	using dus = Ixvera.Proglibs.Dus;
	using ipc2 = Ixvera.Proglibs.Ipc2;
	using IO = System.IO;

	public static class WsdPrintSettingsServerMarshaller
	{
		public static int SizeOf(IWsdPrintSettingsServer value)
		{
			return 4;
		}

		public static void Encode(System.IO.BinaryWriter toSend, IWsdPrintSettingsServer wsdPrintSettingsServer, ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
        {
			if (!ch.IsServer)
			{
				var proxy = wsdPrintSettingsServer as ipc2.IProxy;
				toSend.Write(proxy.StubId);
				return;
			}

			ipc2.IStub stub = ch.GetOrCreateStub(wsdPrintSettingsServer, typeof(IWsdPrintSettingsServer), 
				(key, id, handler) => brokers.Rcmmi.MakeWsdPrintSettingsServerStub(key, id, handler, brokers, wsdPrintSettingsServer));
			toSend.Write(stub.Id);
		}

		public static IWsdPrintSettingsServer Decode(System.IO.BinaryReader data, ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
        {
			IWsdPrintSettingsServer wsdPrintSettingsServer = null;
			int id = data.ReadInt32();
			if (!ch.IsServer)
			{
				wsdPrintSettingsServer = ch.GetOrCreateProxy(id, (stubId, handler) => brokers.Rcmmi.MakeWsdPrintSettingsServerProxy(stubId, handler, brokers)) as IWsdPrintSettingsServer;
			}
			else
			{
				ipc2.IStub stub = ch.GetStub(id);
				wsdPrintSettingsServer = brokers.Rcmmi.GetWsdPrintSettingsServerInstance(stub);
			}

			return wsdPrintSettingsServer;
        }
    }
}
