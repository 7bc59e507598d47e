// AUTOMATICALLY GENERATED FILE - DO NOT EDIT!
#pragma warning disable 1591

namespace Ixvera.IFace.Rcmmi
{
	using dus = Ixvera.Proglibs.Dus;
	using ipc2 = Ixvera.Proglibs.Ipc2;
	using IO = System.IO;

	public static class SettingsMarshaller
	{
		public static int SizeOf(ISettings value)
		{
			return 4;
		}

		public static void Encode(System.IO.BinaryWriter toSend, ISettings settings, ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
        {
			if (!ch.IsServer)
			{
				var proxy = settings as ipc2.IProxy;
				toSend.Write(proxy.StubId);
				return;
			}

			ipc2.IStub stub = ch.GetOrCreateStub(settings, typeof(ISettings), 
				(key, id, handler) => brokers.Rcmmi.MakeSettingsStub(key, id, handler, brokers, settings));
			toSend.Write(stub.Id);
		}

		public static ISettings Decode(System.IO.BinaryReader data, ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
        {
			ISettings settings = null;
			int id = data.ReadInt32();
			if (!ch.IsServer)
			{
				settings = ch.GetOrCreateProxy(id, (stubId, handler) => brokers.Rcmmi.MakeSettingsProxy(stubId, handler, brokers)) as ISettings;
			}
			else
			{
				ipc2.IStub stub = ch.GetStub(id);
				settings = brokers.Rcmmi.GetSettingsInstance(stub);
			}

			return settings;
        }
    }
}
